// Stand-in for UnityEngine.Mesh and BoneWeight: vertex data and sub-mesh indices kept as Unity keeps them (getters hand out
// copies), with a real RecalculateBounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    [Serializable]
    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public sealed class Mesh : Object
    {
        // Arrays are replaced, never written in place, so a shallow Instantiate copy can share them.
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        int[][] m_SubMeshes = { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }
        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set
            {
                var s = new int[Math.Max(0, value)][];
                for (int i = 0; i < s.Length; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
                m_SubMeshes = s;
            }
        }
        /// All sub-meshes' triangles; setting makes one sub-mesh and recalculates the bounds, as Unity does.
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in m_SubMeshes) all.AddRange(s); return all.ToArray(); }
            // No checks are made here, whereas Unity rejects a triangle list whose length is not a
            // multiple of three or whose indices reach past the vertex count.
            set { m_SubMeshes = new[] { Copy(value) }; RecalculateBounds(); }
        }
        public int[] GetTriangles(int submesh) { return Copy(Sub(submesh)); }
        public int[] GetIndices(int submesh) { return Copy(Sub(submesh)); }
        public void SetTriangles(int[] triangles, int submesh) { SetTriangles(triangles, submesh, true); }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            Sub(submesh);
            // The indices are stored as given, with no range check against the vertices, where
            // Unity reports an error for out-of-range indices.
            var s = (int[][])m_SubMeshes.Clone(); s[submesh] = Copy(triangles); m_SubMeshes = s;
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
        int[] Sub(int i)
        {
            if (i < 0 || i >= m_SubMeshes.Length) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return m_SubMeshes[i];
        }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0];
            m_Colors = new Color[0]; m_BoneWeights = new BoneWeight[0]; m_SubMeshes = new[] { new int[0] }; m_Bounds = new Bounds();
        }
        public void MarkDynamic() { }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        /// A full copy (what Instantiate makes of a mesh asset).
        internal Mesh Duplicate(string newName)
        {
            var m = new Mesh
            {
                m_Vertices = m_Vertices, m_Normals = m_Normals, m_Tangents = m_Tangents, m_UV = m_UV, m_UV2 = m_UV2, m_Colors = m_Colors,
                m_BoneWeights = m_BoneWeights, m_Bindposes = m_Bindposes, m_SubMeshes = m_SubMeshes, m_Bounds = m_Bounds
            };
            m.name = newName;
            return m;
        }
    }
}
