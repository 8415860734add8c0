using UnityEngine;

namespace AquariumEngine
{
    public class StarfishPrototype : CreaturePrototype
    {
        public Projector shadowProjector;
        public float speedMult = 1f;
        public float radius = 1f;

        /// <summary>
        /// Builds a static UI starfish with a preview material, stripping bones, joints and
        /// physics.
        /// </summary>
        public override GameObject GetUIModel()
        {
            GameObject model = Object.Instantiate<GameObject>(gameObject);
            Renderer[] componentsInChildren = model.GetComponentsInChildren<Renderer>();
            foreach (Renderer childRenderer in componentsInChildren)
            {
                childRenderer.gameObject.layer = 5;
            }
            StarfishPreview starfishPreview = model.AddComponent<StarfishPreview>();
            Material previewMaterial = new Material(GameManager.Instance.PreviewStarfishMaterial);
            // Keeps the original texture on the preview shader.
            previewMaterial.mainTexture = starfishPreview.myRenderer.sharedMaterial.mainTexture;
            Color value = new Color(0.66f, 0.66f, 0.66f, 0.66f);
            previewMaterial.SetColor("_Ambient", value);
            // Assigning .material gives this renderer its own instance.
            starfishPreview.myRenderer.material = previewMaterial;
            StarfishPrototype prototype = model.GetComponent<StarfishPrototype>();
            Object.DestroyImmediate(prototype);
            // The bone components are destroyed before the joints and rigidbodies, keeping the
            // order used in the deco preview.
            StarfishBone[] componentsInChildren2 = model.GetComponentsInChildren<StarfishBone>();
            for (int k = componentsInChildren2.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren2[k]);
            }
            // Reusing the StarfishBone[] array for the root and apex types relies on those types
            // deriving from StarfishBone.
            componentsInChildren2 = model.GetComponentsInChildren<StarfishBoneRoot>();
            for (int k = componentsInChildren2.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren2[k]);
            }
            componentsInChildren2 = model.GetComponentsInChildren<StarfishBoneApex>();
            for (int k = componentsInChildren2.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren2[k]);
            }
            StarfishBoneUprighter[] componentsInChildren3 = model.GetComponentsInChildren<StarfishBoneUprighter>();
            for (int k = componentsInChildren3.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren3[k]);
            }
            // Only hinge and fixed joints are removed here; other joint types remain.
            Joint[] componentsInChildren4 = model.GetComponentsInChildren<HingeJoint>();
            for (int k = componentsInChildren4.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren4[k]);
            }
            componentsInChildren4 = model.GetComponentsInChildren<FixedJoint>();
            for (int k = componentsInChildren4.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren4[k]);
            }
            Rigidbody[] componentsInChildren5 = model.GetComponentsInChildren<Rigidbody>();
            for (int k = componentsInChildren5.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren5[k]);
            }
            Collider[] componentsInChildren6 = model.GetComponentsInChildren<Collider>();
            for (int k = componentsInChildren6.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(componentsInChildren6[k]);
            }
            return model;
        }
    }
}
