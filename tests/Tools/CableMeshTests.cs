/*
 * Checks CableMesh, which builds a tube mesh around a list of points, against TubeMath's vertex
 * and index counts and against where its rings of vertices sit. Rings are checked in the object's
 * local space: the object sits at x = 2, so a world point at (1,0,0) gives a ring centre of
 * (-1,0,0). The first test takes one cable through creation, adding a point, moving a point and
 * turning on end caps. The second builds a coil and checks its point count and spacing.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Tools
{
    public class CableMeshTests
    {
        public CableMeshTests()
        {
            StandInHost.NewScene();
        }

        /// <summary>
        /// Length of a - b, taken as the square root of sqrMagnitude in double precision and cast
        /// back to float.
        /// </summary>
        private static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);

        /// <summary>
        /// The ring of slices + 1 vertices that starts at the given vertex lies around the centre.
        /// </summary>
        private static void AssertRing(Vector3[] vertices, int start, CableMesh cable, Vector3 centre)
        {
            // Checks slices + 1 consecutive vertices from start; each must lie radius away from
            // the centre, to 4 decimal places.
            for (int i = start; i < start + cable.slices + 1; i++)
                Assert.Equal(cable.radius, Distance(vertices[i], centre), 4);
        }

        [Fact]
        public void CableBuildsATubeAroundItsPointsAndFollowsNewAndMovedPoints()
        {
            var cableObject = new GameObject("Cable");
            cableObject.transform.position = new Vector3(2f, 0f, 0f);
            CableMesh cable = cableObject.AddComponent<CableMesh>();

            cable.InitializeCable();

            Mesh mesh = cableObject.GetComponent<MeshFilter>().sharedMesh;
            // InitializeCable gives three world-space points one unit apart, centred on the
            // object's position: x = 1, 2, 3.
            Assert.Equal(new[] { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) }, cable.points);
            Assert.Equal(TubeMath.getVertexCount(3, 12, 12, false), mesh.vertices.Length);
            Assert.Equal(TubeMath.getTriangleIndexCount(3, 12, 12, false), mesh.triangles.Length);
            Assert.Equal(mesh.vertices.Length, mesh.normals.Length);
            AssertRing(mesh.vertices, 0, cable, new Vector3(-1f, 0f, 0f));
            // With 13 vertices per ring (slices + 1 when slices is 12), the last ring starts 13
            // from the end. Its centre (1,0,0) is the world point (3,0,0) less the object position
            // (2,0,0).
            AssertRing(mesh.vertices, mesh.vertices.Length - 13, cable, new Vector3(1f, 0f, 0f));
            Assert.Equal("Standard", cableObject.GetComponent<Renderer>().material.name);

            cable.AddPoint(new Vector3(3f, 2f, 0f));
            cable.RecreateMesh();
            mesh = cable.tubeMesh;
            // After RecreateMesh, the mesh held in tubeMesh is the one assigned to the MeshFilter.
            Assert.Same(mesh, cableObject.GetComponent<MeshFilter>().sharedMesh);
            Assert.Equal(TubeMath.getVertexCount(4, 12, 12, false), mesh.vertices.Length);
            AssertRing(mesh.vertices, mesh.vertices.Length - 13, cable, new Vector3(1f, 2f, 0f));

            cable.points[3] = new Vector3(3f, 3f, 0f);
            cable.controlPoints[3] = new Vector3(3f, 3f, 0.5f);
            cable.UpdateMesh();
            // This reuses the old vertex count, because moving a point keeps the count the same.
            // The same index still starts the last ring, now around (1,3,0), which is (3,3,0)
            // minus (2,0,0).
            AssertRing(cable.tubeMesh.vertices, mesh.vertices.Length - 13, cable, new Vector3(1f, 3f, 0f));

            cable.includeEndCaps = true;
            cable.RecreateMesh();
            int body = TubeMath.getVertexCount(4, 12, 12, false);
            // Cap vertices come after the body's vertices. The first cap vertex's normal equals
            // the last body vertex's tangent (the cast drops w), and not the first vertex's
            // tangent, so the cap at index body follows the far end's direction.
            Assert.Equal((Vector3)cable.tubeMesh.tangents[body - 1], cable.tubeMesh.normals[body]);
            Assert.NotEqual((Vector3)cable.tubeMesh.tangents[0], cable.tubeMesh.normals[body]);
        }

        [Fact]
        public void LoopBuildsACoilOfLoopsTimesPointsPerLoopPlusOnePoints()
        {
            var cableObject = new GameObject("Coil");
            CableMesh cable = cableObject.AddComponent<CableMesh>();
            cable.loops = 2;
            cable.pointsperloop = 4;
            cable.loopRadius = 0.5f;

            cable.InitializeLoop();

            // 2 loops × 4 points per loop + 1 = 9 points. Every point lies 0.5 (loopRadius) from
            // the z axis. Points 4 and 8 are one loop apart and differ in z by 2.5 × radius.
            Assert.Equal(9, cable.points.Count);
            Assert.Equal(9, cable.controlPoints.Count);
            Assert.All(cable.points, p => Assert.Equal(0.5f, (float)Math.Sqrt(p.x * p.x + p.y * p.y), 4));
            Assert.Equal(2.5f * cable.radius, cable.points[8].z - cable.points[4].z, 4);
            Assert.Equal(TubeMath.getVertexCount(9, 12, 12, false), cableObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        }
    }
}
