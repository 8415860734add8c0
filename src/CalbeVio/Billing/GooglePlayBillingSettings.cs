/*
 * Adds the Google Play public key to the two-way item identifier mapping kept by the base class.
 */
using System.Collections.Generic;

namespace CalbeVio.Billing
{
  public class GooglePlayBillingSettings : PlatformBillingSettingsBase
  {
    public GooglePlayBillingSettings(string publicKey, Dictionary<string, string> itemMapping) : base(itemMapping)
    {
      PublicKey = publicKey;
    }

    public string PublicKey { get; protected set; }
  }
}
