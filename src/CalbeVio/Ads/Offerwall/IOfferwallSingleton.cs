/*
 * Offerwall service: show it, check platform support, and register OfferwallSettings.
 */
namespace CalbeVio.Ads.Offerwall
{
    public interface IOfferwallSingleton
    {
        bool ShowOfferwall();
        bool IsSupportedPlatformOrEditor();
        void RegisterSettings(OfferwallSettings settings);
    }
}
