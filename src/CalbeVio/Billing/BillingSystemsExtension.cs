namespace CalbeVio.Billing
{
  /// <summary>
  /// Extension methods for the BillingSystem enum.
  /// </summary>
  static class BillingSystemsExtension
  {
    /// <summary>
    /// Gets the string for an BillingSystems enum value
    /// </summary>
    /// <param name="billingSystem">Billing sytem to convert</param>
    /// <returns>String representation of BillingSystem</returns>
    public static string AsString(this BillingSystems billingSystem)
    {
      // AsString and FromString use the same three strings, so those values round-trip. Any other
      // enum value becomes "Unknown".
      switch (billingSystem)
      {
        case BillingSystems.GooglePlay:
          return "GooglePlay";
        case BillingSystems.AmazonAppStore:
          return "AmazonAppStore";
        case BillingSystems.AppleAppStore:
          return "AppleAppStore";
        default:
          return "Unknown";
      }
    }

    /// <summary>
    /// Gets an BillingSystems value from is a string representation
    /// </summary>
    /// <param name="billingSytem">Billing sytem to convert</param>
    /// <returns>BillingSystems form string representation</returns>
    public static BillingSystems FromString(string billingSytem)
    {
      // The comparison is ordinal and case-sensitive. Null or unmatched input returns
      // BillingSystems.Unknown, for example "googleplay".
      if ("GooglePlay".Equals(billingSytem))
      {
        return BillingSystems.GooglePlay;
      }
      else if ("AmazonAppStore".Equals(billingSytem))
      {
        return BillingSystems.AmazonAppStore;
      }
      else if ("AppleAppStore".Equals(billingSytem))
      {
        return BillingSystems.AppleAppStore;
      }
      return BillingSystems.Unknown;
    }
  }
}
