/*
 * Spins a starfish preview model: Awake tilts it back 45 degrees about X, then each frame it is
 * visible it turns 45 degrees per second about a fixed world axis through its own position.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class StarfishPreview : MonoBehaviour
    {
        /// <summary>
        /// World-space axis halfway between up and back; it is not normalized here.
        /// </summary>
        private static Vector3 axis = new Vector3(0f, 1f, -1f);

        private Transform _myTransform;

        private SkinnedMeshRenderer _myRenderer;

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

        public SkinnedMeshRenderer myRenderer
        {
            get
            {
                if (_myRenderer == null)
                {
                    // The first SkinnedMeshRenderer on this object or its children; its visibility
                    // gates the spin.
                    _myRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
                }
                return _myRenderer;
            }
        }

        private void Awake()
        {
            myTransform.localEulerAngles = new Vector3(-45f, 0f, 0f);
        }

        private void Update()
        {
            if (myRenderer.isVisible)
            {
                myTransform.RotateAround(myTransform.position, axis, Time.deltaTime * 45f);
            }
        }
    }
}
