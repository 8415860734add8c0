/*
 * Keeps the billing bookkeeping that has to survive restarts: the transaction ids of consumables
 * already delivered, and the pending receipts awaiting verification, each with a try count.
 * BillingHandler stores a receipt as pending before verifying, removes it once the server answers,
 * and drops entries whose count exceeds MaxValidationTries. ExtractState and injectState convert
 * this state to and from four parallel string lists, which the game persists between sessions.
 */
using System;
using System.Collections.Generic;

namespace CalbeVio.Billing
{
	public class BillingPersistentState
	{
		/// <summary>
		/// Only added to here or replaced wholesale by injectState, so IsConsumableAlreadyPaidOut
		/// stays accurate across sessions.
		/// </summary>
		protected List<String> ConsumableTransactionsPaidOut;
        /// <summary>
        /// Holds at most one entry per receipt and item id pair, as StoreAsPending enforces.
        /// </summary>
        protected List<TransactionPersistentState> PendingTransactions;

		/// <summary>
		/// The default of 100 applies until BillingHandler copies the limit from its settings.
		/// </summary>
		public BillingPersistentState(int maxValidationTries = 100)
		{
			this.ConsumableTransactionsPaidOut = new List<String>();
			this.PendingTransactions = new List<TransactionPersistentState>();
			this.MaxValidationTries = maxValidationTries;
		}

		public int MaxValidationTries
		{
			get;
			set;
		}

		/// <summary>
		/// Returns new objects, so callers can iterate while the live list changes; counts must be
		/// raised through IncreaseValidationCount, not through the copies.
		/// </summary>
		public List<TransactionPersistentState> GetPendingTransactionsAsFullCopy()
		{
			List<TransactionPersistentState> copy = new List<TransactionPersistentState>(this.PendingTransactions.Count);
			foreach(TransactionPersistentState state in this.PendingTransactions)
			{
				copy.Add(new TransactionPersistentState(state.ResultFromUnibill, state.ItemId, state.ValidationCount));
            }
			return copy;
        }

		public bool IsConsumableAlreadyPaidOut(String transactionId)
		{
			return this.ConsumableTransactionsPaidOut.Contains(transactionId);
        }

		public void ConsumableWasPaidOut(String transactionId)
		{
			this.ConsumableTransactionsPaidOut.Add(transactionId);
        }

		/// <summary>
		/// New entries start with a count of 1; a duplicate receipt and item pair is ignored and
		/// keeps its existing count.
		/// </summary>
		public void StoreAsPending(String resultFromUnibill, String itemId)
		{
			if(this.GetStoredAsPending(resultFromUnibill, itemId) == null)
			{
				this.PendingTransactions.Add(new TransactionPersistentState(resultFromUnibill, itemId, 1));
            }
        }

		/// <summary>
		/// Returns false and changes nothing when no matching entry exists.
		/// </summary>
		public bool IncreaseValidationCount(String resultFromUnibill, String itemId)
		{
			TransactionPersistentState state = this.GetStoredAsPending(resultFromUnibill, itemId);
			if(state != null)
			{
				state.IncreaseValidationCount();
			}

			return (state != null);
		}

		/// <summary>
		/// Removes every matching entry; stepping i back after RemoveAt keeps the element that
		/// shifts into slot i from being skipped.
		/// </summary>
		public void RemoveAsPending(String resultFromUnibill, String itemId)
		{
			for(int i = 0; i < this.PendingTransactions.Count; i++)
            {
				TransactionPersistentState state = this.PendingTransactions[i];
				if(state.IsConsideredSame(resultFromUnibill, itemId))
				{
					this.PendingTransactions.RemoveAt(i);
					i--;
                }
            }
        }

		protected TransactionPersistentState GetStoredAsPending(String resultFromUnibill, String itemId)
		{
			for(int i = 0; i < this.PendingTransactions.Count; i++)
            {
				TransactionPersistentState state = this.PendingTransactions[i];
            
				if(state.IsConsideredSame(resultFromUnibill, itemId))
				{
					return state;
				}
			}

			return null;
        }

		// restores state from an IAP state object
		public void injectState(List<List<String>> state)
		{
			// Clearing first means a null state leaves everything empty.
			this.ConsumableTransactionsPaidOut.Clear();
			this.PendingTransactions.Clear();

			if(state == null)
			{
				return;
			}

			// convert from save format back to list format
			List<String> consumableTransactionsPaidOut = (state.Count > 0) ? state[0] : new List<String>(0);
			List<String> pendingValidatedReceipts = (state.Count > 1) ? state[1] : new List<String>(0);
			List<String> pendingValidatedReceiptIds = (state.Count > 2) ? state[2] : new List<String>(0);
			List<String> pendingValidatedReceiptsValidationCount = (state.Count > 3) ? state[3] : new List<String>(0);

			this.ConsumableTransactionsPaidOut.AddRange(consumableTransactionsPaidOut);
			// Rebuilds entries only up to the shortest of lists 1 to 3; for example, 3 receipts, 3
			// ids and 2 counts give 2 entries.
			for(int i = 0; (i < pendingValidatedReceipts.Count) && (i < pendingValidatedReceiptIds.Count) && (i < pendingValidatedReceiptsValidationCount.Count); i++)
			{
				int validationCount;
				// An unparsable count such as 'x' falls back to 1.
				if(Int32.TryParse(pendingValidatedReceiptsValidationCount[i], out validationCount) == false)
				{
					validationCount = 1;
				}
				this.PendingTransactions.Add(new TransactionPersistentState(pendingValidatedReceipts[i], pendingValidatedReceiptIds[i], validationCount));
			}

			// Applies the current MaxValidationTries, so entries saved over the limit are
			// discarded on load.
			this.RemovePendingTransactionsAfterSomeTries();
		}

		// given the persistent state, its state is extracted and stored in persistent medium. In order to persist it we extract it here
		public void ExtractState(out List<List<String>> state)
		{
			// Builds four parallel lists in the order injectState reads them, with counts written
			// as decimal strings.
			List<String> consumableTransactionsPaidOut = new List<String>();
			List<String> pendingValidatedReceipts = new List<String>();
			List<String> pendingValidatedReceiptIds = new List<String>();
			List<String> pendingValidatedReceiptsValidationCount = new List<String>();

			consumableTransactionsPaidOut.AddRange(this.ConsumableTransactionsPaidOut);
			foreach(TransactionPersistentState transactionState in this.PendingTransactions)
			{
				pendingValidatedReceipts.Add(transactionState.ResultFromUnibill);
				pendingValidatedReceiptIds.Add(transactionState.ItemId);
				pendingValidatedReceiptsValidationCount.Add(transactionState.ValidationCount.ToString());
			}

			// WARNING: Make sure to extract it the same way later in 'injectState'
			state = new List<List<String>>(4);
			state.Add(consumableTransactionsPaidOut);
			state.Add(pendingValidatedReceipts);
			state.Add(pendingValidatedReceiptIds);
			state.Add(pendingValidatedReceiptsValidationCount);
        }

        /// <summary>
        /// Drops entries whose count is strictly greater than MaxValidationTries: with a limit of
        /// 100, an entry at 100 stays and one at 101 goes. Matches are collected first because
        /// removing from a list inside its foreach would throw.
        /// </summary>
        public void RemovePendingTransactionsAfterSomeTries()
		{
			// find them
			List<TransactionPersistentState> failedPendingTransactions = new List<TransactionPersistentState>();
			foreach(TransactionPersistentState pendingTransaction in this.PendingTransactions)
			{
				if(pendingTransaction.ValidationCount > this.MaxValidationTries)
				{
					failedPendingTransactions.Add(pendingTransaction);
				}
			}

			// kill them
			foreach(TransactionPersistentState failedPendingTransaction in failedPendingTransactions)
			{
				this.PendingTransactions.Remove(failedPendingTransaction);
			}

			if(CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "RemovePendingTransactionsAfterSomeTries: " + failedPendingTransactions.Count);
			}
		}
	}
}
