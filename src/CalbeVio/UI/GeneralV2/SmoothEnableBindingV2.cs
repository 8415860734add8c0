/*
 * Fades its GameObject in and out through the CanvasGroup alpha instead of toggling it at once. A
 * SmoothnessHelper drives the fade and is advanced by the inherited per-frame Update. SetEnabled
 * starts or reverses a fade and activates the object. A finished fade-out sets alpha to 0 and
 * deactivates the object.
 */
namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    [RequireComponent(typeof(CanvasGroup))]
    public class SmoothEnableBindingV2 : EnableBindingBaseV2
    {
        /// <summary>
        /// HELP SmoothEnableV2:DurationInSeconds How much time the transition will last
        /// </summary>
        [SerializeField]
        protected float DurationInSeconds = 1.0f;

        /// <summary>
        /// Set together with the cached component, so GetComponent runs only once, even if it
        /// returns null.
        /// </summary>
        private bool _CanvasGroupInited;
        private CanvasGroup _CanvasGroup;

        private CanvasGroup CanvasGroup
        {
            get
            {
                if (!_CanvasGroupInited)
                {
                    _CanvasGroup = GetComponent<CanvasGroup>();
                    _CanvasGroupInited = true;
                }

                return _CanvasGroup;
            }
        }

        private SmoothnessHelper SmoothnessHelper = new SmoothnessHelper();

        protected override void StartInternal()
        {
            base.StartInternal();

            SmoothnessHelper.DurationInSeconds = DurationInSeconds;
        }

        protected void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        protected override void UpdateInternal()
        {
            base.UpdateInternal();

            var result = SmoothnessHelper.UpdateInternal();

            switch (result)
            {
                case SmoothnessResult.InProgress:
                    SetAlpha();
                    break;

                case SmoothnessResult.FinishedForward:
                    CanvasGroup.alpha = 1;
                    break;

                case SmoothnessResult.FinisedBackward:
                    CanvasGroup.alpha = 0;
                    // Deactivating also stops Unity from calling Update, so no further frames
                    // advance the helper until SetEnabled activates the object again.
                    SetActive(false);
                    break;

                case SmoothnessResult.None:
                default:
                    break;
            }
        }

        private void SetAlpha()
        {
            CanvasGroup.alpha = SmoothnessHelper.GetRelativeProgress();
        }

        protected override void SetEnabled(bool enabled)
        {
            if (SmoothnessHelper.UpdateDirection(enabled ? SmoothnessDirection.Forward : SmoothnessDirection.Backward))
            {
                SetAlpha();
                // Activation is needed because a completed fade-out deactivated the object. The
                // base class leaves its listeners registered while disabled, so a later true value
                // can still arrive here.
                SetActive(true);
            }
        }
    }
}
