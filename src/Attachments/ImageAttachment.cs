/*
 * Serializable image attachment: a texture with its title and description text.
 */
using System;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class ImageAttachment
	{
		public Texture2D image;
		public string imageTitleText;
		public string imageDescription;

	}
}
