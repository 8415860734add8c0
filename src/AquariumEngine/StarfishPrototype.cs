/*
 * Builds a display copy of a starfish prototype for the UI. The clone is put on the UI layer and
 * given a StarfishPreview for its spin and a fresh preview material that keeps the original
 * texture. It then loses its bone scripts, uprighters, joints, rigidbodies, colliders and
 * prototype component.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class StarfishPrototype : CreaturePrototype
    {
        public Projector shadowProjector;
        public float speedMult = 1f;
        public float radius = 1f;

        public override GameObject GetUIModel()
        {
            GameObject model = Object.Instantiate<GameObject>(gameObject);
            Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
            foreach (Renderer childRenderer in renderers)
            {
                childRenderer.gameObject.layer = 5;
            }
            StarfishPreview starfishPreview = model.AddComponent<StarfishPreview>();
            // A new material is made on each call, and only its main texture comes from the
            // renderer's first shared material; the ambient is a flat 0.66 grey.
            Material previewMaterial = new Material(GameManager.Instance.PreviewStarfishMaterial);
            previewMaterial.mainTexture = starfishPreview.myRenderer.sharedMaterial.mainTexture;
            Color value = new Color(0.66f, 0.66f, 0.66f, 0.66f);
            previewMaterial.SetColor("_Ambient", value);
            starfishPreview.myRenderer.material = previewMaterial;
            StarfishPrototype prototype = model.GetComponent<StarfishPrototype>();
            Object.DestroyImmediate(prototype);
            StarfishBone[] bones = model.GetComponentsInChildren<StarfishBone>();
            for (int k = bones.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(bones[k]);
            }
            // The same StarfishBone array variable holds the root and apex components, which
            // compiles only because those types derive from StarfishBone.
            bones = model.GetComponentsInChildren<StarfishBoneRoot>();
            for (int k = bones.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(bones[k]);
            }
            bones = model.GetComponentsInChildren<StarfishBoneApex>();
            for (int k = bones.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(bones[k]);
            }
            StarfishBoneUprighter[] uprighters = model.GetComponentsInChildren<StarfishBoneUprighter>();
            for (int k = uprighters.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(uprighters[k]);
            }
            // Hinge and fixed joints are removed before the rigidbodies because a Joint requires a
            // Rigidbody, and Unity will not destroy a Rigidbody that a joint still needs.
            Joint[] joints = model.GetComponentsInChildren<HingeJoint>();
            for (int k = joints.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(joints[k]);
            }
            joints = model.GetComponentsInChildren<FixedJoint>();
            for (int k = joints.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(joints[k]);
            }
            Rigidbody[] rigidbodies = model.GetComponentsInChildren<Rigidbody>();
            for (int k = rigidbodies.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(rigidbodies[k]);
            }
            Collider[] colliders = model.GetComponentsInChildren<Collider>();
            for (int k = colliders.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(colliders[k]);
            }
            return model;
        }
    }
}
