/*
 * Decides from the current BuildTarget whether a component may act on this platform. Each platform
 * is allowed by its own flag or by the AnyTV or AnyDevice group flag. The checks run in order and
 * the first matching platform decides, with each TV variant tested before the device variant of
 * the same family. With the default flags every platform passes, and an unrecognised platform
 * always passes.
 */
using System;
using UnityEngine;

namespace CalbeVio.UI.General
{
	using CalbeVio.Target;

	[Serializable]
	public class PlatformRestriction
	{
		[SerializeField]
		private bool TVOS;

		[SerializeField]
		private bool iOS;

		[SerializeField]
		private bool GooglePlayDevice;

		[SerializeField]
		private bool AndroidTV;

		[SerializeField]
		private bool FireTV;

		[SerializeField]
		private bool AmazonDevice;

		[SerializeField]
		private bool AnyDevice = true;

		[SerializeField]
		private bool AnyTV = true;

		public bool IsCorrectPlatform()
		{
			if(BuildTarget.IsTVOS(false))
			{
				return this.AnyTV || this.TVOS;
			}
			else if (BuildTarget.IsIOS(false))
			{
				return AnyDevice || this.iOS;
			}
			else if (BuildTarget.IsAndroidAmazonTV(false))
			{
				return this.AnyTV || this.FireTV;
			}
			else if (BuildTarget.IsAndroidAmazonDevice(false))
			{
				return this.AnyDevice || this.AmazonDevice;
			}
			else if (BuildTarget.IsAndroidGooglePlayTV(false))
			{
				return this.AnyTV || this.AndroidTV;
			}
			else if (BuildTarget.IsAndroidGooglePlayDevice(false))
			{
				return this.AnyDevice || GooglePlayDevice;
			}
			else
			{
				// For now just say it is fine if we don't know what platform it is on.
				return true;
			}
		}
	}
}
