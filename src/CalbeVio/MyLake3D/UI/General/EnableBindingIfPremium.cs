/*
 * Extends EnableBinding so that the premium-version flag sets EnabledBase, inverted when
 * IfNotPremium is set. The result is shown by fading a CanvasGroup or by driving an animator's
 * Enabled bool. Start connects the premium listener and applies the flag, OnEnable reapplies it,
 * and Destroy disconnects it.
 */
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Elements;
using CalbeVio.UI.General;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.General
{
    [RequireComponent(typeof(CanvasGroup))]
    public class EnableBindingIfPremium : EnableBinding
    {
        protected int AnimationEnabledId;

        protected CanvasGroup CanvasGroup;

        /// <summary>
        /// When set, the object is enabled for non-premium users instead; for example, premium true
        /// gives EnabledBase false.
        /// </summary>
        [SerializeField]
        protected bool IfNotPremium;

        /// <summary>
        /// Optional; when assigned, SetEnabled drives the animation and leaves the CanvasGroup
        /// alone.
        /// </summary>
        [SerializeField]
        protected Animator Animator;

        protected string AnimationEnabled = "Enabled";

        protected virtual void Awake()
        {
            this.AnimationEnabledId = Animator.StringToHash(this.AnimationEnabled);
            this.CanvasGroup = this.GetComponent<CanvasGroup>();
        }

        protected override void Start()
        {
            base.Start();
            this.ConnectPremiumListener();
            this.PremiumChanged();
        }

        protected override void OnEnable()
        {
            this.PremiumChanged();
        }

        protected override void Destroy()
        {
            base.Destroy();
            this.DisconnectPremiumListener();
        }

        protected override void SetEnabled(bool enabled)
        {
            if (this.Animator == null)
            {
                // Without an Animator, the CanvasGroup both hides the object and stops it taking
                // input or raycasts.
                this.CanvasGroup.alpha = enabled ? 1 : 0;
                this.CanvasGroup.interactable = enabled;
                this.CanvasGroup.blocksRaycasts = enabled;
            }
            else
            {
                // The Animator is only touched while this component is active and enabled;
                // OnEnable reapplies the state when it becomes active again.
                if ((this.isActiveAndEnabled))
                {
                    this.Animator.SetBool(this.AnimationEnabledId, enabled);
                }
            }
        }

        private void PremiumChanged()
        {
            var premiumVersionBinding = UIInterface.GetBindingPremiumVersion();
            if (premiumVersionBinding != null)
            {
                // PremiumChanged is also the OnDataChanged handler, so it rereads the binding
                // instead of taking an argument.
                this.EnabledBase = premiumVersionBinding.DataValue;
                if (IfNotPremium)
                {
                    this.EnabledBase = !this.EnabledBase;
                }
                this.DataBindingChanged();
            }
        }

        private void ConnectPremiumListener()
        {
            var premiumVersionBinding = UIInterface.GetBindingPremiumVersion();
            premiumVersionBinding.OnDataChanged += this.PremiumChanged;
        }

        private void DisconnectPremiumListener()
        {
            var premiumVersionBinding = UIInterface.GetBindingPremiumVersion();
            if (premiumVersionBinding != null)
            {
                premiumVersionBinding.OnDataChanged -= this.PremiumChanged;
            }
        }
    }
}
