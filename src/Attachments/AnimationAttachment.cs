/*
 * Serializable settings for an animation attachment: title and body text, the target object, the
 * animation kind and both a blend and a Mecanim config. AnimationTypeChanged keeps the hidden use
 * flags on those two configs in step with the chosen kind, so after it runs at most one of them is
 * on.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Interactions;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class AnimationAttachment
	{
		[TextArea(1, 40)]
		public string textTitleText;
		[TextArea(1, 40)]
		public string textString;

		public GameObject target;
		public Animation_Type type;
		public BlendAnimation blendAnimation;
		public MecAnimation mecAnimation;

		[Tooltip("This allows the animation to play the moment that the attachment is opened.")]
		public bool autoPlayAnimation;
		[Tooltip("Should the animation loop.")]
		public bool loopAnimation;

		bool BlendCheck()
		{
			return blendAnimation.useBlendAnimation;
		}

		bool MecCheck()
		{
			return mecAnimation.useMecAnimation;
		}

		/// <summary>
		/// Re-derives both use flags from type. With no target both flags are cleared whatever the
		/// type, so a missing target leaves no animation enabled.
		/// </summary>
		public void AnimationTypeChanged()
		{
			if (target == null)
			{
				blendAnimation.useBlendAnimation = false;
				mecAnimation.useMecAnimation = false;

				return;
			}
				
			switch (type)
			{
				case Animation_Type.NONE:
					blendAnimation.useBlendAnimation = false;
					mecAnimation.useMecAnimation = false;
					break;
				case Animation_Type.BLENDSHAPE:
					mecAnimation.useMecAnimation = false;
					blendAnimation.useBlendAnimation = true;
					break;
				case Animation_Type.MECHANIM:
					blendAnimation.useBlendAnimation = false;
					mecAnimation.useMecAnimation = true;
					break;
				// Any value outside the three defined members, such as an integer cast to the
				// enum, throws here.
				default:
					throw new ArgumentOutOfRangeException();
			}
			
		}

		/// <summary>
		/// The attachment displays as its title text, which may be null.
		/// </summary>
		public override string ToString()
		{
			return textTitleText;
		}
	}
}
