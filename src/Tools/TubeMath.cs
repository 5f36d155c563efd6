/*
 * Generates tube meshes along a chain of cubic Bézier links. buildCurve samples node positions and
 * unit tangents, buildTubeVertices wraps a ring of slices + 1 vertices around each node, and
 * buildTubeTriangles stitches neighbouring rings and optional caps. The count helpers size the
 * caller's arrays. The triangle builder expects the vertex order the vertex builder writes: body
 * rings, then a copy of the last ring, then a copy of the first ring.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    public static class TubeMath
    {
        /// <summary>
        /// Reserves six indices per slice for endPointCount * stacks rings, plus one triangle per
        /// slice on each of two caps; 3 end points, 4 stacks and 8 slices with caps give 576 + 48 =
        /// 624.
        /// </summary>
        public static int getTriangleIndexCount(int endPointCount, int stacks, int slices, bool includeCaps)
        {
            int count = endPointCount * stacks * slices * 2 * 3;

            if (includeCaps) { count += slices * 3 * 2; }

            return count;
        }

        public static int getVertexCount(int endPointCount, int stacks, int slices, bool includeCaps)
        {
            int count = getBodyVertexCount(endPointCount, stacks, slices);

            if (includeCaps) { count += (slices + 1) * 2; }

            return count;
        }

        /// <summary>
        /// Neighbouring links share their end ring, giving (endPointCount - 1) * (stacks - 1) + 1
        /// rings of slices + 1 vertices each, because the seam vertex repeats. With 3 end points, 4
        /// stacks and 8 slices: 7 rings × 9 = 63.
        /// </summary>
        static int getBodyVertexCount(int endPointCount, int stacks, int slices)
        {
            return ((endPointCount - 1) * (stacks - 1) + 1) * (slices + 1);
        }

        public static void buildTubeTriangles(int endPointCount, int stacks, int slices, bool includeCaps,
            int[] triangles)
        {
            int x = 0;
            int vertexOffset = 0;
            for (int link = 0; link < endPointCount - 1; link++)
            {
                for (int node = 0; node < stacks - 1; node++)
                {
                    for (int subdiv = 0; subdiv < slices; subdiv++)
                    {
                        // Each quad joins vertices subdiv and subdiv + 1 with the same pair on the
                        // next ring, which starts slices + 1 entries later. With offset 0 and 8
                        // slices, subdiv 0 gives (0, 1, 9) and (1, 10, 9).
                        triangles[x + 0] = vertexOffset + subdiv;
                        triangles[x + 2] = vertexOffset + (slices + 1) + subdiv;
                        triangles[x + 1] = vertexOffset + subdiv + 1;
                        x += 3;

                        triangles[x + 0] = vertexOffset + subdiv + 1;
                        triangles[x + 2] = vertexOffset + (slices + 1) + subdiv;
                        triangles[x + 1] = vertexOffset + (slices + 1) + subdiv + 1;
                        x += 3;
                    }

                    vertexOffset += slices + 1;
                }
            }

            // Steps past the final ring, which has no ring after it, so vertexOffset now equals
            // the body vertex count where the cap copies start.
            vertexOffset += slices + 1;

            if (includeCaps)
            {
                // Fans each cap from the first vertex of its ring. The second cap swaps the first
                // two indices, so the two caps wind in opposite directions.
                int wallStart = vertexOffset;
                for (int subdiv = 0; subdiv < slices; subdiv++)
                {
                    triangles[x + 0] = vertexOffset;
                    triangles[x + 1] = vertexOffset + 1;
                    triangles[x + 2] = wallStart;
                    x += 3;
                    vertexOffset += 1;
                }

                vertexOffset += 1;
                wallStart = vertexOffset;
                for (int subdiv = 0; subdiv < slices; subdiv++)
                {
                    triangles[x + 0] = vertexOffset + 1;
                    triangles[x + 1] = vertexOffset + 0;
                    triangles[x + 2] = wallStart;
                    x += 3;
                    vertexOffset += 1;
                }
            }
        }

        public static void buildTubeVertices(int endPointCount, int stacks, int slices, float radius, Vector2 uvScale,
            Vector2 uvOffset, bool includeCaps,
            Vector3[] vertices, Vector3[] normals, Vector4[] tangents, Vector2[] uvs,
            Vector3[] nodes, Vector3[] nodeTangents, Vector3[] upVectors, Vector3 UpGlobal)
        {
            // Up vector estimation using forward vectors
            Vector3 upGlobalTemp = UpGlobal;

            int x = 0;
            for (int link = 0; link < endPointCount - 1; link++)
            {
                // Each link writes stacks - 1 rings and the last link one more, matching
                // buildCurve, so stackNum visits every node once.
                int stacksLoop = (link == endPointCount - 2) ? stacks : stacks - 1;
                for (int node = 0; node < stacksLoop; node++)
                {
                    int stackNum = node + link * (stacks - 1);
                    // Builds a frame per node: side = up × tangent, then up = tangent × side. The
                    // next node starts from this up vector, so frames chain along the path. A
                    // tangent parallel to that vector gives a zero cross product, and normalized
                    // then returns zero, collapsing the ring.
                    Vector3 tangentZxy = Vector3.Cross(upGlobalTemp, nodeTangents[stackNum]).normalized;
                    Vector3 upVector = Vector3.Cross(nodeTangents[stackNum], tangentZxy).normalized;

                    // Columns are side, up, tangent and node position. The Vector3-to-Vector4
                    // conversion sets w to 0, which MultiplyPoint3x4 ignores, so the node still
                    // acts as the translation.
                    Matrix4x4 tToG = new Matrix4x4(tangentZxy, upVector, nodeTangents[stackNum], nodes[stackNum]);

                    // Used for path twist
                    upGlobalTemp = new Vector3(upVector.x, upVector.y * 1.1f, upVector.z);

                    int totalStack = (endPointCount - 1) * (stacks - 1) + 1;
                    // U runs from 0 to (totalStack - 1) / totalStack, e.g. 6/7 with 7 rings,
                    // before uvScale.x and uvOffset.x are applied.
                    float worldStack = (float)(node + link * (stacks - 1)) / totalStack;

                    for (int index = 0; index < slices + 1; index++)
                    {
                        // index reaches slices inclusive, so the last vertex repeats the first
                        // position with V = 1 instead of 0.
                        float nodeSlicePercent = (float)index / slices;
                        float radian = Mathf.PI * 2 * nodeSlicePercent;
                        Vector3 vert = new Vector3(Mathf.Cos(radian) * radius, Mathf.Sin(radian) * radius, 0f);

                        vertices[x] = tToG.MultiplyPoint3x4(vert);

                        // Other possible ways are multiplying tToG with
                        // Vector3(0.0f, 0.0f, 1.0f) per vertex or use upVector from global translation -
                        // But this doesn't work right for closed surfaces.
                        if (normals != null)
                        {
                            normals[x] = tToG.MultiplyVector(vert).normalized;
                        }

                        if (tangents != null)
                        {
                            Vector4 tan4 = nodeTangents[stackNum];
                            tan4.w = -1.0f;
                            tangents[x] = tan4;
                        }

                        if (uvs != null)
                        {
                            uvs[x] = new Vector2(worldStack * uvScale.x + uvOffset.x,
                                nodeSlicePercent * uvScale.y + uvOffset.y);
                        }

                        x++;
                    }

                    // upVectors needs endPointCount slots: the up vector of each link's first
                    // ring, plus the final ring's up vector at index endPointCount - 1.
                    if (node == 0)
                    {
                        upVectors[link] = upVector;
                    }

                    if (link == endPointCount - 2 && node == stacksLoop - 1)
                    {
                        upVectors[link + 1] = upVector;
                    }
                }
            }

            // With caps, normals, tangents and uvs must all be non-null, because these loops write
            // them without checks.
            if (includeCaps)
            {
                int wallStart = x - (slices + 1);
                for (int index = 0; index < (slices + 1); index++)
                {
                    vertices[x] = vertices[wallStart + index];
                    // The cap normal is taken from the tangents entry of the last ring's vertex
                    // with the same index.
                    normals[x] = tangents[wallStart + index];
                    tangents[x] = new Vector4(nodeTangents[(endPointCount - 1) * (stacks - 1)].z, 0.0f, nodeTangents[(endPointCount - 1) * (stacks - 1)].x,
                        1.0f).normalized;
                    uvs[x] = uvs[wallStart + index];
                    x++;
                }

                for (int index = 0; index < (slices + 1); index++)
                {
                    vertices[x] = vertices[index];
                    // Negating the first ring's tangents points the start cap's normals backward
                    // along the curve, while the end cap's normals point forward.
                    normals[x] = -tangents[index];
                    tangents[x] = new Vector4(nodeTangents[0].z, 0.0f, -nodeTangents[0].x, 1.0f).normalized;
                    uvs[x] = uvs[index];
                    x++;
                }
            }
        }

        /// <summary>
        /// Link k runs from points[k - 1] to points[k], using controlPoints[0] as the first
        /// outgoing handle and controlPoints[k] as the incoming handle. nodes and nodeTangents need
        /// (endPointCount - 1) * (stacks - 1) + 1 entries, and stacks must be at least 2 because t
        /// divides by stacks - 1.
        /// </summary>
        public static void buildCurve(Vector3[] points, Vector3[] controlPoints, int endPointCount, int stacks,
            Vector3[] nodes, Vector3[] nodeTangents)
        {
            Vector3 prevEnd = points[0];
            Vector3 prevControl = controlPoints[0];

            for (int link = 1; link < endPointCount; link++)
            {
                Vector3 currControl = controlPoints[link];
                Vector3 currEnd = points[link];
                int stacksLoop = (link == endPointCount - 1) ? stacks : stacks - 1;

                for (int node = 0; node < stacksLoop; node++)
                {
                    // With stacks 4, each link samples t = 0, 1/3 and 2/3, and only the last link
                    // adds t = 1, so shared end points are written once.
                    float t = (float)node / (stacks - 1);
                    int x = node + (link - 1) * (stacks - 1);

                    float w0 = (1 - t) * (1 - t) * (1 - t);
                    float w1 = 3 * t * (1 - t) * (1 - t);
                    float w2 = 3 * t * t * (1 - t);
                    float w3 = t * t * t;

                    // Position
                    nodes[x] = w0 * prevEnd + w1 * prevControl + w2 * currControl + w3 * currEnd;

                    float dw0 = -3 * (1 - t) * (1 - t);
                    float dw1 = 3 * (1 - t) * (1 - t) - 6 * t * (1 - t);
                    float dw2 = 6 * t - 9 * t * t;
                    float dw3 = 3 * t * t;

                    // Velocity/Tangent
                    nodeTangents[x] = (dw0 * prevEnd + dw1 * prevControl + dw2 * currControl + dw3 * currEnd)
                        .normalized;
                }

                prevEnd = currEnd;
                // Reflects the incoming handle through the end point to get the next outgoing
                // handle, keeping direction and speed continuous at joins; end (1,0,0) with handle
                // (0,0,0) gives (2,0,0).
                prevControl = currEnd - (currControl - currEnd);
            }
        }
    }
}
