/*
 * Holds a gravel preview model and puts two gravel textures on the first MeshRenderer found on it
 * or its children.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class GravelPreview : MonoBehaviour
    {
        private Transform _myTransform;

        public Transform myTransform
        {
            get
            {
                if (_myTransform == null)
                {
                    _myTransform = transform;
                }
                return _myTransform;
            }
        }

        public void SetGravelTextures(Texture tex1, Texture tex2)
        {
            MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer != null)
            {
                // Reading material gives this renderer its own material instance, so the shared
                // asset is unchanged; with no renderer nothing happens.
                Material material = meshRenderer.material;
                material.SetTexture("_Gravel1", tex1);
                material.SetTexture("_Gravel2", tex2);
            }
        }
    }
}
