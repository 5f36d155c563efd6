using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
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

        /// <summary>
        /// Each list holds exactly one item, so every dropdown built from a list is expected to
        /// have the single entry "0: ...". The cameraBounds are set so that copying camera settings
        /// has a bounds object to carry over.
        /// </summary>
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
            // Giving the second step the first step's id copies the duplicate an inspector copy
            // would make; OnValidate is expected to hand the copy a new id.
            copy.idString = first.idString;
            course.steps = new List<Step> { first, copy };

            courseObject.SendMessage("OnValidate");
            course.SetStepIndex();

            Assert.NotEqual(first.idString, copy.idString);
            // The CachedStateSystem on the course object lists the step ids in step order, so
            // index 1 holds the copy's new id.
            Assert.Equal(copy.idString, courseObject.GetComponent<CachedStateSystem>().stepIds[1]);
            // SetStepIndex gives each interaction its step's position (the copy is step 1). It
            // also hands over the step's own list instances, as Assert.Same shows, not copies.
            Assert.Equal(1, copy.triggerInteractions[0].stepIndex);
            Assert.Same(copy.objectives, copy.triggerInteractions[0].stepObjectiveList);
            Assert.Same(copy.animationAttachments, copy.clickInteractions[0].stepAnimationAttachments);
            Assert.Same(copy.interactiveAttachments, copy.holdInteractions[0].stepInteractiveAttachments);
            // Dropdown texts carry the item's position within its list, not the step index. The
            // copy is step 1, yet its only objective reads "0: Valve objective".
            Assert.Equal("0: Valve objective", copy.triggerInteractions[0].stepObjectives()[0].Text);
            Assert.Equal("0: Valve animation", copy.clickInteractions[0].stepAnimations()[0].Text);
            Assert.Equal("0: Intro attachment", first.holdInteractions[0].stepAttachments()[0].Text);
        }

        [Fact]
        public void StartTakesPlayerPrefsOnlyWhenSet()
        {
            // Preferences set before the first frame stand in for what a splash screen leaves.
            // Start, run by Frame, is expected to take them over the component's own name and id
            // and to add a CachedStateSystem.
            StandInHost.SetPlayerPref("CourseName", "Pump overhaul");
            StandInHost.SetPlayerPref("CourseGUID", "pump-overhaul");
            var course = new GameObject("Course").AddComponent<CourseComponent>();
            course.courseName = "Local name";
            course.courseID = "local-id";
            StandInHost.Frame(0.02f);
            Assert.Equal(("Pump overhaul", "pump-overhaul"), (course.courseName, course.courseID));
            Assert.NotNull(course.GetComponent<CachedStateSystem>());

            // NewScene clears the preferences, so with no CourseName or CourseGUID set the locally
            // typed values stay as they were.
            StandInHost.NewScene();
            var own = new GameObject("Course").AddComponent<CourseComponent>();
            own.courseName = "Local name";
            own.courseID = "local-id";
            StandInHost.Frame(0.02f);
            Assert.Equal(("Local name", "local-id"), (own.courseName, own.courseID));
        }

        [Fact]
        public void NewStepInheritsTheCameraAndDropdownsAndStepValuesFollowTheSteps()
        {
            var courseObject = new GameObject("Course");
            var course = courseObject.AddComponent<CourseComponent>();
            Step first = NewStep("Intro");
            Step second = NewStep("Valve");
            second.cameraSettings = new CameraStepSettings { position = new Vector3(1f, 2f, 3f), fov = 45f, cameraBounds = new CameraBounds { customBounds = true, panningBounds = new Vector2(4f, 5f) } };
            course.steps = new List<Step> { first, second };
            courseObject.SendMessage("OnValidate");

            Step added = NewStep("Pump");
            // A new step added with no camera settings and no objectives. The second OnValidate is
            // expected to fill the camera from the previous step (position 1,2,3, fov 45, custom
            // bounds, panning 4,5) as a separate object, as NotSame shows.
            added.cameraSettings = null;
            added.objectives = null;
            course.steps.Add(added);
            courseObject.SendMessage("OnValidate");
            course.SetStepIndex();

            Assert.Equal(new Vector3(1f, 2f, 3f), added.cameraSettings.position);
            Assert.Equal(45f, added.cameraSettings.fov);
            Assert.True(added.cameraSettings.cameraBounds.customBounds);
            Assert.Equal(4f, added.cameraSettings.cameraBounds.panningBounds.x);
            Assert.NotSame(second.cameraSettings, added.cameraSettings);
            Assert.Equal(2, added.holdInteractions[0].stepIndex);
            // Objectives were null, and the dropdown gives an empty list for them rather than
            // failing.
            Assert.Empty(added.holdInteractions[0].stepObjectives());
            Assert.Equal(new[] { "0: Pump attachment" }, added.triggerInteractions[0].stepAttachments().Select(i => i.Text));

            var objective = new Objective { stepIDstring = second.idString, changeStep = true };
            // StepValues lists the steps by slideText, each paired with its idString, so index 1
            // carries the Valve step's id.
            var values = (IList<ValueDropdownItem<string>>)Inspector.Call(objective, "StepValues");
            Assert.Equal(new[] { "Intro", "Valve", "Pump" }, values.Select(v => v.Text));
            Assert.Equal(second.idString, values[1].Value);
            Assert.True(objective.changeStep);

            // Once the step the objective points at has been removed, the next StepValues call
            // marks the objective with "Missing Step" and turns changeStep off.
            course.steps.Remove(second);
            Inspector.Call(objective, "StepValues");
            Assert.Equal("Missing Step", objective.stepIDstring);
            Assert.False(objective.changeStep);
        }
    }
}
