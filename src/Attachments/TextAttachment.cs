/*
 * Serializable text attachment: a title and a body string.
 */
using System;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class TextAttachment
	{
		public string textTitleText;
		public string textString;
	}
}
