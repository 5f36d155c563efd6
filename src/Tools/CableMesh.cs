using System.Collections.Generic;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class CableMesh : MonoBehaviour
    {
        [Tooltip("Chooses whether the mesh includes caps at the end of the tube. Without caps the mesh is left open.")]
        public bool includeEndCaps;

        [Tooltip("UV coordinates are over the entire tube. The X scale is along the length of the tube and the Y scale is around its radius. If you want the texture to repeat each stack, set the X scale to the number of stacks.")]
        public Vector2 uvScale = new Vector2(1.0f, 1.0f);
        [Tooltip("Used to offset texture coordinates.")]
        public Vector2 uvOffset = new Vector2(0.0f, 0.0f);

        public Vector3[] cp;
        public Vector3[] ep;
        public Vector3[] upVectors;

        public Mesh tubeMesh;

        public Vector3[] curveOrigins;
        public Vector3[] curveTangents;

        public List<Vector3> points = new List<Vector3>();
        public List<Vector3> controlPoints = new List<Vector3>();


        public int stacks = 12;
        public int slices = 12;

        public float loopRadius = 1f;
        public int loops = 1;
        public int pointsperloop = 3;

        public float radius = 0.1f;

        public void InitializeCable()
        {
            

            MeshFilter meshFilter = GetComponent<MeshFilter>();

            // An existing shared mesh means the cable was already set up, so nothing is rebuilt
            // and no points are added twice.
            if (meshFilter.sharedMesh != null)
            {

                return;
            }

            
            // Add the first three points near the object's transform.
            AddPoint(transform.position - transform.right);
            AddPoint(transform.position);
            AddPoint(transform.position + transform.right);


            // Update cp and ep from points, rotating the end points to be
            // local to the object.
            UpdateEndPoints();

            // Here curveOrigins and curveTangents are irrelevant.
            curveOrigins = null;
            curveTangents = null;

            meshFilter.sharedMesh = GenerateMesh(out curveOrigins, out curveTangents);
            GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));

        }
        public void InitializeLoop()
        {
            
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            meshFilter.sharedMesh = null;

            curveOrigins = null;
            curveTangents = null;
            points = new List<Vector3>();
            controlPoints = new List<Vector3>();
            tubeMesh = null;


            float step = 0;
            var firstpoint = transform.TransformPoint(new Vector3(loopRadius, 0, 0));
            points.Add(firstpoint);
            // The first control point is pushed sideways along the loop tangent so the tube leaves
            // the first point in the direction of the coil.
            controlPoints.Add(firstpoint + new Vector3(radius*0.1f,0,0) + Vector3.Cross(transform.forward, firstpoint -  transform.position) * 2 / pointsperloop);
            for (int l = 0; l < loops; l++)
            {

                for (int p = 1; p <= pointsperloop; p++)
                {
                    // Point p lies at angle 2πp/pointsperloop around the local Z axis; p runs from
                    // 1, so the last point of each loop comes back to angle 0.
                    float nx = loopRadius * Mathf.Cos(2*Mathf.PI * p / pointsperloop);
                    float ny = loopRadius * Mathf.Sin(2*Mathf.PI * p / pointsperloop);
                    Vector3 newpoint = transform.TransformPoint(new Vector3(nx, ny, step));

                    Vector3 rel = Vector3.Cross(transform.forward, newpoint - transform.position);

                    //the control point is offset to get the correct orientation for a cable. This is rotation about the main axis on which the loops lie.
                    points.Add(newpoint);
                    // The control point is offset against the tangent, scaled by 2/pointsperloop,
                    // so fewer points per loop give longer handles.
                    controlPoints.Add(newpoint - rel * 2 / pointsperloop);
                    // Each point moves forward along local Z by 2.5·radius/pointsperloop, so every
                    // full loop advances 2.5 radii and neighbouring turns of the tube do not
                    // overlap.
                    step += 2.5f * radius / pointsperloop;


                    
                }
            }



            // Update cp and ep from points, rotating the end points to be
            // local to the object.
            UpdateEndPoints();

            // Here curveOrigins and curveTangents are irrelevant.
            curveOrigins = null;
            curveTangents = null;

            meshFilter.sharedMesh = GenerateMesh(out curveOrigins, out curveTangents);
            GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));

        }


        public void CreateMesh()
        {
            // Update cp and ep from points, rotating the end points to be local
            // to this object.
            UpdateEndPoints();

            MeshFilter meshFilter = GetComponent<MeshFilter>();

            tubeMesh = GenerateMesh(out curveOrigins, out curveTangents);

            meshFilter.mesh = tubeMesh;
        }

        public void TransformVertices()
        {
            // With no mesh or no points there are no vertex arrays to update; CreateMesh or
            // RecreateMesh has to run first.
            if (points.Count < 1 || tubeMesh == null)
            {
                return;
            }

            // Update control points.
            TubeMath.buildCurve(ep, cp, points.Count, stacks, curveOrigins, curveTangents);

            // Update mesh vertices, normals, tangents, and uvs.
            Vector3[] vertices = tubeMesh.vertices;
            Vector3[] normals = tubeMesh.normals;
            Vector4[] tangents = tubeMesh.tangents;
            Vector2[] uvs = tubeMesh.uv;

            TubeMath.buildTubeVertices(points.Count, stacks, slices, radius,
                                       uvScale, uvOffset, includeEndCaps,
                                       vertices, normals, tangents, uvs,
                                       curveOrigins, curveTangents,
                                       upVectors, transform.up);

            // Update the mesh.
            tubeMesh.vertices = vertices;
            tubeMesh.tangents = tangents;
            tubeMesh.normals = normals;
            tubeMesh.uv = uvs;

        }

        public Mesh GenerateMesh(out Vector3[] curveOrigins,
                                 out Vector3[] curveTangents)
        {
            curveOrigins = null;
            curveTangents = null;

            // If there are no points do not generate a mesh.
            if (points.Count < 1)
            {
                return null;
            }

            // Ensure that there aren't large numbers of stacks or slices that
            // would lead to exceptionally large arrays being built. Max is
            // arbitrary, but no one would likely need more.
            if (stacks > 10000)
            {
                Debug.LogErrorFormat("Stacks or slices is too large, max: {0}",
                                     10000);
                return null;
            }
            if (slices > 10000)
            {
                Debug.LogErrorFormat("Slices is too large, max: {0}",
                                     10000);
                return null;
            }
            // At least two stacks and two slices are needed to form any triangles.
            if (stacks < 2 || slices < 2)
            {
                return null;
            }

            // Build curve origins and tangents.
            // Each array should be numPoints * stacks in length.
            curveOrigins = new Vector3[points.Count * stacks];
            curveTangents = new Vector3[points.Count * stacks];
            TubeMath.buildCurve(ep, cp, points.Count, stacks, curveOrigins, curveTangents);

            // Determine how large the arrays holding mesh data need to be.
            int numVertices = TubeMath.getVertexCount(points.Count, stacks, slices, includeEndCaps);
            Vector3[] vertices = new Vector3[numVertices];
            Vector3[] normals = new Vector3[numVertices];
            Vector4[] tangents = new Vector4[numVertices];
            Vector2[] uvs = new Vector2[numVertices];

            // Build mesh vertices, tangents, normals, and uvs.
            TubeMath.buildTubeVertices(points.Count, stacks, slices, radius,
                                       uvScale, uvOffset, includeEndCaps,
                                       vertices, normals, tangents, uvs,
                                       curveOrigins, curveTangents,
                                       upVectors, transform.up);

            // Build triangles.
            int numTriangle = TubeMath.getTriangleIndexCount(points.Count, stacks, slices, includeEndCaps);
            int[] triangles = new int[numTriangle];
            TubeMath.buildTubeTriangles(points.Count, stacks, slices,
                                        includeEndCaps, triangles);

            // Create and assign the mesh.
            return new Mesh()
            {
                vertices = vertices,
                normals = normals,
                tangents = tangents,
                uv = uvs,
                triangles = triangles
            };
        }


        public void UpdateEndPoints()
        {
            // If cp and ep aren't proper yet, initializes them.
            if (ep == null || cp == null || ep.Length != points.Count ||
                        cp.Length != points.Count || upVectors == null ||
                        upVectors.Length != points.Count)
            {
                ep = new Vector3[points.Count];
                cp = new Vector3[points.Count];
                upVectors = new Vector3[points.Count];
            }

            // Rotate the end points to be local to this object.
            for (int i = 0; i < points.Count; i++)
            {
                ep[i] = this.transform.InverseTransformPoint(points[i]);
                // Assumes controlPoints has at least as many entries as points; AddPoint and
                // InitializeLoop keep the two lists the same length.
                cp[i] = this.transform.InverseTransformPoint(controlPoints[i]);
            }
        }
        public void AddPoint(Vector3 position)
        {
            points.Add(position);
            // The default control point sits half a unit along the object's forward axis from its
            // point.
            controlPoints.Add(position + transform.forward * 0.5f);
        }

        public void UpdateMesh()
        {
            // Update cp and ep then update the mesh.
            UpdateEndPoints();

            // Skip generating the entire mesh if the mesh already exists.
            // Updating the vertices avoids unneeded memory (re)allocations.
            TransformVertices();
        }

        public void RecreateMesh()
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            // Need to unassign the mesh to ensure the old mesh is destroyed.
            meshFilter.sharedMesh = null;

            UpdateEndPoints();

            tubeMesh = GenerateMesh(out curveOrigins, out curveTangents);
            meshFilter.mesh = tubeMesh;
            // Assigning sharedMesh again after mesh makes the filter hold the generated mesh
            // itself rather than a copy.
            meshFilter.sharedMesh = tubeMesh;
        }
    }
}
