/*
 * Shows or hides its own GameObject according to the combined boolean result computed by the base
 * class.
 */
namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    public class EnableBindingV2 : EnableBindingBaseV2
    {
        protected override void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
        }
    }
}
