using CalbeVio.Ads.Rewards.Kiip;

namespace CalbeVio.Ads.Rewards
{
	/// <summary>
	/// Reward Types. Note that further types have to be 
	/// added in RewardSingletonBase, too
	/// </summary>
	public enum RewardTypes
	{
		Kiip,
	}

	/// <summary>
	/// Reward type extension.
	/// Note that this depends on the enum as well as the
	/// RewardSingletonBase
	/// </summary>
	static class RewardTypesExtension
	{
		/// <summary>
		/// New enum values need a case here and in IsInstantiated; an unlisted value gives null.
		/// </summary>
		public static IRewardSingleton GetReward(this RewardTypes rewardType)
		{
			switch (rewardType)
			{
				//CASES
				case RewardTypes.Kiip:
					return KiipSingleton.Instance;
			}

			return null;
		}

		public static bool IsInstantiated(this RewardTypes rewardType)
		{
			switch (rewardType)
			{
				//CASES
				case RewardTypes.Kiip:
					return KiipSingleton.HasInstance;
			}
			return false;
		}
	}
}
