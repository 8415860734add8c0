/*
 * Float constants for 2π (about 6.2831855), π/2 and 3π/2, each computed in double and then rounded
 * to float.
 */
using System;

namespace CalbeVio
{
	public static class BBConstants
	{
		public const float PI2		= (float)(2.0 * Math.PI);
		public const float PIdiv2	= (float)(Math.PI / 2.0);
		public const float PI3div2	= (float)((3.0 * Math.PI) / 2.0);
	}
}
