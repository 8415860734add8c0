/*
 * At Start, if the platform or editor is supported, adds an InHouseAds component to this
 * GameObject. If settings are present, it hands them to that component, which fills its ad pool.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAdsSingleton : NativeSingletonBase<InHouseAdsSingleton>
    {
        protected override void InitOnStart()
        {
			if (Logging.Logging.IsDebugging)
			{
                Logging.Logging.Info(this, "InitOnStart");
			}

            if (this.IsSupportedPlatformOrEditor())
            {
                this.Native = this.gameObject.AddComponent<InHouseAds>();
                if (this.IsSupportedPlatformOrEditor() && this.Native != null && this.Settings != null)
                {
                    this.Native.RegisterSettings(this.Settings);
                }
            }
        }
    }
}
