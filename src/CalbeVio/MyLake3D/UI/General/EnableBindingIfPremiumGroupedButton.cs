/*
 * Variant that always uses the CanvasGroup to show or hide, ignoring any assigned Animator.
 */
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.General;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.General
{
    public class EnableBindingIfPremiumGroupedButton : EnableBindingIfPremium
    {
        protected override void SetEnabled(bool enabled)
        {
            this.CanvasGroup.alpha = enabled ? 1 : 0;
            this.CanvasGroup.interactable = enabled;
            this.CanvasGroup.blocksRaycasts = enabled;
        }
    }
}
