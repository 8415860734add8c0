using System;
using System.Collections.Generic;
using CalbeVio;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AquariumEngine
{
    /// <summary>
    /// Placeable decoration: placement footprint as circles on the ground plane, bottom contact
    /// points, and collider data, plus a static preview builder.
    /// </summary>
    public class DecorationPrototype : Prototype
    {
        public Circle2[] placeCircles;
        public Vector3[] bottomPoints;
        private float _placementRadiusMyLake = -1f;

        /// <summary>
        /// Lazily computed radius that encloses every place circle around the origin. The -1
        /// sentinel marks "not yet computed"; with no circles it stays -1 and is recomputed on each
        /// read.
        /// </summary>
        public float placementRadiusMyLake
        {
            get
            {
                if (_placementRadiusMyLake < 0f)
                {
                    int i;
                    for (i = 0; i < placeCircles.Length; i++)
                    {
                        // Farthest reach of a circle is its centre distance plus its radius, e.g.
                        // centre (3,4) with radius 1 gives 6.
                        _placementRadiusMyLake = Mathf.Max(_placementRadiusMyLake,
                            placeCircles[i].radius + placeCircles[i].position.magnitude);
                    }
                }
                return _placementRadiusMyLake;
            }
        }

        /// <summary>
        /// Axis-aligned bounds of the place circles after turning them by yAngle around Y. With no
        /// circles it logs a warning and falls back to a 1x1 rect centred on the origin.
        /// </summary>
        public Rect GetPlacementRect(float yAngle)
        {
            if (placeCircles.Length > 1)
            {
                // Start inverted so the first circle always sets both bounds.
                Vector2 min = Vector2.one * float.MaxValue;
                Vector2 max = Vector2.one * float.MinValue;
                for (int i = 0; i < placeCircles.Length; ++i)
                {
                    Vector2 pos = BBHelper.RotateAroundY(placeCircles[i].position, yAngle);
                    float radius = placeCircles[i].radius;
                    if (pos.x - radius < min.x)
                    {
                        min.x = pos.x - radius;
                    }
                    if (pos.x + radius > max.x)
                    {
                        max.x = pos.x + radius;
                    }
                    if (pos.y - radius < min.y)
                    {
                        min.y = pos.y - radius;
                    }
                    if (pos.y + radius > max.y)
                    {
                        max.y = pos.y + radius;
                    }
                }
                // Rect takes position and size, so size is max minus min.
                return new Rect(min, max - min);
            }
            if (placeCircles.Length > 0)
            {
                Vector2 pos2 = BBHelper.RotateAroundY(placeCircles[0].position, yAngle);
                return new Rect(new Vector2(pos2.x - placeCircles[0].radius, pos2.y - placeCircles[0].radius), Vector2.one * placeCircles[0].radius * 2f);
            }
            Debug.LogWarning("Deco Prot without place circles");
            return new Rect(new Vector2(-0.5f, -0.5f), Vector2.one);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            foreach (Vector3 point in bottomPoints)
            {
                Gizmos.DrawSphere(transform.TransformPoint(point), 0.2f);
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
            for (int i = 0; i < placeCircles.Length; i++)
            {
                // Circles are stored as (x, z) in a Vector2, so y becomes the world Z axis here.
                Gizmos.DrawSphere(transform.TransformPoint(new Vector3(placeCircles[i].position.x, 0f, placeCircles[i].position.y)), placeCircles[i].radius);
            }
        }

        public bool canBeStatic;
        [SerializeField]
        public List<SphereColliderInfo> sphereColliderInfos;
        [SerializeField]
        public List<CapsuleColliderInfo> capsuleColliderInfos;
        public DynamicDecoComponent dynamicComponent;

        /// <summary>
        /// Builds a non-interactive copy for the UI: skinned meshes become static meshes, and
        /// effects, physics, movers and the prototype itself are removed.
        /// </summary>
        public override GameObject GetUIModel()
        {
            GameObject gameObject = Object.Instantiate<GameObject>(base.gameObject);
            SkinnedMeshRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            // Iterates backwards because components are destroyed inside the loop.
            for (int i = componentsInChildren.Length - 1; i >= 0; i--)
            {
                MeshFilter meshFilter = componentsInChildren[i].gameObject.AddComponent<MeshFilter>();
                Cloth component = componentsInChildren[i].GetComponent<Cloth>();
                // Cloth meshes use the shared mesh directly; other skinned meshes are baked in
                // their current pose into a fresh mesh.
                if (component != null)
                {
                    UnityEngine.Object.DestroyImmediate(component);
                    meshFilter.mesh = componentsInChildren[i].sharedMesh;
                }
                else
                {
                    Mesh mesh = new Mesh();
                    componentsInChildren[i].BakeMesh(mesh);
                    meshFilter.mesh = mesh;
                }
                Material[] sharedMaterials = componentsInChildren[i].sharedMaterials;
                GameObject rendererObject = componentsInChildren[i].gameObject;
                // The skinned renderer is removed only after its mesh and materials have been
                // taken, and before the new MeshRenderer is added.
                UnityEngine.Object.DestroyImmediate(componentsInChildren[i]);
                MeshRenderer meshRenderer = rendererObject.AddComponent<MeshRenderer>();
                meshRenderer.sharedMaterials = sharedMaterials;
            }
            ParticleSystem[] componentsInChildren2 = gameObject.GetComponentsInChildren<ParticleSystem>();
            for (int j = componentsInChildren2.Length - 1; j >= 0; j--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren2[j]);
            }
            ParticleSystemRenderer[] componentsInChildren22 = gameObject.GetComponentsInChildren<ParticleSystemRenderer>();
            for (int k = componentsInChildren22.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren22[k]);
            }
            Renderer[] componentsInChildren3 = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer childRenderer in componentsInChildren3)
            {
                // Layer 5 is Unity's built-in UI layer, so only UI cameras render the preview.
                childRenderer.gameObject.layer = 5;
            }
            DecorationPreview decorationPreview = gameObject.AddComponent<DecorationPreview>();
            decorationPreview.renderers = componentsInChildren3;
            // A deco with nothing visible gets a bubble icon instead, and the icon is not rotated.
            if (componentsInChildren3.Length == 0)
            {
                GameObject bubbleIcon = Object.Instantiate<GameObject>(GameManager.Instance.BubbleIconPrefab);
                bubbleIcon.transform.SetParent(gameObject.transform, false);
                decorationPreview.doRotate = false;
            }
            float num = float.MaxValue;
            foreach (Vector3 vector in bottomPoints)
            {
                num = Mathf.Min(num, vector.y);
            }
            // Clamped to 0 so the preview is never raised when all bottom points lie above the
            // pivot; with no bottom points this stays 0.
            decorationPreview.minYPoint = Mathf.Min(0f, num);
            DecorationPrototype prototype = gameObject.GetComponent<DecorationPrototype>();
            // Removing the prototype keeps the clone from acting as a live library entry.
            Object.DestroyImmediate(prototype);
            DecoMover[] componentsInChildren5 = gameObject.GetComponentsInChildren<DecoMover>();
            for (int k = componentsInChildren5.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren5[k]);
            }
            Joint[] componentsInChildren6 = gameObject.GetComponentsInChildren<Joint>();
            for (int k = componentsInChildren6.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren6[k]);
            }
            Rigidbody[] componentsInChildren7 = gameObject.GetComponentsInChildren<Rigidbody>();
            for (int k = componentsInChildren7.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren7[k]);
            }
            Collider[] componentsInChildren4 = gameObject.GetComponentsInChildren<Collider>();
            for (int k = componentsInChildren4.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren4[k]);
            }
            return gameObject;
        }
    }
}
