/*
 * Adds an Sku string to the two-way item identifier mapping kept by the base class.
 */
using System.Collections.Generic;

namespace CalbeVio.Billing
{
  public class IOSBillingSettings : PlatformBillingSettingsBase
  {
    public IOSBillingSettings(string sku, Dictionary<string, string> itemMapping) : base(itemMapping)
    {
      Sku = sku;
    }

    public string Sku { get; protected set; }
  }
}
