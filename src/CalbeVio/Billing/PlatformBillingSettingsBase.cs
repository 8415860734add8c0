/*
 * Maps item identifiers between a game-wide global name and a store-specific name in both
 * directions. The constructor keeps the given global-to-platform dictionary and builds the reverse
 * dictionary from it. Each lookup returns its input unchanged when no mapping exists.
 */
using System.Collections.Generic;

namespace CalbeVio.Billing
{
  public class PlatformBillingSettingsBase
  {
    public PlatformBillingSettingsBase(Dictionary<string, string> itemMapping)
    {
      ItemMappingGlobalToPlatform = itemMapping;

      // Make reversed mapping: Platform to Global
      ItemMappingPlatformToGlobal = new Dictionary<string, string>();
      foreach (KeyValuePair<string, string> itemPair in itemMapping)
      {
        // Dictionary.Add throws if two global ids map to the same platform id. A null itemMapping
        // makes this foreach throw.
        ItemMappingPlatformToGlobal.Add(itemPair.Value, itemPair.Key);
      }
    }

    public Dictionary<string, string> ItemMappingGlobalToPlatform { get; protected set; }

    public Dictionary<string, string> ItemMappingPlatformToGlobal { get; protected set; }

    public string GetPlatformItemIdentifier(string globalItemIdentifier)
    {
      if (ItemMappingGlobalToPlatform == null)
      {
        return globalItemIdentifier;
      }
      string platformItemIdentifier = null;
      bool result = ItemMappingGlobalToPlatform.TryGetValue(globalItemIdentifier, out platformItemIdentifier);
      if (result)
      {
        return platformItemIdentifier;
      }
      // Example: with the mapping coins to gp_coins, "coins" gives "gp_coins", and an unmapped
      // "gems" gives "gems".
      return globalItemIdentifier;
    }

    public string GetGlobalItemIdentifier(string platformItemIdentifier)
    {
      if (ItemMappingPlatformToGlobal == null)
      {
        return platformItemIdentifier;
      }
      string globalItemIdentifier = null;
      bool result = ItemMappingPlatformToGlobal.TryGetValue(platformItemIdentifier, out globalItemIdentifier);
      if (result)
      {
        return globalItemIdentifier;
      }
      return platformItemIdentifier;
    }
  }
}
