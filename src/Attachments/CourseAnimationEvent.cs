/*
 * Serializable settings for an animation fired during a course: target, animation kind, blend and
 * Mecanim configs, optional control-window text, playback flags and panel placement.
 * AnimationTypeChanged switches the use flags on the two configs to match type, and for NONE and
 * MECHANIM it also clears target.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Interactions;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	[Serializable]
	public class CourseAnimationEvent
	{
		public GameObject target;
		public Animation_Type type;
		public BlendAnimation blendAnimation;
		public MecAnimation mecAnimation;

		[Tooltip("This will open a window with controls for the animation.")]
		public bool displayControls;
		public string animationTitle;
		public string animationDescription;

		[Tooltip("This allows the animation to play the moment that the attachment is opened.")]
		public bool autoPlayAnimation;
		[Tooltip("Should the animation loop.")]
		public bool loopAnimation;

		/// <summary>
		/// Initialized inline so a newly constructed event already has a placement object.
		/// </summary>
		public VRPanelTransform VRPaneltransform = new VRPanelTransform();

		/// <summary>
		/// Returns true for each of the three defined members and false only for a value outside
		/// them.
		/// </summary>
		bool AnimationTypeCheck()
		{
			var check = false;

			switch (type)
			{
				case Animation_Type.BLENDSHAPE:
					check = true;
					break;
				case Animation_Type.MECHANIM:
					check = true;
					break;
				case Animation_Type.NONE:
					check = true;
					break;
			}
			
			return check;
		}

		bool BlendCheck()
		{
			return blendAnimation.useBlendAnimation;
		}

		bool MecCheck()
		{
			return mecAnimation.useMecAnimation;
		}

		public void AttachmentTargetChanged()
		{
		}

		/// <summary>
		/// Unlike AnimationAttachment, this does not check target first. NONE and MECHANIM set
		/// target to null, so switching to either drops the chosen object, while BLENDSHAPE keeps
		/// it. An out-of-range value matches no case and leaves both flags as they were.
		/// </summary>
		public void AnimationTypeChanged()
		{
			switch (type)
			{
				case Animation_Type.NONE:
					blendAnimation.useBlendAnimation = false;
					mecAnimation.useMecAnimation = false;
					target = null;
					break;
				case Animation_Type.BLENDSHAPE:
					mecAnimation.useMecAnimation = false;
					blendAnimation.useBlendAnimation = true;
					break;
				case Animation_Type.MECHANIM:
					blendAnimation.useBlendAnimation = false;
					mecAnimation.useMecAnimation = true;
					target = null;
					break;
			}
		}

		bool DisplayControlsCheck()
		{
			return displayControls;
		}
	}
}
