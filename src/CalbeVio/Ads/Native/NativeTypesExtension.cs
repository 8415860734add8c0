/*
 * Maps a NativeTypes value to its native ad singleton and reports whether that singleton exists
 * yet.
 */
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;

namespace CalbeVio.Ads.Native
{
    internal static class NativeTypesExtension
    {
        public static INativeSingleton GetNative(this NativeTypes nativeType)
        {
            switch (nativeType)
            {
                case NativeTypes.PubNative:
                    return PubNativeSingleton.Instance;

                case NativeTypes.InHouseAds:
                    return InHouseAdsSingleton.Instance;

                // Unlisted values return null here and false from IsInstantiated, so callers must
                // handle a missing source.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads HasInstance rather than Instance, so existence can be checked without asking for
        /// the singleton.
        /// </summary>
        public static bool IsInstantiated(this NativeTypes nativeType)
        {
            switch (nativeType)
            {
                case NativeTypes.PubNative:
                    return PubNativeSingleton.HasInstance;

                case NativeTypes.InHouseAds:
                    return InHouseAdsSingleton.HasInstance;

                default:
                    return false;
            }
        }
    }
}
