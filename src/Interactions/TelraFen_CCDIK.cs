/*
 * Bends a transform chain that starts at this object and runs up through its parents, so that this
 * object reaches toward Target by cyclic coordinate descent. Awake builds the bone array and takes
 * over any MovableJoint on the chain. LateUpdate reruns Solve only after Target moves. Solve calls
 * RotateBone repeatedly, and RotateBone turns one bone and then applies that bone's joint limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public class TelraFen_CCDIK : MonoBehaviour
    {
        public int ChainLength = 2;

        public Transform Target;

        [Header("Solver Parameters")]
        public int Iterations = 10;
        public float Delta = 0.001f;
        [Range(0, 1)]
        public float weight = 1.0f;

        protected Transform[] Bones;
        protected Transform Root;
        Dictionary<int, MovableJoint> constraints;

        /// <summary>
        /// Starts at Vector3.zero, so the first LateUpdate solves unless Target sits within Delta
        /// of the world origin.
        /// </summary>
        Vector3 lastTargetPosition;

        void Awake()
        {
            Init();
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // Compares squared lengths to avoid a square root. With Delta 0.001 the threshold is
            // 0.000001, so a target that moved 0.0005 since the last solve is ignored.
            if ((Target.position - lastTargetPosition).sqrMagnitude > Delta * Delta)
            {
                Solve();
                lastTargetPosition = Target.position;
            }
        }

        void Init()
        {
            Bones = new Transform[ChainLength];
            constraints = new Dictionary<int, MovableJoint>();

            Root = this.transform;
            // Checks each transform before stepping up, ChainLength + 1 times. With ChainLength 2,
            // this object, its parent and its grandparent must exist, which also guarantees that
            // every bone RotateBone touches has a parent.
            for (int i = 0; i <= ChainLength; i++)
            {
                if (Root == null)
                    throw new UnityEngine.UnityException("The chain value is longer than the ancestor chain!");
                Root = Root.parent;
            }

            var current = this.transform;
            // Bones[0] is this object, the effector, and each higher index is one parent further
            // up.
            for (int i = 0; i < ChainLength; i++)
            {
                Bones[i] = current;

                MovableJoint constraint = current.GetComponent<MovableJoint>();
                if (constraint != null)
                {
                    constraints.Add(i, constraint);
                    // Stores the joint's local rotation at Awake as its rest pose and disables the
                    // component, so its limits are applied only through RotateBone.
                    constraint.initialRotation = constraint.transform.localRotation;
                    constraint.RestartLimits();
                    constraint.enabled = false;
                }

                current = current.parent;
            }
        }

        /// <summary>
        /// Runs the same loop as Solve, but yields after each bone turn and calls Debug.Break,
        /// which pauses the editor player, so single rotations can be watched frame by frame.
        /// </summary>
        IEnumerator ISolve()
        {
            Vector3 targetPosition = Target.position;
            Vector3 rootPosition = Bones[0].position;
            Vector3 weightedTargetPosition = Vector3.Lerp(rootPosition, targetPosition, weight);

            int iterationCount = 0;
            do
            {
                for (int i = 0; i < Math.Max(Bones.Length - 2, 1); i++)
                {
                    for (int j = 1; (j < i + 3) && (j < Bones.Length); j++)
                    {
                        RotateBone(Bones[0], Bones[j], weightedTargetPosition);
                        if ((Bones[0].position - targetPosition).sqrMagnitude <= Delta * Delta)
                            yield break;
                        Debug.Break();

                        yield return null;
                    }
                }
                iterationCount++;
            } while (((Bones[0].position - targetPosition).sqrMagnitude > Delta * Delta) && (iterationCount <= Iterations));
        }

        void Solve()
        {
            Vector3 targetPosition = Target.position;
            // weight moves the aim point from the effector (0) toward Target (1); at 0.5 the bones
            // aim halfway. The early exits still measure against the real Target.
            Vector3 weightedTargetPosition = Vector3.Lerp(Bones[0].position, targetPosition, weight);

            int iterationCount = 0;
            do
            {
                // Sweeps widen outward from the effector. With 4 bones, i = 0 turns bones 1 and 2,
                // and i = 1 turns bones 1 to 3. With 2 bones, only bone 1 turns, once per pass.
                for(int i = 0; i < Math.Max(Bones.Length - 2, 1); i++)
                {
                    for (int j = 1; (j < i + 3) && (j < Bones.Length); j++)
                    {
                        RotateBone(Bones[0], Bones[j], weightedTargetPosition);
                        if ((Bones[0].position - targetPosition).sqrMagnitude <= Delta * Delta)
                            return;
                    }
                }
                // The loop test runs after this increment and uses <=, so up to Iterations + 1
                // passes run; 10 gives 11.
                iterationCount++;
            } while (((Bones[0].position - targetPosition).sqrMagnitude > Delta * Delta) && (iterationCount <= Iterations));
        }

        public void RotateBone(Transform effector, Transform bone, Vector3 targetPosition)
        {
            Vector3 effectorPosition = effector.position;
            Vector3 bonePosition = bone.position;

            Vector3 toBone = effectorPosition - bonePosition;
            Vector3 toTarget = targetPosition - bonePosition;
            // This rotation carries the bone-to-effector direction onto the bone-to-target
            // direction. Left-multiplying it applies the turn in world space and swings the
            // effector onto that line.
            Quaternion rotation = Quaternion.FromToRotation(toBone, toTarget);
            int boneIndex = Array.IndexOf(Bones, bone);

            bone.rotation = rotation * bone.rotation;

            if (constraints.ContainsKey(boneIndex))
            {
                // 1. True local axis in world axis
                Vector3 axis = constraints[boneIndex].axisofRotation;
                // Turns the bone so that its constrained axis lies where parent rotation times
                // initialRotation would place it. This removes any swing off the axis and leaves
                // only spin around it.
                bone.rotation = Quaternion.FromToRotation(bone.rotation * axis, bone.parent.rotation * constraints[boneIndex].initialRotation * axis) * bone.rotation;

                // 2. Constrain an axis
                constraints[boneIndex].RotationConstraint();
            }
        }
    }
}
