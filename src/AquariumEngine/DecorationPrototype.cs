/*
 * Describes a placeable decoration: its footprint as circles in the horizontal plane, the points
 * it rests on, its collider data and an optional dynamic component. placementRadiusMyLake and
 * GetPlacementRect turn the circles into a bounding radius and a bounding rectangle for a given
 * turn angle. GetUIModel clones the whole object and cuts it down to a static model with no
 * physics for preview display. The two gizmo methods draw the same circles and points in the
 * editor.
 */
using System;
using System.Collections.Generic;
using CalbeVio;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AquariumEngine
{
    public class DecorationPrototype : Prototype
    {
        /// <summary>
        /// Footprint circles; each position is a 2D offset whose y is drawn as the world z.
        /// </summary>
        public Circle2[] placeCircles;
        public Vector3[] bottomPoints;
        /// <summary>
        /// Cache for placementRadiusMyLake; any negative value means it has not been computed yet.
        /// </summary>
        private float _placementRadiusMyLake = -1f;

        /// <summary>
        /// Radius of the smallest origin-centred circle holding every footprint circle, found as
        /// the largest centre distance plus radius; e.g. a circle at (3,4) with radius 1 gives 6.
        /// The value is cached on first read, so later edits to placeCircles are not picked up;
        /// with no circles it stays -1 and is recomputed on each read.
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
                        _placementRadiusMyLake = Mathf.Max(_placementRadiusMyLake,
                            placeCircles[i].radius + placeCircles[i].position.magnitude);
                    }
                }
                return _placementRadiusMyLake;
            }
        }

        /// <summary>
        /// Axis-aligned rectangle around the footprint circles after their centres are passed
        /// through BBHelper.RotateAroundY with yAngle; the radii are used unchanged.
        /// </summary>
        public Rect GetPlacementRect(float yAngle)
        {
            if (placeCircles.Length > 1)
            {
                // The bounds start inverted so the first circle sets them; float.MinValue is the
                // most negative float, not the smallest positive one.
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
                // E.g. circles at (0,0) and (3,0), both of radius 1, give min (-1,-1) and max
                // (4,1), so a 5 by 2 rect.
                return new Rect(min, max - min);
            }
            // A single circle gives a square of side 2r around its turned centre; e.g. centre
            // (1,2) with radius 0.5 gives corner (0.5,1.5) and size 1.
            if (placeCircles.Length > 0)
            {
                Vector2 pos2 = BBHelper.RotateAroundY(placeCircles[0].position, yAngle);
                return new Rect(new Vector2(pos2.x - placeCircles[0].radius, pos2.y - placeCircles[0].radius), Vector2.one * placeCircles[0].radius * 2f);
            }
            // With no circles, a unit square centred on the origin is returned.
            Debug.LogWarning("Deco Prot without place circles");
            return new Rect(new Vector2(-0.5f, -0.5f), Vector2.one);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            foreach (Vector3 point in bottomPoints)
            {
                // Bottom points are local offsets, so the spheres follow the object's position,
                // rotation and scale.
                Gizmos.DrawSphere(transform.TransformPoint(point), 0.2f);
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
            for (int i = 0; i < placeCircles.Length; i++)
            {
                // Circle centres are moved into the object's space, but the radius is drawn in
                // world units without scaling.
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
        /// Builds a preview copy of the whole decoration. Skinned meshes become static meshes;
        /// particles, movers, joints, rigidbodies, colliders and the prototype component are
        /// removed; and a DecorationPreview is attached. All changes are made on the copy.
        /// </summary>
        public override GameObject GetUIModel()
        {
            GameObject gameObject = Object.Instantiate<GameObject>(base.gameObject);
            SkinnedMeshRenderer[] skinnedRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            // This loop and the removal loops below walk their arrays from the end.
            for (int i = skinnedRenderers.Length - 1; i >= 0; i--)
            {
                MeshFilter meshFilter = skinnedRenderers[i].gameObject.AddComponent<MeshFilter>();
                // A Cloth is removed before its skinned renderer, since Unity's Cloth needs a
                // SkinnedMeshRenderer. Such a renderer keeps its unposed shared mesh, while the
                // others have their current pose baked into a new Mesh.
                Cloth component = skinnedRenderers[i].GetComponent<Cloth>();
                if (component != null)
                {
                    UnityEngine.Object.DestroyImmediate(component);
                    meshFilter.mesh = skinnedRenderers[i].sharedMesh;
                }
                else
                {
                    Mesh mesh = new Mesh();
                    skinnedRenderers[i].BakeMesh(mesh);
                    meshFilter.mesh = mesh;
                }
                Material[] sharedMaterials = skinnedRenderers[i].sharedMaterials;
                GameObject rendererObject = skinnedRenderers[i].gameObject;
                // The skinned renderer is removed only after its mesh and materials have been
                // taken, and before the new MeshRenderer is added.
                UnityEngine.Object.DestroyImmediate(skinnedRenderers[i]);
                MeshRenderer meshRenderer = rendererObject.AddComponent<MeshRenderer>();
                meshRenderer.sharedMaterials = sharedMaterials;
            }
            ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
            for (int j = particleSystems.Length - 1; j >= 0; j--)
            {
                UnityEngine.Object.DestroyImmediate(particleSystems[j]);
            }
            ParticleSystemRenderer[] particleRenderers = gameObject.GetComponentsInChildren<ParticleSystemRenderer>();
            for (int k = particleRenderers.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(particleRenderers[k]);
            }
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer childRenderer in renderers)
            {
                // Layer 5 is Unity's built-in UI layer.
                childRenderer.gameObject.layer = 5;
            }
            DecorationPreview decorationPreview = gameObject.AddComponent<DecorationPreview>();
            decorationPreview.renderers = renderers;
            // With no renderers left there is nothing to show, so a bubble icon is parented in and
            // rotation is turned off. The icon's renderers are not in the array given to the
            // preview and are not moved to layer 5 here.
            if (renderers.Length == 0)
            {
                GameObject bubbleIcon = Object.Instantiate<GameObject>(GameManager.Instance.BubbleIconPrefab);
                bubbleIcon.transform.SetParent(gameObject.transform, false);
                decorationPreview.doRotate = false;
            }
            float minY = float.MaxValue;
            foreach (Vector3 vector in bottomPoints)
            {
                minY = Mathf.Min(minY, vector.y);
            }
            // Lowest bottom point, never above 0; with no bottom points minY stays float.MaxValue
            // and the result is 0.
            decorationPreview.minYPoint = Mathf.Min(0f, minY);
            DecorationPrototype prototype = gameObject.GetComponent<DecorationPrototype>();
            Object.DestroyImmediate(prototype);
            DecoMover[] movers = gameObject.GetComponentsInChildren<DecoMover>();
            for (int k = movers.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(movers[k]);
            }
            // Joints go before rigidbodies because a Joint requires a Rigidbody, and Unity will
            // not destroy a Rigidbody that a joint still depends on.
            Joint[] joints = gameObject.GetComponentsInChildren<Joint>();
            for (int k = joints.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(joints[k]);
            }
            Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
            for (int k = rigidbodies.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(rigidbodies[k]);
            }
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
            for (int k = colliders.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(colliders[k]);
            }
            return gameObject;
        }
    }
}
