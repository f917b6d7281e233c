/*
 * MapUVWithAngle unwelds the mesh so that each index entry becomes its own vertex. It projects
 * those vertices onto a 2D axis pair per submesh and normalises the result to 0 to 1 over that
 * submesh's bounds. Vertex5D.AddDataToMesh then rebuilds the vertices, UVs and triangle indices.
 * Start applies this to the assigned mesh with the right direction for two submeshes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Replaces the mesh UVs with a planar projection per submesh, keeping the old UVs in uv2.
/// </summary>
public class MapUV : MonoBehaviour
{
    public MeshFilter meshFilter;

    private void Start()
    {
        // One direction is needed per submesh, so a mesh with more than two submeshes would throw
        // at directions[i].
        List<Vector2> directions = new List<Vector2>();
        directions.Add(Vector2.right);
        directions.Add(Vector2.right);
        MapUVWithAngle(meshFilter.mesh, directions);
    }

    public static void MapUVWithAngle(Mesh mesh, List<Vector2> directions)
    {
        Vector2[] meshUVs = mesh.uv;
        // Each index entry becomes a vertex below, so the old UVs are kept in that order too.
        var oldUVs = new List<Vector2>();

        var submeshes = new List<List<Vertex5D>>();

        for (var i = 0; i < mesh.subMeshCount; i++)
        {
            var indeices = mesh.GetIndices(i);
            var submeshData = new List<Vertex5D>();

            Vector2 currentTargetDirecion = directions[i];

            // For direction (1, 0), Cross(forward, right) gives (0, 1, 0), so the projection is
            // onto the XY plane and Z is dropped.
            var yAxis = GetYAxis(new Vector3(currentTargetDirecion.x, currentTargetDirecion.y, 0), Vector3.forward);
            var projectedVertexList = new List<Vector2>();
            for (var j = 0; j < indeices.Length; j++)
            {
                var p = mesh.vertices[indeices[j]] - Vector3.zero;
                // The Vector2 direction converts to a Vector3 with z = 0 for this dot product.
                var projectedX = Vector3.Dot(p, currentTargetDirecion);
                var projectedY = Vector3.Dot(p, yAxis);
                var projectedPosition = new Vector2(projectedX, projectedY);
                projectedVertexList.Add(new Vector2(projectedX, projectedY));
                var currentVertexData = new Vertex5D()
                {
                    vertex = mesh.vertices[indeices[j]],
                    uv = projectedPosition
                };

                submeshData.Add(currentVertexData);
                // If the mesh has no UVs, oldUVs stays empty and uv2 is set to an empty array.
                if (meshUVs.Length > 0) oldUVs.Add(meshUVs[indeices[j]]);
            }

            //normalized to 0 to 1
            var xMin = float.MaxValue;
            var yMin = float.MaxValue;
            var xMax = float.MinValue;
            var yMax = float.MinValue;
            for (var j = 0; j < projectedVertexList.Count; j++)
            {
                var projectedPosition = projectedVertexList[j];
                if (projectedPosition.x <= xMin) xMin = projectedPosition.x;
                if (projectedPosition.y <= yMin) yMin = projectedPosition.y;
                if (projectedPosition.x >= xMax) xMax = projectedPosition.x;
                if (projectedPosition.y >= yMax) yMax = projectedPosition.y;
            }

            // Example: projected x values from -2 to 2 map -2 to 0, 0 to 0.5 and 2 to 1. If every
            // x value in a submesh is equal, xMax - xMin is 0 and u becomes NaN.
            for (var j = 0; j < projectedVertexList.Count; j++)
            {
                projectedVertexList[j] = projectedVertexList[j] - new Vector2(xMin, yMin);
                var u = projectedVertexList[j].x / (xMax - xMin);
                var v = projectedVertexList[j].y / (yMax - yMin);
                projectedVertexList[j] = new Vector2(u, v);
                // submeshData and projectedVertexList share the index j, so each unwelded vertex
                // gets its own normalised UV.
                submeshData[j].uv = projectedVertexList[j];
            }


            submeshes.Add(submeshData);
        }

        Vertex5D.AddDataToMesh(submeshes, mesh);
        mesh.uv2 = oldUVs.ToArray();
    }

    public static Vector3 GetYAxis(Vector3 xAxis, Vector3 zAxis)
    {
        return Vector3.Cross(zAxis, xAxis);
    }

    public class Vertex5D
    {
        public Vector3 vertex;
        public Vector2 uv;

        /// <summary>
        /// Submeshes are concatenated in order and vertex i gets index i, so each submesh's
        /// triangles form a consecutive run. For example, sizes 6 and 3 give indices 0 to 5 and 6
        /// to 8.
        /// </summary>
        public static void AddDataToMesh(List<List<Vertex5D>> submeshData, Mesh mesh)
        {
            var totalData = new List<Vertex5D>();
            foreach (var data in submeshData) totalData.AddRange(data);

            var vertices = new List<Vector3>();
            var uvs = new List<Vector2>();
            var indexes = new List<int>();

            for (var i = 0; i < totalData.Count; i++)
            {
                var data = totalData[i];
                vertices.Add(data.vertex);
                uvs.Add(data.uv);
                indexes.Add(i);
            }

            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();

            var indexTracker = 0;
            for (var k = 0; k < submeshData.Count; k++)
            {
                var submeshVertexCount = submeshData[k].Count;
                var indices = new int[submeshVertexCount];
                for (var i = 0; i < indices.Length; i++) indices[i] = indexes[indexTracker + i];

                indexTracker += indices.Length;
                // The triangle topology requires each submesh's entry count to be a multiple of
                // three.
                mesh.SetIndices(indices, MeshTopology.Triangles, k);
            }
        }
    }
}
