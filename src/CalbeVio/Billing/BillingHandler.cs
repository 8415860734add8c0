/*
 * Connects the game's billing settings to the Unibill purchasing library. Each purchase is carried
 * from store completion, through server-side receipt verification, to the delivery callbacks on
 * BillingSettings. RegisterSettings runs from Start when Settings is already assigned, or from
 * outside; it hooks the Unibill events once, builds the library configuration and product list,
 * and initialises Unibiller, after which HandleBillerReady marks the handler available. Each
 * completed receipt is stored as pending and persisted, then HandleGooglePlay extracts its order
 * id and either delivers at once or calls Verify, whose non-error response removes the pending
 * entry. Pending entries injected from saved state are replayed by InvokePendingTransactions,
 * which reschedules itself through a coroutine while ValidationIntervalInSeconds is positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Network;
using CalbeVio.Network.Request;
using CalbeVio.Singleton;
using UnityEngine;
using Unibill;
using Unibill.Impl;

namespace CalbeVio.Billing
{
	/// <summary>
	/// Most members dereference Settings, so RegisterSettings must have run before purchases,
	/// lookups or replays are attempted; the Unity lifecycle calls Start and StartCoroutine come
	/// through the base class.
	/// </summary>
	public class BillingHandler : Singleton<BillingHandler>
	{
		/// <summary>
		/// The only result Google Play verification accepts as success; any other result arriving
		/// with a matching transaction id is reported as potentially cracked.
		/// </summary>
		private const String VERIFICATION_RESULT_OK = "OK";
		private const String VERIFICATION_RESULT_APPLE_SERVER_NOT_AVAILABLE = "21005";
		
		/// <summary>
		/// Composite-format JSON for Unibill's configuration: doubled braces become literal braces,
		/// and RegisterSettings fills {0} to {3} with the iOS SKU, the Android billing platform
		/// name, the Google Play public key and the literal false.
		/// </summary>
		private const String Config =
			"{{ \"iOSSKU\": \"{0}\", \"androidBillingPlatform\": \"{1}\",\"GooglePlayPublicKey\": \"{2}\",\"useAmazonSandbox\": {3},\"UseWP8MockingFramework\": false,\"useHostedConfig\": false,\"hostedConfigUrl\": null,\"UseWin8_1Sandbox\": true,\"purchasableItems\": {{}},\"currencies\": {{}}}}";

        /// <summary>
        /// When true, HandleSuccessFromUnibill stores and persists the receipt as pending but
        /// returns before handling it, so the purchase stays pending until it is replayed with the
        /// flag off.
        /// </summary>
        public bool JustTestingDoNotUseSimulateVerifyNoResult = false;
		/// <summary>
		/// Forwarded unchanged as the final argument of every IAP verification request.
		/// </summary>
		public bool JustTestingDoNotUseSandbox = false;

		/// <summary>
		/// Set after the event hooks are added and Initialise is called, so later RegisterSettings
		/// calls only replace Settings and the try limit.
		/// </summary>
		private bool Initialized;
		/// <summary>
		/// Set by the onBillerReady callback whatever the resulting state; read by IsAvailable and
		/// InjectPersistentState.
		/// </summary>
		private bool BillerReady;
		/// <summary>
		/// Records that state was injected before the biller was ready, so HandleBillerReady
		/// replays pending transactions when it arrives.
		/// </summary>
		private bool InvokePendingOnReady;

		protected BillingSettings Settings;
		protected BillingPersistentState PersistentState;

		/// <summary>
		/// Starts with an empty persistent state at its default try limit; RegisterSettings later
		/// overwrites the limit from Settings.
		/// </summary>
		public BillingHandler() : base()
		{
			Initialized = false;
			BillerReady = false;
			InvokePendingOnReady = false;
			PersistentState = new BillingPersistentState();
		}

		/// <summary>
		/// If Settings is already assigned when Unity calls Start, registration happens here;
		/// otherwise a caller must invoke RegisterSettings.
		/// </summary>
		void Start()
		{
			InitOnStart();

			if(this.Settings != null)
			{
				this.RegisterSettings(this.Settings);
            }
        }

		protected void InitOnStart()
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
                CalbeVio.Logging.Logging.Info(this, "InitOnStart");
            }
		}

		/// <summary>
		/// Maps a global identifier to the store-specific product id through Settings, so it fails
		/// if Settings has not been set.
		/// </summary>
		protected String GetPlatformItemIdentifier(String globalItemIdentifier)
		{
			return this.Settings.GetPlatformItemIdentifier(globalItemIdentifier);	
		}

		/// <summary>
		/// The name of the GooglePlay enum value is inserted into the Config JSON as placeholder
		/// {1}.
		/// </summary>
		private String GetAndroidBiller()
		{
			return BillingPlatform.GooglePlay.ToString();
		}

		/// <summary>
		/// Every call replaces Settings and MaxValidationTries, but the hooks, configuration and
		/// Initialise run only on the first call; the handlers read this.Settings when they fire,
		/// so they always use the latest settings.
		/// </summary>
		public void RegisterSettings(BillingSettings settings)
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Info(this, "RegisterSettings");
			}

			this.Settings = settings;
			PersistentState.MaxValidationTries = this.Settings.MaxValidationTries ();

			if(this.Initialized == false)
			{
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					Uniject.Impl.UnityLogger.DO_LOG = true;
				}

				Unibiller.onBillerReady += (UnibillState state) =>
				{
					this.HandleBillerReady (state);
				};

				Unibiller.onPurchaseCompleteEvent += (Unibill.PurchaseEvent completionInfo) =>
				{
					// Every completed store purchase enters here with isFirstHandling true, unlike
					// replays from InvokePendingTransactions, which pass false.
					this.HandleSuccessFromUnibill(this.FromPurchasableItem(completionInfo.PurchasedItem), completionInfo.Receipt, true);
				};

				Unibiller.onPurchaseFailed += (Unibill.PurchaseFailedEvent failure) => 
				{
					if(CalbeVio.Logging.Logging.IsDebugging)
					{
						CalbeVio.Logging.Logging.Log(this, "onPurchaseFailed: " + failure.Reason);
					}
					
					// A user cancellation is reported through its own callback and is not sent to
					// analytics as a failure.
					if (failure.Reason == Unibill.PurchaseFailureReason.UserCancelled) 
					{
						this.Settings.InvokePurchaseCancelled(this.FromPurchasableItem(failure.PurchasedItem));
					} 
					else 
					{
						this.LogIAPFailed(failure);
						this.Settings.InvokePurchaseFailed(this.FromPurchasableItem(failure.PurchasedItem));
					}
				};

				Unibiller.onPurchaseRefunded += (PurchasableItem item) =>
				{
					this.Settings.InvokePurchaseRefunded(this.FromPurchasableItem(item));
				};

				Unibiller.onTransactionsRestored += (bool success) => 
				{
					this.Settings.InvokeTransactionsRestored(success);
				};

				// MyDummyLoader.Config has to be set before Unibiller.Initialise below; missing
				// iOS or Google Play settings become empty strings in the JSON.
				MyDummyLoader.Config = String.Format(
					Config, 
					new System.Object[]{
						(this.Settings.IOSSettings == null) ? String.Empty : this.Settings.IOSSettings.Sku,
						GetAndroidBiller(), 
						(this.Settings.GooglePlaySettings == null) ? String.Empty : this.Settings.GooglePlaySettings.PublicKey,
						"false"});

				// Each ItemDefinition is registered under its platform identifier; Consumable
				// stays Consumable and every other type becomes NonConsumable.
				List<Unibill.ProductDefinition> productDefinitions = new List<Unibill.ProductDefinition>();
				foreach(ItemDefinition def in this.Settings.ItemDefinitions)
				{
					productDefinitions.Add(new Unibill.ProductDefinition(GetPlatformItemIdentifier(def.Identifier), this.ToPurchaseType(def.Type)));
                }

				Unibiller.Initialise(productDefinitions);

				this.Initialized = true;
            }
        }
        
		/// <summary>
		/// These two mappings keep only the consumable versus non-consumable distinction.
		/// </summary>
		private PurchaseType ToPurchaseType(ItemType itemType)
		{
			return (itemType == ItemType.Consumable) ? PurchaseType.Consumable : PurchaseType.NonConsumable;
        }

		private ItemType ToItemType(PurchaseType purchaseType)
		{
			return (purchaseType == PurchaseType.Consumable) ? ItemType.Consumable : ItemType.NonConsumable;
		}

		/// <summary>
		/// Builds the app-level Item from Unibill's localized data. Any title, description or price
		/// that is still empty after trimming is replaced by the fallback in the ItemDefinition
		/// found via the global identifier, so the item must be a key of ItemDefinitionsDictionary
		/// in that case.
		/// </summary>
		private Item FromPurchasableItem(PurchasableItem item)
		{
			String title = item.localizedTitle;
			String description = item.localizedDescription;
			String price = item.localizedPriceString;

			if (!String.IsNullOrEmpty (title)) {
				int indexOfBrace1 = title.IndexOf ("(");
				int indexOfBrace2 = title.IndexOf (")");

				// Cuts at the first '(' only when a ')' follows it, so 'Gold Pack (Game)' becomes
				// 'Gold Pack ' with the trailing space kept, and '(Bonus)' becomes empty and takes
				// the fallback title below.
				if ((indexOfBrace1 != -1) && indexOfBrace2 != -1 && indexOfBrace1 < indexOfBrace2) {
					title = title.Substring (0, indexOfBrace1);
				}
			}

			// Android Billing: if empty, use fallback values from settings
			if(String.IsNullOrEmpty(title))
			{
				ItemDefinition itemDef = this.Settings.ItemDefinitionsDictionary[this.Settings.GetGlobalItemIdentifier(item.Id)];
				title = itemDef.FallbackTitle;
			}

            // Android Billing: if empty, use fallback values from settings
            if (String.IsNullOrEmpty(description))
			{
				ItemDefinition itemDef = this.Settings.ItemDefinitionsDictionary[this.Settings.GetGlobalItemIdentifier(item.Id)];
				description = itemDef.FallbackDescription;
            }

			// Android Billing: if empty, use fallback values from settings
			if (String.IsNullOrEmpty(price))
			{
				price = this.Settings.ItemDefinitionsDictionary[this.Settings.GetGlobalItemIdentifier(item.Id)].FallbackPrice;
			}

			return new Item(item.Id, this.ToItemType(item.PurchaseType), title, description, price);
        }

		/// <summary>
		/// Sends the receipt for server verification and handles the answer asynchronously. A
		/// response error is reported and logged, then returns early, leaving the pending entry for
		/// a later retry. Otherwise a matching id with an accepted result delivers the item, any
		/// other result is reported as potentially cracked and clears Unibill's transactions, and a
		/// mismatched id is reported as an error.
		/// </summary>
		private void Verify(Item item, String receipt, String receiptToMemorize, String transactionId, BillingSystems billingSystem, String[] resultsConsideredAsSuccess, bool isFirstHandling)
		{
			this.Settings.NetworkHandler.ExecuteIAPVerificationRequest(
				(IAPVerificationRequest.Response response) =>
				{
					if(response.HasError() == true)
                    {
						this.Settings.InvokePurchaseError(item, response.Error.Code + " / " + response.Error.Message, isFirstHandling);
						this.LogIAPVerificationProblem(transactionId, item, response.Error.Code + " / " + response.Error.Message);
						return;
                    }

					// The server must echo the same transaction id; a different id is treated as
					// an error rather than as a verification result.
					if(transactionId.Equals(response.TransactionId) == true)
                    {
						bool areConsideredAsSuccess = false;
						foreach(String consideredAsSuccess in resultsConsideredAsSuccess)
						{
							if(consideredAsSuccess.Equals(response.VerificationResult) == true)
							{
								this.InvokePurchaseAndVerificationSucceeded(item, transactionId);
								areConsideredAsSuccess = true;
								break;
							}
						}

						if(areConsideredAsSuccess == false)
						{
							if(CalbeVio.Logging.Logging.IsDebugging)
							{
								CalbeVio.Logging.Logging.Log(this, "Verify cracked: " + response.VerificationResult);
							}
							
							this.Settings.InvokePurchaseSucceededButPotentiallyCracked(item, response.VerificationResult);
							Unibiller.clearTransactions();
							
							this.LogIAPCracked(transactionId, item, response.VerificationResult);
						}
					}
					else
					{
						this.Settings.InvokePurchaseError(item, "Mismatch with transactions", isFirstHandling);
						this.LogIAPVerificationProblem(transactionId, item, "Mismatch with transactions: " + transactionId + " / " + response.TransactionId);
                    }

					// Reached after success, potential crack or id mismatch, but not after a
					// response error; the pending entry is keyed by receiptToMemorize and the item
					// id.
					this.PersistentState.RemoveAsPending(receiptToMemorize, item.Identifier);
                    this.SavePersistentState();
				},
				billingSystem,
				transactionId,
				receipt,
				this.JustTestingDoNotUseSandbox
            );
        }

		private void HandleIOS(Item item, String receipt, bool isFirstHandling)
		{
        }

		private void HandleAmazon(Item item, String receipt, bool isFirstHandling)
		{
		}

		/// <summary>
		/// Google Play receipts are JSON whose 'json' field holds a second JSON string, and that
		/// string's 'orderId' becomes the transaction id; it stays 'unknown' if the inner JSON does
		/// not yield an object.
		/// </summary>
		private void HandleGooglePlay(Item item, String receipt, bool isFirstHandling)
		{
            // get our validation transactionId
			String transactionId = "unknown";
			// Any exception, including a cast failure when either level is not a JSON object, is
			// reported as a purchase error for this item, and the pending entry is kept.
			try
            {
				var receiptParsed = (Dictionary<string, object>)MiniJSON.Json.Deserialize(receipt);
				
				string innerJson = string.Empty;
				if (receiptParsed != null)
					innerJson = receiptParsed.getString("json", string.Empty);
				
				var innerParsed = (Dictionary<string, object>)MiniJSON.Json.Deserialize(innerJson);
				if (innerParsed != null)
					transactionId = innerParsed.getString("orderId", string.Empty);
				
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					CalbeVio.Logging.Logging.Log(this, "HandleGooglePlay: " + item.Identifier + "/" + transactionId);
                }

				// we might skipped verification (for example for debugging)
				if(this.Settings.DoVerification() == false)
				{
					this.InvokePurchaseAndVerificationSucceeded(item, transactionId);
				}
				else
				{
					String[] resultsConsideredAsSuccess = 
					{
						VERIFICATION_RESULT_OK,
					};

					// The raw receipt is both the data sent for verification and the key used to
					// remove the pending entry afterwards.
					this.Verify(item, receipt, receipt, transactionId, BillingSystems.GooglePlay, resultsConsideredAsSuccess, isFirstHandling);
				}
			}
			catch(Exception  e)
            {
				this.Settings.InvokePurchaseError(item, e.Message, isFirstHandling);
				this.LogIAPVerificationProblem(transactionId, item, e.Message);
			}
        }

		/// <summary>
		/// The receipt is recorded as pending and persisted before verification starts, so a lost
		/// response leaves it to be retried by InvokePendingTransactions; StoreAsPending ignores
		/// duplicates, so replays add no entries.
		/// </summary>
		private void HandleSuccessFromUnibill(Item item, String receipt, bool isFirstHandling)
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "HandleSuccessFromUnibill: " + item.Identifier + "/" + receipt);
            }

			this.PersistentState.StoreAsPending(receipt, item.Identifier);
			this.SavePersistentState();

			if(this.JustTestingDoNotUseSimulateVerifyNoResult == true)
			{
				return;
			}

            this.HandleGooglePlay(item, receipt, isFirstHandling);
        }

		/// <summary>
		/// SUCCESS and SUCCESS_WITH_ERRORS both count as a successful initialisation, and
		/// BillerReady is set in every case, so IsAvailable reports true even after a failed
		/// initialisation.
		/// </summary>
		private void HandleBillerReady(UnibillState state)
		{
			this.BillerReady = true;

			this.Settings.InvokeInitialized((state == UnibillState.SUCCESS) || (UnibillState.SUCCESS_WITH_ERRORS == state));
            if (this.InvokePendingOnReady == true)
            {
                this.InvokePendingTransactions();
                this.InvokePendingOnReady = false;
		    }
        }

		/// <summary>
		/// Compares localIdentifier with the Identifier of each Item, checking consumables first,
		/// and returns null when none matches; every call rebuilds all Items through
		/// FromPurchasableItem.
		/// </summary>
		private Item GetItem(String localIdentifier)
		{
			foreach(Item item in this.GetConsumables())
            {
				if(item.Identifier.Equals(localIdentifier) == true)
				{
					return item;
				}
			}

			foreach(Item item in this.GetNonConsumables())
			{
				if(item.Identifier.Equals(localIdentifier) == true)
				{
					return item;
		        }
			}

			return null;
		}

		/// <summary>
		/// Drops entries past the try limit, then replays each remaining receipt from a copy, so
		/// the loop is unaffected by entries being added or removed while replaying. The count
		/// rises only while the network is reachable, so offline retries do not use up the limit.
		/// Receipts whose item is no longer known are skipped but stay pending.
		/// </summary>
		public void InvokePendingTransactions()
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
            {
				CalbeVio.Logging.Logging.Log(this, "InvokePendingTransactions ");
            }

			this.PersistentState.RemovePendingTransactionsAfterSomeTries();
			List<TransactionPersistentState> states = this.PersistentState.GetPendingTransactionsAsFullCopy();
			foreach(TransactionPersistentState state in states)
			{
				Item item = this.GetItem(state.ItemId);
				if(item != null)
				{
					if(this.Settings.NetworkHandler.IsNetworkReachable() == true)
					{
						this.PersistentState.IncreaseValidationCount(state.ResultFromUnibill, state.ItemId);
					}

					this.HandleSuccessFromUnibill(item, state.ResultFromUnibill, false);
                }
            }

			// Each call starts a new instance of the coroutine, looked up by its name.
			this.StartCoroutine("InvokePendingTransactionsDelayed");
        }

		/// <summary>
		/// Waits the configured interval and then calls InvokePendingTransactions, which starts
		/// this coroutine again; with an interval of 30 pending receipts are retried every 30
		/// seconds, and zero or a negative value ends the loop.
		/// </summary>
		private IEnumerator InvokePendingTransactionsDelayed()
		{
			int seconds = this.Settings.ValidationIntervalInSeconds();
			if(seconds > 0)
			{
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					CalbeVio.Logging.Logging.Log(this, "InvokePendingTransactionsDelayed .. waiting for seconds " + seconds);
	            }

				yield return new WaitForSeconds(seconds);
			
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					CalbeVio.Logging.Logging.Log(this, "InvokePendingTransactionsDelayed .. wait over for " + seconds);
                }

				this.InvokePendingTransactions();
		    }
		    else
		    {
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "InvokePendingTransactionsDelayed .. not required again.");
			}
	        }
        }

		/// <summary>
		/// Builds fresh Item objects from Unibill's current consumable catalogue on every call.
		/// </summary>
		public List<Item> GetConsumables()
		{
			List<Item> consumables = new List<Item>();

			foreach(PurchasableItem purchasableItem in Unibiller.AllConsumablePurchasableItems)
            {
				Item item = this.FromPurchasableItem(purchasableItem);
				consumables.Add(item);
			}

			return consumables;
		}

		public List<Item> GetNonConsumables()
		{
			List<Item> consumables = new List<Item>();
			
			foreach(PurchasableItem purchasableItem in Unibiller.AllNonConsumablePurchasableItems)
			{
				Item item = this.FromPurchasableItem(purchasableItem);
				consumables.Add(item);
			}
			
			return consumables;
		}

		public bool IsAvailable()
		{
			return this.BillerReady;
		}

		/// <summary>
		/// Expects a global identifier: it is mapped to the platform id for Unibill, while
		/// ItemDefinitionsDictionary is indexed by the global id itself, so the id must be a key
		/// there.
		/// </summary>
		public void Buy(string globalItemIdentifier)
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "Buy: " + globalItemIdentifier + "/" + GetPlatformItemIdentifier(globalItemIdentifier));
            }
			
			// SendSuccessWhenBuyingNonConsumableAndAlreadyKnown:
			// If we are using a NonConsumable, we can check if we already had a successful transaction (because those items
			// are remembered). If there is a record, we do not need to open the dialogue again.
			if(this.Settings.SendSuccessWhenBuyingNonConsumableAndAlreadyKnown == true)
			{
				String platformItemIdentifier = this.Settings.GetPlatformItemIdentifier(globalItemIdentifier);
                PurchasableItem platformItem = Unibiller.GetPurchasableItemById(platformItemIdentifier);
				Item item = this.FromPurchasableItem(platformItem);
				
				// The shortcut delivers only non-consumables with a recorded purchase count above
				// zero, skipping both the store dialogue and verification.
				if((Unibiller.GetPurchaseCount(platformItemIdentifier) > 0) && (item.Type == ItemType.NonConsumable))
				{
					this.Settings.InvokePurchaseAndVerificationSucceeded(item);
					return;
				}
			}

			Unibiller.initiatePurchase(this.GetPlatformItemIdentifier(globalItemIdentifier), this.Settings.ItemDefinitionsDictionary[globalItemIdentifier].DeveloperSecret);
		}

		public void Restore()
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "Restore");
			}

			if(this.Settings.ClearDatabaseBeforeRestore == true)
			{
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					CalbeVio.Logging.Logging.Log(this, "Restore ... clearing DB");
                }

		    Unibiller.clearTransactions();
			}

            // The outcome arrives through the onTransactionsRestored handler registered in
            // RegisterSettings.
            Unibiller.restoreTransactions();
        }

		/// <summary>
		/// Replaces all persisted state with the given lists, and a null list clears it. Pending
		/// transactions are replayed now if the biller is ready, or deferred to HandleBillerReady.
		/// </summary>
		public void InjectPersistentState(List<List<String>> state)
		{
			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				String listDebug = String.Empty;
				if(state != null)
				{
					foreach(List<String> l in state)
					{
						listDebug += "/" + l.Count;
					}
				}
				CalbeVio.Logging.Logging.Log(this, "injectPersistentState " + listDebug);
			}

			this.PersistentState.injectState(state);

			if(this.BillerReady == true)
			{
				this.InvokePendingTransactions();
			}
			else
			{
				this.InvokePendingOnReady = true;
            }
        }

		/// <summary>
		/// Hands the current state to Settings as four string lists for the game to store;
		/// InjectPersistentState reads the same shape back.
		/// </summary>
		protected void SavePersistentState()
		{
			List<List<String>> states;
			this.PersistentState.ExtractState(out states);
			this.Settings.InvokePersistRequested(states);
        }

		/// <summary>
		/// Consumables are delivered at most once per transaction id: an id already paid out is
		/// ignored, and after delivery the id is recorded and saved. Non-consumables have no such
		/// guard.
		/// </summary>
		protected void InvokePurchaseAndVerificationSucceeded(Item item, String transactionId)
		{
			if((item.Type == ItemType.Consumable) && (this.PersistentState.IsConsumableAlreadyPaidOut(transactionId) == true))
			{
				if(CalbeVio.Logging.Logging.IsDebugging)
				{
					CalbeVio.Logging.Logging.Log(this, "InvokePurchaseSucceeded: do not deliver " + item.Identifier +", as already paid out.");
				}
				return;
			}

			this.Settings.InvokePurchaseAndVerificationSucceeded(item);
			this.LogIAPSuccess(transactionId, item);

			// tell persistent state, that we payed out
			if(item.Type == ItemType.Consumable)
			{
				this.PersistentState.ConsumableWasPaidOut(transactionId);
				this.SavePersistentState();
            }
        }

		/// <summary>
		/// Analytics is optional; each of the four loggers returns at once when Settings has no
		/// AnalyticsHandler.
		/// </summary>
		private void LogIAPSuccess(String transactionId, Item item)
		{
			if(this.Settings.AnalyticsHandler == null)
			{
				return;
			}
			
			// Analytics receives the global identifier, mapped back from the platform id held in
			// the Item.
			String globalItemId = this.Settings.GetGlobalItemIdentifier(item.Identifier);
			this.Settings.AnalyticsHandler.LogInAppPurchase(transactionId, item.Description, globalItemId);
			this.Settings.AnalyticsHandler.LogEvent("iap.succeeded", transactionId, item.Identifier + "/" + globalItemId);
    }
		
		private void LogIAPCracked(String transactionId, Item item, String verificationResult)
		{
			if(this.Settings.AnalyticsHandler == null)
			{
				return;
			}

			this.Settings.AnalyticsHandler.LogEvent("iap.cheat", transactionId, item.Identifier + "/" + verificationResult);
		}
		
		private void LogIAPVerificationProblem(String transactionId, Item item, String message)
		{
			if(this.Settings.AnalyticsHandler == null)
			{
				return;
			}

			this.Settings.AnalyticsHandler.LogEvent("iap.verificationError", transactionId, item.Identifier + "/" + message);
		}

		private void LogIAPFailed(Unibill.PurchaseFailedEvent anEvent)
		{
			if(this.Settings.AnalyticsHandler == null)
			{
				return;
			}

			// Failures are logged under the platform item id in the place of a transaction id.
			this.Settings.AnalyticsHandler.LogEvent("iap.failed", anEvent.PurchasedItem.Id, anEvent.Reason + "/" + anEvent.Message);
		}
	}
}
