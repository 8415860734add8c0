/*
 * Configured item: global identifier, type, the secret passed when purchasing, and fallbacks used
 * when store texts come back empty.
 */
using System;

namespace CalbeVio.Billing
{
	public struct ItemDefinition
	{
		public String Identifier
		{
			get;
			set;
		}

		public ItemType Type
		{
			get;
			set;
		}

		public String DeveloperSecret
		{
			get;
			set;
		}

		public String FallbackTitle;
		public String FallbackDescription;
		public String FallbackPrice;
	}               
}
