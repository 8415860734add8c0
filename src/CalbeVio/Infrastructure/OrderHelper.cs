/*
 * Keeps values ordered by key in a SortedList, skipping one configurable ignore key and any key
 * already present, so the first value added for a key wins. GetSortedItems returns the values in
 * ascending key order.
 */
using System.Collections;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Logging.Extensions;

namespace CalbeVio.Infrastructure
{
	public class OrderHelper<TSortKey, TValue>
    {
		/// <summary>
		/// Keys equal to this are dropped; with the first constructor it is default(TSortKey), for
		/// example 0 for int keys, so a key of 0 is never stored.
		/// </summary>
		private TSortKey IGNORE;

		public SortedList<TSortKey, TValue> List;

		public OrderHelper(IDictionary<TSortKey, TValue> elements = null) : this(default(TSortKey), elements)
		{
        }

		public OrderHelper(TSortKey ignoreKey, IDictionary<TSortKey, TValue> elements = null)
        {
			IGNORE = ignoreKey;
			List = new SortedList<TSortKey, TValue>();
			if (elements != null)
            {
				foreach (KeyValuePair<TSortKey, TValue> aElement in elements)
                {
					Add(aElement.Key, aElement.Value);
                }
            }
        }

		public void Clear()
		{
			List.Clear();
		}

		public void Add(TSortKey sortKey, TValue anObject)
        {
			if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "Add Priorities: " + sortKey + "/" + anObject);
            }
			
			if (IGNORE != null && IGNORE.Equals(sortKey))
			{
				return;
			}
			
			// A duplicate key is ignored rather than replacing the stored value, so SortedList.Add
			// never throws for duplicates here.
			if (List.ContainsKey(sortKey))
			{
				return;
			}
			
			List.Add(sortKey, anObject);
        }

		public IList<TValue> GetSortedItems()
        {
			// Returns the list's live, read-only value view, not a copy; it reflects later Add or
			// Clear calls.
			return List.Values;
        }
    }
}
