/*
 * Serializable objective attachment: a media-kind selector, one text, image, video and audio
 * attachment each, a hidden use flag per medium and a hidden panel placement.
 */
using System;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using BriraDor.Unity.Elements.Runtime.Course;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class ObjectiveAttachment
	{
		public ActionAttachmentType type;
		[HideInInspector]
		public bool useTextAttachment;
		public TextAttachment textAttachment;
		[HideInInspector]
		public bool useImageAttachment;
		public ImageAttachment imageAttachment;
		[HideInInspector]
		public bool useVideoAttachment;
		public VideoAttachment videoAttachment;
		[HideInInspector]
		public bool useAudioAttachment;
		public AudioAttachment audioAttachment;

		/// <summary>
		/// Initialized inline so a new attachment already has a placement object.
		/// </summary>
		[HideInInspector]
		public VRPanelTransform VRPaneltransform = new VRPanelTransform();
	}
}
