/*
 * Turntable for decoration previews. On wake it tilts -15 degrees about x, then, while doRotate is
 * set, it spins about its local y at 45 degrees per second, one turn every 8 seconds.
 */
using UnityEngine;

namespace AquariumEngine {
    public class DecorationPreview : MonoBehaviour {
        private Transform _myTransform;
        public Transform myTransform { get { if (_myTransform == null) { _myTransform = transform; } return _myTransform; } }

        public Renderer[] renderers { get; set; }

        public float minYPoint = 0f;
        public bool doRotate = true;

        private void Awake() {
            myTransform.localEulerAngles = new Vector3(-15, 0, 0);
        }

        private void Update() {
            if (doRotate) {
                myTransform.Rotate(0, Time.deltaTime * 45, 0, Space.Self);
            }
        }
    }
}
