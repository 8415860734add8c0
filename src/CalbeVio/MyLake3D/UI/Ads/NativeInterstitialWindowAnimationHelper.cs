/*
 * Scales its RectTransform every frame from (0, 0, 1) to (1, 1, 1) by the serialized
 * AnimatedField; for example, 0.5 gives (0.5, 0.5, 1). Vector3.Lerp clamps values outside 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Ads
{
    public class NativeInterstitialWindowAnimationHelper : MonoBehaviour 
    {
        [SerializeField] private float AnimatedField;

        private RectTransform RectTransform;
        private Vector3 StartVector = new Vector3(0.0f, 0.0f, 1.0f);
        private Vector3 EndVector = new Vector3(1.0f, 1.0f, 1.0f);

        private void Update()
        {
            Place();
        }

        private void Place()
        {
            RectTransform.localScale = Vector3.Lerp(StartVector, EndVector, AnimatedField);
        }

        private void Start()
        {
            RectTransform = GetComponent<RectTransform>();
            Place();
        }

        private enum ScrollOrigin
        {
            Bottom,
            Left
        }
    }
}
