/*
 * Applies a texture, or a top and bottom color pair, to the first MeshRenderer found on the object
 * or its children, and does nothing if there is none.
 */
using UnityEngine;

namespace AquariumEngine {
    public class BackgroundPreview : MonoBehaviour {
        private Transform _myTransform;
        public Transform myTransform { get { if (_myTransform == null) { _myTransform = transform; } return _myTransform; } }

        public void SetBackgroundTexture(Texture tex) {
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer != null) {
                // Reading material gives this renderer its own material instance, so the change
                // does not touch other objects that share the asset.
                var material = meshRenderer.material;
                material.SetTexture("_Photo", tex);
            }
        }

        public void SetBackgroundColors(Color top, Color bottom) {
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer != null) {
                var material = meshRenderer.material;
                material.SetColor("_TopColor", top);
                material.SetColor("_BottomColor", bottom);
            }
        }
    }
}
