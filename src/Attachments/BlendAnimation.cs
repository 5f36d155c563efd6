/*
 * Serializable blend-shape animation settings. The hidden use flag is set by the owning object's
 * AnimationTypeChanged, not in the inspector.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class BlendAnimation
	{
		[HideInInspector] public bool useBlendAnimation = false;
		[Tooltip("Include children in animation")]
		public bool includeChildren = true;
		[Tooltip("The duration for animation to play.")]
		public float duration = 1.0f;
	}
}
