// Stands in for Unibill (Unibiller, namespaces Unibill, Unibill.Impl, Uniject.Impl) and the project's MyDummyLoader: ready at once, every purchase fails unpaid, a restore restores nothing; only a test's own call completes a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using Unibill;

namespace Unibill
{
    public enum BillingPlatform { GooglePlay }
    public enum PurchaseType { Consumable, NonConsumable }
    public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS }

    /// <summary>Unpaid is the answer to every purchase here.</summary>
    public enum PurchaseFailureReason { UserCancelled, Unpaid }

    public class ProductDefinition
    {
        public readonly string Id;
        public readonly PurchaseType Type;
        public ProductDefinition(string id, PurchaseType type) { Id = id; Type = type; }
    }

    /// <summary>Title and description are empty, so callers take their own texts; the price is fixed.</summary>
    public class PurchasableItem
    {
        public const string Price = "$0.99";
        public string Id { get; private set; }
        public PurchaseType PurchaseType { get; private set; }
        public string localizedTitle { get { return string.Empty; } }
        public string localizedDescription { get { return string.Empty; } }
        public string localizedPriceString { get { return Price; } }
        internal PurchasableItem(string id, PurchaseType type) { Id = id; PurchaseType = type; }
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public string Receipt { get; private set; }
        internal PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public PurchaseFailureReason Reason { get; private set; }
        public string Message { get; private set; }
        internal PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason, string message) { PurchasedItem = item; Reason = reason; Message = message; }
    }
}

namespace Unibill.Impl
{
    public static class MiniJsonExtensions
    {
        public static string getString(this Dictionary<string, object> dictionary, string key, string defaultValue = "")
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value != null ? value.ToString() : defaultValue;
        }
    }
}

namespace Uniject.Impl
{
    public static class UnityLogger
    {
        public static bool DO_LOG;
    }
}

/// <summary>Holds the Unibill configuration JSON the project hands over before Initialise.</summary>
public static class MyDummyLoader
{
    public static string Config;
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<bool> onTransactionsRestored;

    private static List<PurchasableItem> items = new List<PurchasableItem>();
    private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

    /// <summary>Lists the given products and reports ready (SUCCESS) at once.</summary>
    public static void Initialise(List<ProductDefinition> products)
    {
        items = products.Select(p => new PurchasableItem(p.Id, p.Type)).ToList();
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    public static PurchasableItem[] AllConsumablePurchasableItems { get { return items.Where(i => i.PurchaseType == PurchaseType.Consumable).ToArray(); } }
    public static PurchasableItem[] AllNonConsumablePurchasableItems { get { return items.Where(i => i.PurchaseType == PurchaseType.NonConsumable).ToArray(); } }

    /// <summary>Null for an id not given to Initialise.</summary>
    public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }

    public static int GetPurchaseCount(string id)
    {
        int count;
        return purchaseCounts.TryGetValue(id, out count) ? count : 0;
    }

    /// <summary>No payment can be made here: every purchase fails as unpaid.</summary>
    public static void initiatePurchase(string id, string developerPayload)
    {
        if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(GetPurchasableItemById(id), PurchaseFailureReason.Unpaid, "no payment is made here"));
    }

    /// <summary>Nothing was bought, so nothing is restored.</summary>
    public static void restoreTransactions()
    {
        if (onTransactionsRestored != null) onTransactionsRestored(true);
    }

    public static void clearTransactions() { purchaseCounts.Clear(); }

    /// <summary>For tests only; nothing in the game or host calls it. Completes a purchase of a listed item with the given receipt.</summary>
    public static void CompletePurchaseForTest(string id, string receipt)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        if (item == null) throw new ArgumentException("Unibiller: no item " + id);
        purchaseCounts[id] = GetPurchaseCount(id) + 1;
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
    }
}
