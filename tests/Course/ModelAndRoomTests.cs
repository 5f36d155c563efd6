using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Course
{
    public class ModelAndRoomTests
    {
        public ModelAndRoomTests()
        {
            StandInHost.NewScene();
        }

        private static GameObject RenderedCube(string name, Transform parent, Vector3 position)
        {
            var cube = new GameObject(name);
            cube.transform.SetParent(parent);
            cube.transform.position = position;
            var mesh = new Mesh();
            // Bits 0, 1 and 2 of i pick x, y and z as -0.5 or +0.5, so the eight values are the
            // corners of a unit cube around the origin; for example i = 5 (binary 101) gives (0.5,
            // -0.5, 0.5).
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            mesh.vertices = corners;
            cube.AddComponent<MeshFilter>().sharedMesh = mesh;
            cube.AddComponent<MeshRenderer>();
            return cube;
        }

        [Fact]
        public void ImportedModelGetsPivotsAndItsBoundsHoldItsRenderers()
        {
            var model = new GameObject("Model");
            GameObject pump = RenderedCube("Pump", model.transform, new Vector3(10f, 0f, 0f));
            GameObject valve = RenderedCube("Valve", model.transform, new Vector3(12f, 1f, 0f));
            var manager = new GameObject("Models").AddComponent<ModelManager>();

            // Import is expected to put a ModelComponent on each rendered child, with its pivot at
            // the child's position, and none on the model root itself.
            manager.NewModelImported(model);

            Assert.Equal(new Vector3(10f, 0f, 0f), pump.GetComponent<ModelComponent>().pivotPosition);
            Assert.Equal(new Vector3(12f, 1f, 0f), valve.GetComponent<ModelComponent>().pivotPosition);
            Assert.Null(model.GetComponent<ModelComponent>());
            // Pump spans x 9.5 to 10.5 and y -0.5 to 0.5, and Valve spans x 11.5 to 12.5 and y 0.5
            // to 1.5. Their union runs x 9.5 to 12.5 and y -0.5 to 1.5, so the centre is (11, 0.5,
            // 0).
            Assert.Equal(new Vector3(11f, 0.5f, 0f), ModelManager.GetCollectedModelsBounds(model).center);
            var group = model.AddComponent<PivotGroup>();
            group.UpdatePivotGroupWithObject(model);
            Assert.Equal(new Vector3(11f, 0.5f, 0f), group.pivotPosition);
        }

        [Fact]
        public void ModelComponentDisablesAndEnablesWithItsParentsAndMarkedChildren()
        {
            // Hierarchy: Model > Pump (with a collider) > Lid and Bolt. Lid is marked to start
            // active, Bolt is fully disabled before the frame, and the frame runs Start on the
            // components.
            var model = new GameObject("Model");
            GameObject pump = RenderedCube("Pump", model.transform, Vector3.zero);
            pump.AddComponent<BoxCollider>();
            ModelComponent pumpModel = pump.AddComponent<ModelComponent>();
            GameObject lid = RenderedCube("Lid", pump.transform, Vector3.up);
            ModelComponent lidModel = lid.AddComponent<ModelComponent>();
            lidModel.originalActiveState = true;
            GameObject bolt = RenderedCube("Bolt", pump.transform, Vector3.up);
            bolt.AddComponent<ModelComponent>().FullDisable();
            StandInHost.Frame(0.02f);

            lidModel.FullDisable();
            pumpModel.FullDisable();
            model.SetActive(false);
            Assert.False(lid.activeSelf);
            Assert.False(pumpModel.IsRendererEnabled());

            // FullEnable on Pump is expected to reactivate the inactive Model above it and the
            // marked Lid below it, while Bolt, which was fully disabled, stays off.
            pumpModel.FullEnable();
            Assert.True(model.activeSelf && pump.activeSelf && lid.activeSelf);
            Assert.False(bolt.activeSelf);
            Assert.True(pumpModel.IsRendererEnabled() && pumpModel.IsColliderEnabled() && lidModel.IsRendererEnabled());

            // Renderer and collider switch independently of each other. Lid has no collider, so
            // its collider check stays false after Pump's collider is turned back on.
            pumpModel.DisableVisibility();
            pumpModel.DisableCollider();
            Assert.False(pumpModel.IsRendererEnabled() || pumpModel.IsColliderEnabled());
            pumpModel.EnableVisibility();
            pumpModel.EnableCollider();
            Assert.True(pumpModel.IsRendererEnabled() && pumpModel.IsColliderEnabled());
            Assert.False(lidModel.IsColliderEnabled());
        }

        [Fact]
        public void CourseRoomTakesItsColliderAndPlacesTheRoomFromPresetsOrTypedValues()
        {
            var room = new GameObject("Room");
            CourseRoom courseRoom = new GameObject("Course room").AddComponent<CourseRoom>();
            // Adding CourseRoom is expected to give its object a BoxCollider that becomes
            // roomBounds; the checks below read the transform of the object named Room.
            Assert.Same(courseRoom.GetComponent<BoxCollider>(), courseRoom.roomBounds);

            courseRoom._preset = Presets.PresetType.Left;
            courseRoom.SendMessage("ApplyTransformClicked");
            // Rotations are compared by the angle between them, to three decimal places, because a
            // quaternion built from Euler angles need not match component for component.
            Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(new Vector3(0f, 90f, 0f)), room.transform.rotation), 3);
            Assert.Equal(new Vector3(0f, 90f, 0f), courseRoom._rotation);

            // With preset None the typed _position and _scale are applied as given.
            courseRoom._preset = Presets.PresetType.None;
            courseRoom._position = new Vector3(1f, 2f, 3f);
            courseRoom._scale = new Vector3(2f, 2f, 2f);
            courseRoom.SendMessage("ApplyTransformClicked");
            Assert.Equal(new Vector3(1f, 2f, 3f), room.transform.position);
            Assert.Equal(new Vector3(2f, 2f, 2f), room.transform.localScale);

            // Reset returns Room to the origin with unit scale and no rotation, and zeros the
            // typed _position as well.
            courseRoom.SendMessage("ResetTransformClicked");
            Assert.Equal(Vector3.zero, room.transform.position);
            Assert.Equal(Vector3.one, room.transform.localScale);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, room.transform.rotation), 3);
            Assert.Equal(Vector3.zero, courseRoom._position);
        }

        [Fact]
        public void PresetsGiveEachRotation()
        {
            // Expected rotations: None none, Left y +90 (checked above), Right y -90, Up z +90,
            // Down z -90; Down keeps unit scale.
            Assert.Equal(Vector3.zero, Presets.CreateInstance(Presets.PresetType.None)._rotation);
            Assert.Equal(new Vector3(0f, -90f, 0f), Presets.CreateInstance(Presets.PresetType.Right)._rotation);
            Assert.Equal(new Vector3(0f, 0f, 90f), Presets.CreateInstance(Presets.PresetType.Up)._rotation);
            Assert.Equal(new Vector3(0f, 0f, -90f), Presets.CreateInstance(Presets.PresetType.Down)._rotation);
            Assert.Equal(Vector3.one, Presets.CreateInstance(Presets.PresetType.Down)._scale);
        }
    }
}
