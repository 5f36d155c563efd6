using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Interactions;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;
using Xunit;
using CourseComponent = BriraDor.Unity.Elements.Runtime.Course.Course;

namespace BriraDor.Unity.Elements.Runtime.Tests.Course
{
    public class CourseTests
    {
        public CourseTests()
        {
            StandInHost.NewScene();
        }

        private static Step NewStep(string title)
        {
            return new Step
            {
                slideText = title,
                objectives = new List<Objective> { new Objective { objectiveTitle = title + " objective" } },
                animationAttachments = new List<AnimationAttachment> { new AnimationAttachment { textTitleText = title + " animation" } },
                interactiveAttachments = new List<InteractiveAttachment> { new InteractiveAttachment { textTitleText = title + " attachment" } },
                triggerInteractions = new List<TriggerInteraction> { new TriggerInteraction() },
                clickInteractions = new List<ClickInteraction> { new ClickInteraction() },
                holdInteractions = new List<HoldInteraction> { new HoldInteraction() },
                cameraSettings = new CameraStepSettings { cameraBounds = new CameraBounds() }
            };
        }

        [Fact]
        public void OnValidateMakesCopiedIdsUniqueAndSetStepIndexHandsEachStepItsLists()
        {
            var root = new GameObject("Root");
            var courseObject = new GameObject("Course");
            courseObject.transform.SetParent(root.transform);
            var course = courseObject.AddComponent<CourseComponent>();
            Step first = NewStep("Intro");
            Step copy = NewStep("Valve");
            copy.idString = first.idString;
            course.steps = new List<Step> { first, copy };

            courseObject.SendMessage("OnValidate");
            course.SetStepIndex();

            Assert.NotEqual(first.idString, copy.idString);
            Assert.Equal(copy.idString, courseObject.GetComponent<CachedStateSystem>().stepIds[1]);
            Assert.Equal(1, copy.triggerInteractions[0].stepIndex);
            Assert.Same(copy.objectives, copy.triggerInteractions[0].stepObjectiveList);
            Assert.Same(copy.animationAttachments, copy.clickInteractions[0].stepAnimationAttachments);
            Assert.Same(copy.interactiveAttachments, copy.holdInteractions[0].stepInteractiveAttachments);
            Assert.Equal("0: Valve objective", copy.triggerInteractions[0].stepObjectives()[0].Text);
            Assert.Equal("0: Valve animation", copy.clickInteractions[0].stepAnimations()[0].Text);
            Assert.Equal("0: Intro attachment", first.holdInteractions[0].stepAttachments()[0].Text);
        }
    }
}
