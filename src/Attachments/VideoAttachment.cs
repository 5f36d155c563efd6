/*
 * Serializable video attachment: the clip, its title and description, and flags for playing as
 * soon as it opens and for looping.
 */
using System;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;
using UnityEngine.Video;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class VideoAttachment
	{
		public VideoClip videoClip;
		public string videoTitleText;
		public string videoDescription;

		[Tooltip("This allows the video to play the moment that the attachment is opened.")]
		public bool autoPlayVideo;
		[Tooltip("This allows the video to be looped if checked.")]
		public bool loopVideo;
	}
}
