/*
 * Carries the list of in-house ad specifications and the flag that lets PopulateWithAds hold back
 * ads for installed apps.
 */
using System.Collections.Generic;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAdsSettings
    {
        public InHouseAdsSettings(List<InHouseAdsAdSpecification> ads,
                                  bool removeInstalledIfAnyRemaining)
        {
            // A null list becomes an empty one, so PopulateWithAds iterates zero items instead of
            // failing.
            this.Ads = ads ?? new List<InHouseAdsAdSpecification>(0);
            this.RemoveInstalledIfAnyRemaining = removeInstalledIfAnyRemaining;
        }
        
        public List<InHouseAdsAdSpecification> Ads { get; protected set; }
    
        public bool RemoveInstalledIfAnyRemaining { get; protected set; }
    }
}
