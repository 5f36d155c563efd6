using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    //axisofRotation is the axis of rotation for the object.
    //angular limits set constraints for the rotation

    // Linear limits work relative to the scale of the objects

    [DisallowMultipleComponent]
    public class MovableJoint : MonoBehaviour
    {
        /// <summary>
        /// Turns and shifts are not blocked as they happen. Rotate and Translate move the object,
        /// and LateUpdate then snaps it back to the last valid pose if it ends up outside the
        /// limits.
        /// </summary>
        public Vector3 axisofRotation;

        [Range(0f, 360f)]
        public float origin;

        public ConfigurableJointMotion linearXMotion;
        public ConfigurableJointMotion linearYMotion;
        public ConfigurableJointMotion linearZMotion;

        [Range(-360f, 360f)]
        public float axisLowerAngularLimit;
        [Range(-360f, 360f)]
        public float axisHigherAngularLimit;

        [SerializeField]
        [HideInInspector] private float A;
        [SerializeField]
        [HideInInspector] private float B;

        //The linear limits on the positive and negative axes will be defined relative to the original values and the object scale. If the original scale is [1,1,1] linear limits [1,-1] will mean 1 unit and -1 unit accordingly
        public float lowerXLinearLimit;
        public float higherXLinearLimit;

        public float lowerYLinearLimit;
        public float higherYLinearLimit;

        public float lowerZLinearLimit;
        public float higherZLinearLimit;

        public Quaternion initialRotation;
        private Vector3 initialPosition;

        private float runtimeLowerLinearX;
        private float runtimeLowerLinearY;
        private float runtimeLowerLinearZ;

        private float runtimeHigherLinearX;
        private float runtimeHigherLinearY;
        private float runtimeHigherLinearZ;

        //rotation constraints
        Quaternion minQuaternion; //represents the lowest value an object will reach on the axis
        Quaternion maxQuaternion; //represents the highest value an object will reach on the axis
        float deviationFromAxis; //a joints allowed to twist only around a single axis but not to tilt. This stores the angle of tilt

        private Vector3 localAxisofRotation;

        Quaternion lastValidRotation; //stores the rotations that fall within the given angular constraints. These are kept to reset the object's rotation back to a valid value in case of an invalid rotation
        Vector3 lastValidPosition; //stores the positions that fall within the given linear constraints. These are kept to reset the object's position back to a valid value in case of an invalid position

        Vector3 perpendicularToAxis;

        void Start()
        {
            RestartLimits();
        }

        public void RestartLimits()
        {
            // Limits are taken from the pose at the moment this runs. For example, localPosition.x
            // 2, lowerXLinearLimit -1 and lossyScale.x 0.5 give 2 + (-1 / 0.5) = 0. Calling it
            // again after a move re-centres the limits on the new pose.
            runtimeLowerLinearX = transform.localPosition.x + lowerXLinearLimit / transform.lossyScale.x;
            runtimeLowerLinearY = transform.localPosition.y + lowerYLinearLimit / transform.lossyScale.y;
            runtimeLowerLinearZ = transform.localPosition.z + lowerZLinearLimit / transform.lossyScale.z;

            runtimeHigherLinearX = transform.localPosition.x + higherXLinearLimit / transform.lossyScale.x;
            runtimeHigherLinearY = transform.localPosition.y + higherYLinearLimit / transform.lossyScale.y;
            runtimeHigherLinearZ = transform.localPosition.z + higherZLinearLimit / transform.lossyScale.z;

            // The last valid pose is reset along with the limits, so the constraints never snap
            // back to a pose from before this call.
            initialPosition = transform.localPosition;
            lastValidPosition = initialPosition;

            initialRotation = transform.localRotation;
            lastValidRotation = initialRotation;

            // When the span is within 0.5 of 180 degrees, each end is narrowed by 0.5. For
            // example, -90..90 becomes -89.5..89.5. The serialized fields themselves change, and a
            // span of 179 no longer matches, so repeated calls do not keep narrowing it.
            if (Mathf.Abs(axisHigherAngularLimit - axisLowerAngularLimit - 180f) < 0.5f) //add small constriction to make sure object doesn't get trapped in a position
            {
                axisHigherAngularLimit -= 0.5f;
                axisLowerAngularLimit += 0.5f;
            }

            //rotation constraints calculation
            var parentRotationInverse = Quaternion.identity; //objects initial rotation is relative to its parent unless it's the top parent
            if (transform.parent != null)
            {
                parentRotationInverse = Quaternion.Inverse(transform.parent.rotation);
            }

            // The limits are stored as local rotations: the parent's inverse, times the current
            // world rotation turned by the limit angle around the world-space axis.
            minQuaternion = parentRotationInverse * Quaternion.AngleAxis(axisLowerAngularLimit, axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward) * transform.rotation;
            maxQuaternion = parentRotationInverse * Quaternion.AngleAxis(axisHigherAngularLimit, axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward) * transform.rotation;

            localAxisofRotation = axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward;

            // The tilt between transform.up and the axis is captured once here. RotationConstraint
            // compares against this value every frame.
            deviationFromAxis = Vector3.Angle(transform.up, localAxisofRotation);
        }

        //Rotates itself around axisofRotation by a specified angle
        public void Rotate(float angle)
        {
            // The axis is rebuilt from the object's current right, up and forward, so it turns
            // with the object.
            Vector3 localAxisOfRotation = axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward;
            Quaternion newRotation = Quaternion.AngleAxis(angle, localAxisOfRotation);

            // No angular limit is applied here. RotationConstraint enforces the limits in
            // LateUpdate.
            transform.rotation = newRotation * transform.rotation;
        }

        //Shifts objet by a specified amount
        public void Translate(Vector3 delta)
        {
            // A component that would overshoot is dropped entirely, not clamped to the limit. With
            // upper limit 1 at x 0.9, a delta.x of 0.2 at scale 1 gives no X move at all.
            // Free axes have no limits and pass, as in TranslationConstraint.
            if (linearXMotion == ConfigurableJointMotion.Locked || linearXMotion != ConfigurableJointMotion.Free && (transform.localPosition.x + delta.x / transform.lossyScale.x > runtimeHigherLinearX || transform.localPosition.x + delta.x / transform.lossyScale.x < runtimeLowerLinearX))
            {
                delta.x = 0;
            }

            if (linearYMotion == ConfigurableJointMotion.Locked || linearYMotion != ConfigurableJointMotion.Free && (transform.localPosition.y + delta.y / transform.lossyScale.y > runtimeHigherLinearY || transform.localPosition.y + delta.y / transform.lossyScale.y < runtimeLowerLinearY))
            {
                delta.y = 0;
            }

            if (linearZMotion == ConfigurableJointMotion.Locked || linearZMotion != ConfigurableJointMotion.Free && (transform.localPosition.z + delta.z / transform.lossyScale.z > runtimeHigherLinearZ || transform.localPosition.z + delta.z / transform.lossyScale.z < runtimeLowerLinearZ))
            {
                delta.z = 0;
            }

            // transform.Translate with no Space argument moves in local space.
            transform.Translate(delta);
        }

        /// <summary>
        /// Examples: -30 gives 330 and 400 gives 40. -360 gives 360, not 0, because -360 % 360 is
        /// -0.
        /// </summary>
        private float ClampTo360(float value)
        {
            if (value < 0)
            {
                return 360f + value % 360f;
            }

            return value % 360f;
        }

        private bool AngleInRange(float value, float lower, float higher)
        {
            value = ClampTo360(value);

            if (lower < higher)
            {
                if (value > lower && value < higher)
                {
                    return true;
                }
            }
            else
            {
                return !(value > higher) || !(value < lower);
            }

            return false;
        }

        private void LateUpdate()
        {
            // Runs in LateUpdate so it sees moves made during Update. Position is handled before
            // rotation.
            TranslationConstraint();
            RotationConstraint();
        }

        //Restricts shifting according to the linear contraints set for this object
        private void TranslationConstraint()
        {
            // Free axes accept the current value as valid first, so the range checks below revert
            // them to that same value and they stay unrestricted.
            if (linearXMotion == ConfigurableJointMotion.Free)
            {
                lastValidPosition = new Vector3(transform.localPosition.x, lastValidPosition.y, lastValidPosition.z);             
            }

            if (linearYMotion == ConfigurableJointMotion.Free)
            {
                lastValidPosition = new Vector3(lastValidPosition.x, transform.localPosition.y, lastValidPosition.z);               
            }

            if (linearZMotion == ConfigurableJointMotion.Free)
            {
                lastValidPosition = new Vector3(lastValidPosition.x, lastValidPosition.y, transform.localPosition.z);              
            }

            // Locked axes are pinned to the position captured in RestartLimits.
            if (linearXMotion == ConfigurableJointMotion.Locked)
            {
                transform.localPosition = new Vector3(initialPosition.x, transform.localPosition.y, transform.localPosition.z);
            }

            if (linearYMotion == ConfigurableJointMotion.Locked)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, initialPosition.y, transform.localPosition.z);
            }

            if (linearZMotion == ConfigurableJointMotion.Locked)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, initialPosition.z);
            }

            // An axis out of range goes back to its last valid value rather than being clamped to
            // the limit.
            if (transform.localPosition.x > runtimeHigherLinearX || transform.localPosition.x < runtimeLowerLinearX)
            {
                transform.localPosition = new Vector3(lastValidPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
                       
            if (transform.localPosition.y > runtimeHigherLinearY || transform.localPosition.y < runtimeLowerLinearY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, lastValidPosition.y, transform.localPosition.z);
            }

            if (transform.localPosition.z > runtimeHigherLinearZ || transform.localPosition.z < runtimeLowerLinearZ)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, lastValidPosition.z);
            }

            lastValidPosition = transform.localPosition;
        }


        public void RotationConstraint()
        {
            // A zero axis turns the rotation constraint off.
            if (axisofRotation == Vector3.zero)
            {
                return;
            }

            float difference = axisHigherAngularLimit - axisLowerAngularLimit;
            localAxisofRotation = (transform.parent != null ? transform.parent.rotation : Quaternion.identity) * initialRotation * axisofRotation;
            
            // The axis stays where RestartLimits found it relative to the parent, so any tilt
            // beyond 0.01 degrees from the captured tilt restores the whole last valid rotation.
            if (Mathf.Abs(deviationFromAxis - Vector3.Angle(transform.up, localAxisofRotation))> 0.01f)
            {
                transform.localRotation = lastValidRotation;
                return;
            }

            float distanceToMax = Quaternion.Angle(transform.localRotation, maxQuaternion);
            float distanceToMin = Quaternion.Angle(transform.localRotation, minQuaternion);

            // Under 180 degrees, a rotation inside the arc has distances to both ends that sum to
            // the span. For example, with -45..45 a rotation at 0 gives 45 + 45 = 90, while one at
            // 60 gives 105 + 15 = 120 > 90.1 and is reverted. Over 180, the forbidden arc is 360
            // minus the span wide, and a sum within it means the rotation is inside that arc. A
            // span of exactly 180 is never checked.
            if (difference < 180)
            {
                //if combined distances to extremities are more than the allowed distance, then the object is outside of the allowed range
                if (distanceToMax + distanceToMin > difference + 0.1f)
                {
                    transform.localRotation = lastValidRotation;
                    return;
                }
            }
            else if (difference > 180)
            {
                //if combined distances to extremities are less than the allowed distance, then the object is inside of the allowed range
                if (distanceToMax + distanceToMin <= 360 - difference + 0.1f)
                {
                    transform.localRotation = lastValidRotation;
                    return;
                }
            }

            lastValidRotation = transform.localRotation;
        }

        private void OnValidate()
        {
            //angular limit constraitns
            if (axisLowerAngularLimit != A)
            {
                // Only the field that changed is corrected. The lower limit is kept within [B -
                // 360, min(B, 0)] and the upper within [max(A, 0), A + 360], so lower <= 0 <=
                // higher and the span never exceeds 360.
                if (axisLowerAngularLimit > B)
                {
                    axisLowerAngularLimit = B;
                    A = B;
                }

                if (axisLowerAngularLimit < B - 360)
                {
                    axisLowerAngularLimit = B - 360f;
                    A = B - 360f;
                }

                if (axisLowerAngularLimit > 0f)
                {
                    axisLowerAngularLimit = 0f;
                    A = 0f;
                }
            }

            if (axisHigherAngularLimit != B)
            {
                if (axisHigherAngularLimit < A)
                {
                    axisHigherAngularLimit = A;
                    B = A;
                }

                if (axisHigherAngularLimit > 360f + A)
                {
                    axisHigherAngularLimit = 360f + A;
                    B = 360f + A;
                }

                if (axisHigherAngularLimit < 0f)
                {
                    axisHigherAngularLimit = 0f;
                    B = 0f;
                }
            }

            // The hidden copies track the accepted values, so the next edit can tell which field
            // changed.
            A = axisLowerAngularLimit;
            B = axisHigherAngularLimit;
        }
    }

}
