/*
 * Reasons an ad click fails: invalid or unrecognized URI, age gate, or internal.
 */
namespace ChartboostSDK
{
	public enum CBClickError
	{
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
