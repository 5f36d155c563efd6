/*
 * Checks the per-step state system of a course. CachedState and VRStepPosition components record
 * object state for each step id. CachedStateSystem caches and restores that state and prunes ids
 * of steps that are no longer in the course. CachedState's authoring methods attach one animation,
 * media, highlight, label and interactable entry per object to a step. Each test builds a Root
 * object with a Course child holding two steps; tracked objects are children of Root, beside the
 * course rather than under it.
 */
using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Interactions;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;
using Xunit;
using CourseComponent = BriraDor.Unity.Elements.Runtime.Course.Course;

namespace BriraDor.Unity.Elements.Runtime.Tests.Tools
{
    public class StepStateTests
    {
        private readonly GameObject root;
        private readonly CourseComponent course;
        private readonly Step first = new Step { slideText = "Intro" };
        private readonly Step second = new Step { slideText = "Valve" };

        public StepStateTests()
        {
            StandInHost.NewScene();
            root = new GameObject("Root");
            var courseObject = new GameObject("Course");
            courseObject.transform.SetParent(root.transform);
            course = courseObject.AddComponent<CourseComponent>();
            course.steps = new List<Step> { first, second };
        }

        private GameObject Child(string name, Transform parent)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            return gameObject;
        }

        [Fact]
        public void CachedStepsAreRestoredAndStepsTakenOutOfTheCourseAreDropped()
        {
            // CachedStateSystem is fetched from the course object without being added, so the test
            // relies on it being present alongside the Course component.
            var system = course.GetComponent<CachedStateSystem>();
            GameObject valve = Child("Valve", root.transform);
            CachedState valveState = valve.AddComponent<CachedState>();
            var renderer = valve.AddComponent<MeshRenderer>();
            GameObject pipe = Child("Pipe", root.transform);
            CachedState pipeState = pipe.AddComponent<CachedState>();
            // Shelf has no CachedState; it only serves as a second parent at (10,0,0).
            GameObject shelf = Child("Shelf", root.transform);
            shelf.transform.position = new Vector3(10f, 0f, 0f);
            GameObject player = Child("Player", root.transform);
            var playerPosition = player.AddComponent<VRStepPosition>();
            var steel = new Material(Shader.Find("Standard"));
            var brass = new Material(Shader.Find("Standard"));

            valve.transform.position = new Vector3(1f, 2f, 3f);
            renderer.sharedMaterials = new[] { steel };
            player.transform.localPosition = new Vector3(0f, 0f, -2f);
            // First snapshot: the valve is at world (1,2,3) under Root with identity rotation and
            // one steel material, the pipe is active, and the player is at local (0,0,-2).
            system.CacheStep(first.idString);

            valve.transform.SetParent(shelf.transform);
            valve.transform.localPosition = new Vector3(0f, 1f, 0f);
            valve.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            renderer.sharedMaterials = new[] { brass, steel };
            pipe.SetActive(false);
            player.transform.localPosition = new Vector3(5f, 0f, 1f);
            // Second snapshot after reparenting: the valve is at local (0,1,0) under the shelf,
            // world (10,1,0), turned 90° about y, with two materials. The pipe is inactive and the
            // player is at local (5,0,1).
            system.CacheStep(second.idString);

            // Loading the first step must undo every change, the parent included, restoring the
            // world position and identity rotation.
            system.LoadStep(first.idString);
            Assert.Same(root.transform, valve.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 3f), valve.transform.position);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, valve.transform.rotation), 3);
            Assert.Equal(new[] { steel }, renderer.sharedMaterials);
            Assert.True(pipe.activeSelf);
            Assert.Equal(new Vector3(0f, 0f, -2f), player.transform.localPosition);

            system.LoadStep(second.idString);
            Assert.Same(shelf.transform, valve.transform.parent);
            Assert.Equal(new Vector3(10f, 1f, 0f), valve.transform.position);
            Assert.Equal(new[] { brass, steel }, renderer.sharedMaterials);
            Assert.False(pipe.activeSelf);
            Assert.Equal(new Vector3(5f, 0f, 1f), player.transform.localPosition);
            // stepIds maps 0 and 1 to the step ids in the order the steps were cached.
            Assert.Equal(new Dictionary<int, string> { [0] = first.idString, [1] = second.idString }, system.stepIds);

            course.steps.Remove(second);
            // RemoveEmptySteps drops the removed step's id from each tracked component, together
            // with its stored material, position and teleport entries, so one of each remains.
            system.RemoveEmptySteps();
            Assert.Equal(new[] { first.idString }, valveState.stepIDs);
            Assert.Equal(new[] { first.idString }, pipeState.stepIDs);
            Assert.Equal(new[] { first.idString }, playerPosition.stepIDs);
            Assert.Single(valveState.materialState);
            Assert.Single(playerPosition.localpositionState);
            Assert.Single(playerPosition.teleportParameters);

            // Erasing an unknown id does not throw. Erasing the remaining id leaves no ids.
            playerPosition.EraseStep("unknown");
            playerPosition.EraseStep(first.idString);
            Assert.Empty(playerPosition.stepIDs);
        }

        [Fact]
        public void AuthoringAddsOneEntryPerObjectAndTheRemoveActionsTakeItOut()
        {
            GameObject valve = Child("Valve", root.transform);
            valve.transform.position = new Vector3(0f, 1f, 0f);
            CachedState state = valve.AddComponent<CachedState>();
            string id = first.idString;

            // The valve starts without a collider. Adding the animation gives it a BoxCollider,
            // which every later entry shares.
            CourseAnimationEvent animation = state.AddAnimAttachment(id);
            var collider = valve.GetComponent<Collider>();
            Assert.IsType<BoxCollider>(collider);
            // A second Add call for the same step returns the existing entry instead of making
            // another.
            Assert.Same(animation, state.AddAnimAttachment(id));
            // The panel is placed at (0,2,0), one unit above the valve's (0,1,0).
            Assert.Equal(new Vector3(0f, 2f, 0f), animation.VRPaneltransform.position);
            ObjectiveAttachment media = state.AddMediaAttachment(id);
            Assert.Same(media, state.AddMediaAttachment(id));
            // Hold interactions are added to the step in call order, and each is aimed at the
            // valve's collider.
            Assert.Equal(new[] { TriggerAction.ANIMATION, TriggerAction.MEDIA }, first.holdInteractions.ConvertAll(h => h.Action));
            Assert.All(first.holdInteractions, h => Assert.Same(collider, h.target));

            CourseHighlight3D highlight = state.Add3DHighlight(id);
            Assert.Same(highlight, state.Add3DHighlight(id));
            CourseLabel label = state.AddLabel(id);
            Assert.Same(label, state.AddLabel(id));
            InteractableObject interactable = state.AddInteractable(id);
            Assert.Same(interactable, state.AddInteractable(id));
            Assert.Same(collider, interactable.interactable);
            Assert.True(interactable.returnToOrigin);
            // The interactable reuses the existing collider, so the valve still has exactly one.
            Assert.Single(valve.GetComponentsInChildren<Collider>());
            Assert.Equal((1, 1, 1), (first.highLights.Count, first.labels.Count, first.interactables.Count));
            // The lists of a step that was never authored stay null, not empty.
            Assert.Null(second.highLights);

            // Each Remove method returns a callback. The test invokes it at once and then checks
            // that the entry is gone from the step.
            state.RemoveAnimAttachment(animation, id)();
            Assert.Equal(new[] { TriggerAction.MEDIA }, first.holdInteractions.ConvertAll(h => h.Action));
            state.RemoveMediaAttachment(media, id)();
            state.Remove3DHighlight(highlight, id)();
            state.RemoveLabel(label, id)();
            state.RemoveInteractible(interactable, id)();
            // All four lists end empty.
            Assert.Equal((0, 0, 0, 0), (first.holdInteractions.Count, first.highLights.Count, first.labels.Count, first.interactables.Count));

            GameObject pump = Child("Pump", root.transform);
            pump.AddComponent<CachedState>().AddInteractable(id);
            // AddInteractable on its own also adds a BoxCollider to an object that has none.
            Assert.IsType<BoxCollider>(pump.GetComponent<Collider>());
        }
    }
}
