/*
 * Result of resolving a support case: resolved, invalid code, or error.
 */
namespace CalbeVio.Support
{
	public enum ResolveSupportCaseResult
	{
		Resolved,
		InvalidCode,
		Error
	}
}
