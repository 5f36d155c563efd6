/*
 * Serializable settings for an audio attachment: the clip, its title and description, and flags
 * for playing as soon as it opens and for looping.
 */
using System;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class AudioAttachment
	{
		public AudioClip audioClip;
		public string audioTitleText;
		public string audioDescription;

		[Tooltip("This allows the audio to play the moment that the attachment is opened.")]
		public bool autoPlayAudio;
		[Tooltip("This allows the audio to be looped if checked.")]
		public bool loopAudio;
	}
}
