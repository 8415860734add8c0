/*
 * Fills a carousel slot with a native ad in place of regular content. ApplyToUIItem clears
 * anything attached earlier, then parents a fresh ad from the ad manager under the item. It
 * records the ad and hides the item's logic-only objects. RemoveFromUIItem destroys the recorded
 * objects and shows those objects again. Clicks are forwarded to each recorded NativeAd.
 */
using UnityEngine;
using CalbeVio.UI.Scrolling;
using CalbeVio.Singleton;
using CalbeVio.MyLake3D.UI.Ads;

namespace CalbeVio.MyLake3D.UI.Scrolling
{
	public class NativeAdCarouselItemModel : CarouselItemModel
	{
		public override string ToString()
		{
			return string.Format("[NAItemModel]");
		}

		public override void RemoveFromUIItem(CarouselItem carouselItem)
		{
			foreach (GameObject go in GetGameObjects(carouselItem))
			{
				Object.Destroy(go);
			}
			ForgetGameObjects(carouselItem);

			// show the logic game objects again, if they exist
			if (carouselItem.OnlyNeededByLogic != null)
			{
				carouselItem.OnlyNeededByLogic.SetActive(true);
			}
		}

		public override void ApplyToUIItem(CarouselItem carouselItem)
		{
			// Clearing first stops re-applying to the same item from stacking a second ad.
			RemoveFromUIItem(carouselItem);

			NativeAd nativeAd = Singleton<Manager>.Instance.GetNewCarouselNativeAd();
			// Passing false keeps the ad's local transform values under the item instead of its
			// world position.
			nativeAd.transform.SetParent(carouselItem.RectTransform, false);
			nativeAd.gameObject.SetActive(true);
			RememberGameObject(carouselItem, nativeAd.gameObject);

			// also, disable the logic game objects if they exist
			if (carouselItem.OnlyNeededByLogic != null)
			{
				carouselItem.OnlyNeededByLogic.SetActive(false);
			}
		}

		public override bool ShouldBeIgnoredByLogic()
		{
			return true;
		}

		public override void OnClick(CarouselItem carouselItem)
		{
			foreach (GameObject go in GetGameObjects(carouselItem))
			{
				// Recorded objects without a NativeAd component are skipped.
				NativeAd nativeAd = go.GetComponent<NativeAd>();
				if (nativeAd != null)
				{
					nativeAd.InvokeClick();
				}
			}
		}
	}
}
