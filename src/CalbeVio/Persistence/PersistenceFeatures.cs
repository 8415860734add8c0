/*
 * Flags that describe what a persistence backend supports or needs: delete-all, which session
 * calls are required, their side effects, and when Delete and Exists may be used.
 */
using System;

namespace CalbeVio.Persistence
{
	[Flags]
	public enum PersistenceFeatures
	{
		/// <summary>
		/// Values are distinct powers of two, so test with (features &amp; flag) != 0; None is 0
		/// and never passes that test.
		/// </summary>
		None = 0,
		DeleteAllSupported = 1,
		StartLoadRequired = 2,
		StartSaveRequired = 4,
		EndSaveRequired = 8,
		StartSaveClearsData = 16,
		EndSavePerformsWrite = 32,
		EndSaveRequiresAdditionalPostAction = 64,
		StartLoadRequiresAdditionalPreAction = 128,
		DeleteSupportedAllTimes = 256,
		DeleteSupportedWhileSaving = 512,
		DeleteSupportedWhileLoading = 1024,
		ExistsSupportedAllTimes = 2048,
		ExistsSupportedWhileSaving = 4096,
		ExistsSupportedWhileLoading = 8192,
	}
}
