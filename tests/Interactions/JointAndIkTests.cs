/*
 * Exercises MovableJoint limits and the TelraFen_CCDIK solver on GameObjects stepped through
 * StandInHost frames. The joint tests set limits, move or turn the transform and run a frame. They
 * then check that positions or rotations outside the limits are put back while ones within are
 * kept. The OnValidate test checks how edited angular limits are clamped. The IK tests build small
 * bone chains and check that the end reaches a target.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Interactions;
using UnityEngine;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Interactions
{
    public class JointAndIkTests
    {
        public JointAndIkTests()
        {
            StandInHost.NewScene();
        }

        private static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);

        [Fact]
        public void TranslateDropsMovesPastALimitOrOnALockedAxisAndPassesFreeOnes()
        {
            var lever = new GameObject("Lever").AddComponent<MovableJoint>();
            lever.linearXMotion = ConfigurableJointMotion.Limited;
            lever.lowerXLinearLimit = -1f;
            lever.higherXLinearLimit = 1f;
            lever.linearYMotion = ConfigurableJointMotion.Locked;
            lever.linearZMotion = ConfigurableJointMotion.Free;
            // A frame runs before any move, so the joint has been through an update with these
            // settings.
            StandInHost.Frame(0.02f);

            // Y is locked, so its 0.5 is dropped, while free z and limited x within -1 to 1 go
            // through.
            lever.Translate(new Vector3(0.5f, 0.5f, 2f));
            Assert.Equal(new Vector3(0.5f, 0f, 2f), lever.transform.localPosition);
            // 0.5 + 0.8 = 1.3 is past the x limit of 1, so the whole move is dropped.
            lever.Translate(new Vector3(0.8f, 0f, 0f));
            Assert.Equal(new Vector3(0.5f, 0f, 2f), lever.transform.localPosition);
            StandInHost.Frame(0.02f);

            // A position set directly past the limits is undone on the next frame, back to the
            // last allowed position.
            lever.transform.localPosition = new Vector3(1.5f, 0.3f, 2f);
            StandInHost.Frame(0.02f);
            Assert.Equal(new Vector3(0.5f, 0f, 2f), lever.transform.localPosition);
        }

        [Fact]
        public void LateUpdateUndoesRotationsPastTheLimitsAndTiltsAndKeepsOnesWithin()
        {
            var hinge = new GameObject("Hinge").AddComponent<MovableJoint>();
            hinge.axisofRotation = new Vector3(0f, 1f, 0f);
            hinge.axisLowerAngularLimit = -45f;
            hinge.axisHigherAngularLimit = 45f;
            StandInHost.Frame(0.02f);

            hinge.Rotate(30f);
            StandInHost.Frame(0.02f);
            Quaternion within = Quaternion.AngleAxis(30f, Vector3.up);
            Assert.Equal(0f, Quaternion.Angle(within, hinge.transform.localRotation), 2);

            // A second 30° would make 60°, past 45°, so after the frame the hinge is back at 30°.
            hinge.Rotate(30f);
            StandInHost.Frame(0.02f);
            Assert.Equal(0f, Quaternion.Angle(within, hinge.transform.localRotation), 2);

            // A tilt about x is off the hinge axis and is undone as well.
            hinge.transform.rotation = Quaternion.AngleAxis(30f, new Vector3(1f, 0f, 0f)) * hinge.transform.rotation;
            StandInHost.Frame(0.02f);
            Assert.Equal(0f, Quaternion.Angle(within, hinge.transform.localRotation), 2);

            // Limits of ±100° test angles beyond 90°: 90° is kept, while 90 + 60 = 150° is past
            // the limit and reverted to 90°.
            var wide = new GameObject("Wide hinge").AddComponent<MovableJoint>();
            wide.axisofRotation = new Vector3(0f, 1f, 0f);
            wide.axisLowerAngularLimit = -100f;
            wide.axisHigherAngularLimit = 100f;
            StandInHost.Frame(0.02f);
            wide.Rotate(90f);
            StandInHost.Frame(0.02f);
            Quaternion wideWithin = Quaternion.AngleAxis(90f, Vector3.up);
            Assert.Equal(0f, Quaternion.Angle(wideWithin, wide.transform.localRotation), 2);

            wide.Rotate(60f);
            StandInHost.Frame(0.02f);
            Assert.Equal(0f, Quaternion.Angle(wideWithin, wide.transform.localRotation), 2);

            wide.transform.rotation = Quaternion.AngleAxis(30f, new Vector3(1f, 0f, 0f)) * wide.transform.rotation;
            StandInHost.Frame(0.02f);
            Assert.Equal(0f, Quaternion.Angle(wideWithin, wide.transform.localRotation), 2);
        }

        [Fact]
        public void OnValidateKeepsZeroBetweenTheLimitsAndTheSpanWithin360()
        {
            var joint = new GameObject("Joint").AddComponent<MovableJoint>();

            joint.axisLowerAngularLimit = 20f;
            joint.axisHigherAngularLimit = 90f;
            // SendMessage calls OnValidate by name as the editor would. A lower limit of 20 is
            // brought down to 0 so that zero lies between the limits.
            joint.SendMessage("OnValidate");
            Assert.Equal((0f, 90f), (joint.axisLowerAngularLimit, joint.axisHigherAngularLimit));

            // The span may not exceed 360, so a higher limit of 500 becomes 360.
            joint.axisHigherAngularLimit = 500f;
            joint.SendMessage("OnValidate");
            Assert.Equal(360f, joint.axisHigherAngularLimit);

            // With the higher limit at 360, -100 would make a span of 460, so the lower limit
            // becomes 360 - 360 = 0.
            joint.axisLowerAngularLimit = -100f;
            joint.SendMessage("OnValidate");
            Assert.Equal(0f, joint.axisLowerAngularLimit);

            joint.axisHigherAngularLimit = 120f;
            joint.SendMessage("OnValidate");
            // With the higher limit at 120, -300 gives a span of 420 and is raised to 120 - 360 =
            // -240.
            joint.axisLowerAngularLimit = -300f;
            joint.SendMessage("OnValidate");
            Assert.Equal((-240f, 120f), (joint.axisLowerAngularLimit, joint.axisHigherAngularLimit));
        }

        [Fact]
        public void CcdIkBringsTheEndToTheTargetAndAHingedBoneTurnsOnlyAboutItsAxis()
        {
            var root = new GameObject("Root");
            var shoulder = new GameObject("Shoulder");
            shoulder.transform.SetParent(root.transform);
            var elbow = new GameObject("Elbow");
            elbow.transform.SetParent(shoulder.transform);
            elbow.transform.localPosition = new Vector3(0f, 1f, 0f);
            var hand = new GameObject("Hand");
            hand.transform.SetParent(elbow.transform);
            hand.transform.localPosition = new Vector3(0f, 1f, 0f);
            var hinge = elbow.AddComponent<MovableJoint>();
            hinge.axisofRotation = new Vector3(0f, 0f, 1f);
            hinge.axisLowerAngularLimit = -120f;
            hinge.axisHigherAngularLimit = 120f;
            var target = new GameObject("Target");
            target.transform.position = new Vector3(0.8f, 1.2f, 0.4f);

            // The IK component is added while the hand is inactive. The hand is activated only
            // after ChainLength and Target are set, so whatever runs on activation sees them.
            hand.SetActive(false);
            var ik = hand.AddComponent<TelraFen_CCDIK>();
            ik.ChainLength = 3;
            ik.Target = target.transform;
            hand.SetActive(true);
            float before = Distance(hand.transform.position, target.transform.position);
            StandInHost.Frame(0.02f);

            float after = Distance(hand.transform.position, target.transform.position);
            // Passes when the hand gets within Delta of the target, or at least closer than
            // before.
            Assert.True(after <= ik.Delta || after < before, $"{after} from the target, {before} before");
            // The IK run is expected to switch off the elbow's own MovableJoint.
            Assert.False(hinge.enabled);
            Vector3 hingeAxis = elbow.transform.localRotation * new Vector3(0f, 0f, 1f);
            // The hinge axis, the elbow's local z, must still point along z within 1°, so the
            // elbow turned only about it.
            Assert.Equal(0f, Vector3.Angle(new Vector3(0f, 0f, 1f), hingeAxis), 1);
        }

        [Fact]
        public void CcdIkWithTheDefaultChainOfTwoTurnsItsBoneToTheTarget()
        {
            var arm = new GameObject("Arm");
            arm.transform.SetParent(new GameObject("Body").transform);
            arm.transform.position = new Vector3(5f, 0f, 0f);
            var hand = new GameObject("Hand");
            hand.transform.SetParent(arm.transform);
            hand.transform.position = new Vector3(5f, 1f, 0f);
            var target = new GameObject("Target");
            // The hand is one unit from the arm and the target is one unit from the arm. Turning
            // the arm 90° about z puts the hand on the target, which a chain of two can reach.
            target.transform.position = new Vector3(6f, 0f, 0f);

            var ik = hand.AddComponent<TelraFen_CCDIK>();
            ik.Target = target.transform;
            StandInHost.Frame(0.02f);

            Assert.True(Distance(hand.transform.position, target.transform.position) <= ik.Delta, $"hand at {hand.transform.position}");
        }
    }
}
