/*
 * Holds the billing configuration handed to the BillingHandler singleton: item definitions,
 * network and analytics handlers, per-platform settings, validation tuning, and the callbacks a
 * game supplies for purchase outcomes. The constructor copies its arguments, indexes the items by
 * identifier, fills in defaults for the validation delegates, and subscribes each non-null
 * callback to its event. Init, or GetBilling which calls it, registers this object with the
 * singleton once. The handler then reports results back through the Invoke methods, and each of
 * these raises its event only when something is subscribed. Identifier lookups go through the
 * Google Play mapping.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Analytics;
using CalbeVio.Logging;
using CalbeVio.Network;
using CalbeVio.Singleton;

namespace CalbeVio.Billing
{
  public class BillingSettings
  {
    /// <summary>
    /// Set by the first Init call, so later calls return without registering again.
    /// </summary>
    private bool Initialized = false;
    // Events
    protected event Action<bool> OnInitialized;
    protected event Action<Item> OnPurchaseAndVerificationSucceeded;
    protected event Action<Item, string> OnPurchaseSucceededButPotentiallyCracked;
    protected event Action<Item> OnPurchaseCancelled;
    protected event Action<Item> OnPurchaseFailed;
    protected event Action<Item> OnPurchaseRefunded;
    protected event Action<Item, string, bool> OnPurchaseError;
    protected event Action<bool> OnTransactionsRestored;
    protected event Action<List<List<string>>> OnPersistRequested;

    // Billing Settings for different platforms
    public GooglePlayBillingSettings GooglePlaySettings { get; protected set; }
    public AmazonBillingSettings AmazonSettings { get; protected set; }
    public IOSBillingSettings IOSSettings { get; protected set; }
    public IDictionary<string, ItemDefinition> ItemDefinitionsDictionary { get; protected set; }
    public List<ItemDefinition> ItemDefinitions { get; protected set; }
    public NetworkHandler NetworkHandler { get; protected set; }
    public AnalyticsHandler AnalyticsHandler { get; protected set; }
    public BillingByOtherAppSettings BillingByOtherAppSettings { get; protected set; }
    public bool ClearDatabaseBeforeRestore { get; protected set; }
    public bool SendSuccessWhenBuyingNonConsumableAndAlreadyKnown { get; protected set; }
    /// <summary>
    /// These are kept as delegates, so each read gets the value at that moment rather than one
    /// fixed at construction. The constructor supplies defaults when they are null.
    /// </summary>
    public Func<int> MaxValidationTries { get; protected set; }
    public Func<int> ValidationIntervalInSeconds { get; protected set; }
    public Func<bool> DoVerification { get; protected set; }

    public BillingSettings(
      List<ItemDefinition> itemDefinitions,
      NetworkHandler networkHandler,
      AnalyticsHandler analyticsHandler = null,
      bool clearDatabaseBeforeRestore = true,
      bool sendSuccessWhenBuyingNonConsumableAndAlreadyKnown = true,
      Func<int> maxValidationTries = null,
      Func<int> validationIntervalInSeconds = null,
      Func<bool> doVerification = null,
      GooglePlayBillingSettings googlePlaySettings = null,
      AmazonBillingSettings amazonSettings = null,
      IOSBillingSettings iOSSettings = null,
      BillingByOtherAppSettings billingByOtherAppSettings = null,
      Action<bool> onInitialized = null,
      Action<Item> onSucceeded = null,
      Action<Item, string> onSucceededButPotentiallyCracked = null,
      Action<Item> onCancelled = null,
      Action<Item> onFailed = null,
      Action<Item> onRefunded = null,
      Action<bool> onRestored = null,
      Action<Item, string, bool> onError = null,
      Action<List<List<string>>> onPersist = null)
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Info(this, "ctor"); }
      ItemDefinitions = itemDefinitions;
      NetworkHandler = networkHandler;
      AnalyticsHandler = analyticsHandler;
      ItemDefinitionsDictionary = new Dictionary<string, ItemDefinition>();
      foreach (ItemDefinition itemDefinition in itemDefinitions)
      {
        // Dictionary.Add throws on a repeated Identifier, so every item definition needs a unique
        // one. A null list makes the foreach throw.
        ItemDefinitionsDictionary.Add(itemDefinition.Identifier, itemDefinition);
      }
      ClearDatabaseBeforeRestore = clearDatabaseBeforeRestore;
      SendSuccessWhenBuyingNonConsumableAndAlreadyKnown = sendSuccessWhenBuyingNonConsumableAndAlreadyKnown;

      // Defaults when no delegate is given: 100 validation tries, 1800 seconds (30 minutes)
      // between tries, and verification switched on.
      MaxValidationTries = maxValidationTries != null ? maxValidationTries : () => { return 100; };
      ValidationIntervalInSeconds = validationIntervalInSeconds != null ? validationIntervalInSeconds : () => { return 1800; };
      DoVerification = doVerification != null ? doVerification : () => { return true; };

      GooglePlaySettings = googlePlaySettings;
      AmazonSettings = amazonSettings;
      IOSSettings = iOSSettings;

      // Only non-null callbacks are subscribed, so an event stays null until a caller supplies
      // one. Each Invoke method checks for that before raising it.
      if (onInitialized != null) { OnInitialized += onInitialized; }
      if (onSucceeded != null) { OnPurchaseAndVerificationSucceeded += onSucceeded; }
      if (onSucceededButPotentiallyCracked != null) { OnPurchaseSucceededButPotentiallyCracked += onSucceededButPotentiallyCracked; }
      if (onCancelled != null) { OnPurchaseCancelled += onCancelled; }
      if (onFailed != null) { OnPurchaseFailed += onFailed; }
      if (onRefunded != null) { OnPurchaseRefunded += onRefunded; }
      if (onRestored != null) { OnTransactionsRestored += onRestored; }
      if (onError != null) { OnPurchaseError += onError; }
      if (onPersist != null) { OnPersistRequested += onPersist; }

      BillingByOtherAppSettings = billingByOtherAppSettings;
    }

    /// <summary>
    /// Initializes the billing settings. This can not be called in the constructor! So init this as early as possible.
    /// </summary>
    public void Init()
    {
      // Avoid double initialization (e.g., when called in each scene start)
      if(Initialized)
      {
        return;
      }
      Initialized = true;
      // Hands this instance to the BillingHandler singleton, which then works from these settings
      // and reports back through the Invoke methods below.
      Singleton<BillingHandler>.Instance.RegisterSettings(this);
    }

    public void InvokeInitialized(bool success)
    {
      if (OnInitialized != null)
      {
        OnInitialized(success);
      }
    }

    public void InvokeTransactionsRestored(bool success)
    {
      if (OnTransactionsRestored != null)
      {
        OnTransactionsRestored(success);
      }
    }

    public void InvokePurchaseAndVerificationSucceeded(Item item)
    {
      if (OnPurchaseAndVerificationSucceeded != null)
      {
        OnPurchaseAndVerificationSucceeded(item);
      }
    }

    /// <summary>
    /// isFirstHandling is passed through unchanged, and subscribers decide what to do with it.
    /// </summary>
    public void InvokePurchaseError(Item item, string message, bool isFirstHandling)
    {
      if (OnPurchaseError != null)
      {
        OnPurchaseError(item, message, isFirstHandling);
      }
    }

    public void InvokePersistRequested(List<List<string>> state)
    {
      if (OnPersistRequested != null)
      {
        OnPersistRequested(state);
      }
    }

    public void InvokePurchaseSucceededButPotentiallyCracked(Item item, string code)
    {
      if (OnPurchaseSucceededButPotentiallyCracked != null)
      {
        OnPurchaseSucceededButPotentiallyCracked(item, code);
      }
    }

    public void InvokePurchaseCancelled(Item item)
    {
      if (OnPurchaseCancelled != null)
      {
        OnPurchaseCancelled(item);
      }
    }

    public void InvokePurchaseFailed(Item item)
    {
      if (OnPurchaseFailed != null)
      {
        OnPurchaseFailed(item);
      }
    }

    public void InvokePurchaseRefunded(Item item)
    {
      if (OnPurchaseRefunded != null)
      {
        OnPurchaseRefunded(item);
      }
    }

    public BillingHandler GetBilling()
    {
      // Calls Init first so the handler returned below has these settings registered even if
      // nobody called Init. Repeat calls return early.
      Init();
      return GetBillingInternal();
    }

    private BillingHandler GetBillingInternal()
    {
      return Singleton<BillingHandler>.Instance;
    }

    public string GetPlatformItemIdentifier(string globalItemIdentifier)
    {
      // Both lookups use only the Google Play mapping, whichever other platform settings are set.
      // An unmapped identifier comes back unchanged.
      return GooglePlaySettings.GetPlatformItemIdentifier(globalItemIdentifier);
    }

    public string GetGlobalItemIdentifier(string platformItemIdentifier)
    {
      return GooglePlaySettings.GetGlobalItemIdentifier(platformItemIdentifier);
    }
  }
}
