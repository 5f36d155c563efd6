/*
 * Checks small copy and lookup helpers. CameraStepSettings and VRPanelTransform take a camera's
 * world pose, and AuthoringSettings turns preview model choices into aspect ratios. PreviewCamera
 * picks up a Camera on its own object, and CourseLabel drops a target that has no collider. Each
 * assertion fixes one input case and its expected result, including the values used when no
 * LayoutElement is given or an enum value is 9.
 */
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Settings;
using BriraDor.Unity.Elements.Runtime.Tools;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Tools
{
    public class CaptureTests
    {
        public CaptureTests()
        {
            StandInHost.NewScene();
        }

        [Fact]
        public void CopyTransformTakesThePoseAndThePanelHeight()
        {
            var parent = new GameObject("Rig");
            parent.transform.position = new Vector3(0f, 1f, 0f);
            var camera = new GameObject("Camera");
            camera.transform.SetParent(parent.transform);
            // The world position is parent (0,1,0) plus local (0,0.5,-2) = (0,1.5,-2), since the
            // parent has no rotation or scale. Both copies must hold this world value, not the
            // local one.
            camera.transform.localPosition = new Vector3(0f, 0.5f, -2f);
            camera.transform.localRotation = Quaternion.Euler(new Vector3(10f, 20f, 0f));
            camera.transform.localScale = new Vector3(2f, 2f, 2f);
            var layout = camera.AddComponent<LayoutElement>();
            layout.minHeight = 420f;

            var settings = new CameraStepSettings();
            settings.CopyTransform(camera.transform);
            var panel = new VRPanelTransform();
            panel.CopyTransform(camera.transform, layout);

            Assert.Equal(new Vector3(0f, 1.5f, -2f), settings.position);
            // Rotation is compared by the angle between the two quaternions, to 3 decimal places,
            // instead of component by component.
            Assert.Equal(0f, Quaternion.Angle(camera.transform.rotation, settings.rotation), 3);
            Assert.Equal(new Vector3(0f, 1.5f, -2f), panel.position);
            Assert.Equal(new Vector3(2f, 2f, 2f), panel.scale);
            // The panel height is taken from the layout's minHeight, 420; with a null
            // LayoutElement it is 600.
            Assert.Equal(420f, panel.layoutElementPrefHeight);
            var bare = new VRPanelTransform();
            bare.CopyTransform(camera.transform, null);
            Assert.Equal(600f, bare.layoutElementPrefHeight);
        }

        [Fact]
        public void AuthoringSettingsGiveTheRatioOfEachModel()
        {
            var settings = new AuthoringSettings { phonePreview = AuthoringSettings.PhoneModels.Iphone10, desktopPreview = AuthoringSettings.DesktopModes.Wide21_9 };
            Assert.Equal(0.46182266f, settings.PhoneRatio());
            // These desktop ratios equal width over height in the mode names: 21/9 ≈ 2.3333333 and
            // 16/10 = 1.6.
            Assert.Equal(2.3333333f, settings.DesktopRatio());
            settings.phonePreview = AuthoringSettings.PhoneModels.GalaxyNote9;
            settings.desktopPreview = AuthoringSettings.DesktopModes.Wide16_10;
            Assert.Equal(0.4864865f, settings.PhoneRatio());
            Assert.Equal(1.6f, settings.DesktopRatio());
            settings.phonePreview = (AuthoringSettings.PhoneModels)9;
            settings.desktopPreview = (AuthoringSettings.DesktopModes)9;
            // Value 9 for both enums gives 0.5 and 1.3; the tuple checks both results in one
            // assertion.
            Assert.Equal((0.5f, 1.3f), (settings.PhoneRatio(), settings.DesktopRatio()));
        }

        [Fact]
        public void PreviewCameraFindsTheCameraBesideItAndLabelsDropAMovedTargetWithoutCollider()
        {
            var preview = new GameObject("Preview");
            Camera camera = preview.AddComponent<Camera>();
            // targetCamera is already set once AddComponent returns. It is the Camera on the same
            // object, or null where there is none.
            Assert.Same(camera, preview.AddComponent<PreviewCamera>().targetCamera);
            Assert.Null(new GameObject("Empty").AddComponent<PreviewCamera>().targetCamera);

            var pump = new GameObject("Pump");
            var label = new CourseLabel { target = pump };
            // ValidateLabelTarget is invoked by name; a target without a collider is set to null.
            Inspector.Call(label, "ValidateLabelTarget");
            Assert.Null(label.target);

            pump.AddComponent<BoxCollider>();
            label.target = pump;
            Inspector.Call(label, "ValidateLabelTarget");
            Assert.Same(pump, label.target);
            // Validating a target that has a collider keeps the target and leaves its transform's
            // hasChanged flag false.
            Assert.False(pump.transform.hasChanged);
        }
    }
}
