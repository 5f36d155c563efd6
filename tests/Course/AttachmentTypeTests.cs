/*
 * Checks the handlers that run when an attachment's type changes in the inspector. Each test
 * starts from an empty scene. The theory feeds each Attachment_Type to InteractiveAttachment and
 * expects exactly one of its four check methods to be true. The fact walks the animation-type
 * handlers of AnimationAttachment, CourseAnimationEvent and CourseAnimation and compares their use
 * flags and whether the target survives.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Interactions;
using UnityEngine;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Course
{
    public class AttachmentTypeTests
    {
        public AttachmentTypeTests()
        {
            StandInHost.NewScene();
        }

        [Theory]
        [InlineData(Attachment_Type.AUDIO, true, false, false, false)]
        [InlineData(Attachment_Type.VIDEO, false, true, false, false)]
        [InlineData(Attachment_Type.IMAGE, false, false, true, false)]
        [InlineData(Attachment_Type.TEXT, false, false, false, true)]
        public void InteractiveAttachmentSetsExactlyOneCheck(Attachment_Type type, bool audio, bool video, bool image, bool text)
        {
            // The handler runs once as TEXT before the type under test is set, so the text check
            // starts out true. The assert then proves that switching type clears the old check
            // instead of only setting the new one.
            var attachment = new InteractiveAttachment { type = Attachment_Type.TEXT };
            attachment.AttachmentTypeChanged();
            attachment.type = type;

            attachment.AttachmentTypeChanged();

            Assert.Equal((audio, video, image, text), (attachment.AudioCheck(), attachment.VideoCheck(), attachment.ImageCheck(), attachment.TextCheck()));
        }

        [Fact]
        public void AnimationTypesSetTheUseFlagsAndKeepOrClearTheTarget()
        {
            var model = new GameObject("Model");
            var attachment = new AnimationAttachment { type = Animation_Type.BLENDSHAPE, blendAnimation = new BlendAnimation(), mecAnimation = new MecAnimation() };
            // With no target yet, choosing BLENDSHAPE leaves useBlendAnimation false; it turns
            // true only once a target is set and the handler runs again.
            attachment.AnimationTypeChanged();
            Assert.False(attachment.blendAnimation.useBlendAnimation);
            attachment.target = model;
            attachment.AnimationTypeChanged();
            Assert.True(attachment.blendAnimation.useBlendAnimation);
            attachment.type = Animation_Type.MECHANIM;
            attachment.AnimationTypeChanged();
            Assert.Equal((false, true), (attachment.blendAnimation.useBlendAnimation, attachment.mecAnimation.useMecAnimation));
            // AnimationAttachment keeps its target when the type moves to MECHANIM.
            Assert.Same(model, attachment.target);

            var animationEvent = new CourseAnimationEvent { target = model, type = Animation_Type.BLENDSHAPE, blendAnimation = new BlendAnimation(), mecAnimation = new MecAnimation() };
            animationEvent.AnimationTypeChanged();
            Assert.Equal((true, false), (animationEvent.blendAnimation.useBlendAnimation, animationEvent.mecAnimation.useMecAnimation));
            Assert.Same(model, animationEvent.target);
            animationEvent.type = Animation_Type.MECHANIM;
            animationEvent.AnimationTypeChanged();
            Assert.Equal((false, true), (animationEvent.blendAnimation.useBlendAnimation, animationEvent.mecAnimation.useMecAnimation));
            // Unlike AnimationAttachment, CourseAnimationEvent keeps the target for BLENDSHAPE but
            // drops it to null once the type becomes MECHANIM.
            Assert.Null(animationEvent.target);

            var courseAnimation = new CourseAnimation { target = model, type = Animation_Type.BLENDSHAPE, blendAnimation = new BlendAnimation(), mecAnimation = new MecAnimation() };
            courseAnimation.AnimationTypeChanged();
            Assert.Same(model, courseAnimation.target);
            courseAnimation.type = Animation_Type.NONE;
            courseAnimation.AnimationTypeChanged();
            // NONE clears both use flags and the target.
            Assert.Equal((false, false), (courseAnimation.blendAnimation.useBlendAnimation, courseAnimation.mecAnimation.useMecAnimation));
            Assert.Null(courseAnimation.target);
        }
    }
}
