// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, ParticleSystem(+Renderer), Projector,
// SkinQuality and Rendering.ShadowCastingMode: nothing is drawn; every renderer counts as visible; materials follow Unity's
// instancing rule (the first .material read gives the renderer its own copy).
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool[] m_Instanced = new bool[0];
        public bool isVisible { get { return true; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) sharedMaterials = new[] { value }; else { m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; Flags()[0] = false; } }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = new bool[m_Materials.Length]; }
        }
        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; if (m_Materials.Length > 0) Flags()[0] = true; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true; }
        }
        bool[] Flags() { if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) m_Instanced = new bool[m_Materials.Length]; return m_Instanced; }
        Material Instance(int i)
        {
            var f = Flags();
            if (!f[i] && m_Materials[i] != null)
            {
                var copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials = (Material[])m_Materials.Clone();
                m_Materials[i] = copy;
            }
            f[i] = true;
            return m_Materials[i];
        }

        /// World-space box around the mesh.
        public Bounds bounds
        {
            get
            {
                Mesh mesh; Transform t; LocalMesh(out mesh, out t);
                if (mesh == null || t == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = mesh.bounds; Matrix4x4 m = t.localToWorldMatrix;
                var wb = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = lb.extents;
                    wb.Encapsulate(m.MultiplyPoint3x4(lb.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                }
                return wb;
            }
        }
        internal virtual void LocalMesh(out Mesh mesh, out Transform space)
        {
            var f = GetComponent<MeshFilter>();
            mesh = f != null ? f.sharedMesh : null; space = transform;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; }
        internal override void LocalMesh(out Mesh mesh, out Transform space) { mesh = sharedMesh; space = rootBone != null ? rootBone : transform; }

        /// Poses the mesh with the current bone transforms into the renderer's local space.
        public void BakeMesh(Mesh mesh)
        {
            Mesh src = sharedMesh;
            mesh.Clear();
            if (src == null) return;
            Vector3[] v = src.vertices, n = src.normals;
            BoneWeight[] w = src.boneWeights; Matrix4x4[] bind = src.bindposes;
            Transform[] b = bones ?? new Transform[0];
            if (w.Length == v.Length && bind.Length > 0 && b.Length > 0)
            {
                Matrix4x4 toLocal = transform.worldToLocalMatrix;
                var skin = new Matrix4x4[b.Length];
                for (int i = 0; i < b.Length; i++) skin[i] = b[i] != null && i < bind.Length ? toLocal * b[i].localToWorldMatrix * bind[i] : Matrix4x4.identity;
                for (int i = 0; i < v.Length; i++)
                {
                    BoneWeight bw = w[i]; Vector3 p = Vector3.zero, q = Vector3.zero; Vector3 vi = v[i], ni = i < n.Length ? n[i] : Vector3.zero;
                    int[] bi = { bw.boneIndex0, bw.boneIndex1, bw.boneIndex2, bw.boneIndex3 };
                    float[] wi = { bw.weight0, bw.weight1, bw.weight2, bw.weight3 };
                    for (int k = 0; k < 4; k++)
                    {
                        if (wi[k] == 0f || bi[k] < 0 || bi[k] >= skin.Length) continue;
                        p += skin[bi[k]].MultiplyPoint3x4(vi) * wi[k];
                        q += skin[bi[k]].MultiplyVector(ni) * wi[k];
                    }
                    v[i] = p;
                    if (i < n.Length) n[i] = q.normalized;
                }
            }
            mesh.vertices = v; mesh.normals = n; mesh.uv = src.uv; mesh.uv2 = src.uv2; mesh.colors = src.colors; mesh.tangents = src.tangents;
            mesh.subMeshCount = src.subMeshCount;
            for (int i = 0; i < src.subMeshCount; i++) mesh.SetTriangles(src.GetTriangles(i), i);
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_Owned;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }
        /// The first read gives this filter its own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = true; }
                else if (!m_Owned) { m_Mesh = m_Mesh.Duplicate(m_Mesh.name + " Instance"); m_Owned = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// isPlaying is true from creation, whereas in Unity it depends on the system having been
        /// played, for example by Play On Awake.
        /// </summary>
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }
        public int particleCount { get; private set; }
        public float time { get; set; }
        /// <summary>
        /// Emit only raises the count: particles never age or die, so particleCount falls only on
        /// Clear, while in Unity emitted particles expire at the end of their lifetime.
        /// </summary>
        public void Emit(int count) { particleCount += Math.Max(0, count); }
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored by Play, Stop, Pause and Clear, while in Unity it also drives
        /// child particle systems.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() { Stop(true); }
        /// <summary>
        /// Stop only clears isPlaying and leaves particleCount as it is, whereas in Unity existing
        /// particles then live out their lifetime and disappear.
        /// </summary>
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPaused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { particleCount = 0; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Projector : Behaviour
    {
    }
}
