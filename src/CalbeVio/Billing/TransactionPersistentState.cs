/*
 * One pending receipt awaiting verification, identified by receipt text and item id together, with
 * a count of validation attempts.
 */
using System;

namespace CalbeVio.Billing
{
	public class TransactionPersistentState
	{
		public TransactionPersistentState(String resultFromUnibill, String itemId, int validationCount = 1)
		{
			this.ResultFromUnibill = resultFromUnibill;
			this.ItemId = itemId;
			this.ValidationCount = validationCount;
		}

		public String ResultFromUnibill
		{
			get;
			protected set;
		}

		public String ItemId
		{
			get;
			protected set;
		}

		public int ValidationCount
		{
			get;
			protected set;
		}

		public void IncreaseValidationCount()
		{
			this.ValidationCount++;
		}

		/// <summary>
		/// An entry whose receipt or item id is null never matches, so lookups can neither find nor
		/// remove it.
		/// </summary>
		public bool IsConsideredSame(String resultFromUnibill, String itemId)
		{
			return (this.ResultFromUnibill != null) && (this.ItemId != null) && 
				this.ResultFromUnibill.Equals(resultFromUnibill) && this.ItemId.Equals(itemId);
		}
	}
}
