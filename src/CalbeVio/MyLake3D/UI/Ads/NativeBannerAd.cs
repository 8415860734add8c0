/*
 * Native ad panel that pins itself to the bottom or top centre of its parent before each Show,
 * then runs the base show and refresh logic. It looks up the RectTransform once and caches it.
 */
using CalbeVio.Ads.Banner;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Ads
{
    public class NativeBannerAd : NativeAd 
    {
        [SerializeField]
        public BannerPosition Position;

        private bool _RectTransformInited = false;
        private RectTransform _RectTransform;

        protected RectTransform RectTransform
        {
            get
            {
                if (!_RectTransformInited)
                {
                    _RectTransform = GetComponent<RectTransform>();
                    _RectTransformInited = true;
                }

                return _RectTransform;
            }
        }

        public override void Show()
        {
            // Every position other than BottomCenter anchors to the top: for example, TopCenter
            // gives anchor and pivot (0.5, 1), so the panel hangs from the top edge.
            if (Position != BannerPosition.BottomCenter)
            {
                RectTransform.anchorMin = new Vector2(0.5f, 1.0f);
                RectTransform.anchorMax = new Vector2(0.5f, 1.0f);
                RectTransform.pivot = new Vector2(0.5f, 1.0f);
            }
            else 
            {
                RectTransform.anchorMin = new Vector2(0.5f, 0.0f);
                RectTransform.anchorMax = new Vector2(0.5f, 0.0f);
                RectTransform.pivot = new Vector2(0.5f, 0.0f);
            }

            base.Show();
        }
    }
}
