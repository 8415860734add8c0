/*
 * Builds a display copy of a fish prototype for the UI. The clone gets a FishPreview to animate it
 * and a FishVisual that drives a fresh pair of preview materials and a copy of the mesh. The
 * rigidbody, colliders and prototype component are then removed from the copy.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FishPrototype : CreaturePrototype
    {
        public SwimType fishType;
        public SocialType socialType;
        public int schoolingId;
        public Projector shadowProjector;

        public override GameObject GetUIModel()
        {
            GameObject model = Object.Instantiate<GameObject>(gameObject);
            Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
            foreach (Renderer childRenderer in renderers)
            {
                childRenderer.gameObject.layer = 5;
            }
            FishPreview fishPreview = model.AddComponent<FishPreview>();
            FishVisual fishVisual = model.AddComponent<FishVisual>();
            // The renderer needs at least two shared materials; their main textures are carried
            // over to the opaque and alpha preview materials, and both get a flat 0.6 grey
            // ambient.
            Material[] materials = new Material[2]
            {
            new Material(GameManager.Instance.PreviewFishMaterial),
            new Material(GameManager.Instance.PreviewFishAlphaMaterial)
            };
            materials[0].mainTexture = fishVisual.myRenderer.sharedMaterials[0].mainTexture;
            materials[1].mainTexture = fishVisual.myRenderer.sharedMaterials[1].mainTexture;
            Color value = new Color(0.6f, 0.6f, 0.6f, 0.6f);
            materials[0].SetColor("_Ambient", value);
            materials[1].SetColor("_Ambient", value);
            fishVisual.myRenderer.materials = materials;
            fishVisual.material = materials[0];
            fishVisual.materialA = materials[1];
            fishVisual.mesh = FishVisual.getMeshCopy(fishVisual.myRenderer.sharedMesh);
            // Submesh 1 indices are read from the original mesh before the renderer's shared mesh
            // is replaced with the copy.
            fishVisual.indices = fishVisual.myRenderer.sharedMesh.GetIndices(1);
            fishVisual.myRenderer.sharedMesh = fishVisual.mesh;
            // Requires a camera tagged MainCamera, since Camera.main returns null otherwise.
            fishVisual.cameraTransform = Camera.main.transform;
            fishPreview.visual = fishVisual;
            FishPrototype prototype = model.GetComponent<FishPrototype>();
            Object.DestroyImmediate(prototype);
            // Only the root's rigidbody is removed, while colliders are removed across the whole
            // hierarchy.
            Rigidbody body = model.GetComponent<Rigidbody>();
            Object.DestroyImmediate(body);
            Collider[] colliders = model.GetComponentsInChildren<Collider>();
            for (int k = colliders.Length - 1; k >= 0; k--)
            {
                UnityEngine.Object.DestroyImmediate(colliders[k]);
            }
            return model;
        }
    }
}
