/*
 * Shows a scaled 3D preview of a decoration prototype inside a carousel item and publishes the
 * selected decoration's details to UI bindings. ApplyToUIItem clears the item's earlier preview,
 * then parents, scales and places a fresh one, recording its holder so the next removal destroys
 * it.
 */
using CalbeVio.MyLake3D.UI;
using CalbeVio.UI.Scrolling;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AquariumEngine
{
	/// <summary>
	/// A carousel item model that makes it possible to customize with decorations.    
	/// </summary>
	public class DecoCarouselItemModel: CarouselItemModel
	{
		public DecorationPrototype prototype;

		public DecoCarouselItemModel(DecorationPrototype prototype)
		{
			this.prototype = prototype;
		}

		public override string ToString()
		{
			return prototype.name;
		}

		public override void RemoveFromUIItem(CarouselItem carouselItem)
		{
			foreach (GameObject g in GetGameObjects(carouselItem))
				UnityEngine.Object.Destroy(g);
			ForgetGameObjects(carouselItem);
		}

		/// <summary>
		/// The UI model should never rely on data in the UI item so that we can introduce caching easily.
		/// </summary>
		public override void ApplyToUIItem(CarouselItem carouselItem)
		{
			// Clearing first keeps repeated applies from stacking previews in one item.
			RemoveFromUIItem(carouselItem);
			
			var g = new GameObject();
			g.transform.SetParent(carouselItem.RectTransform, false);
			
			var uiModel = prototype.GetUIModel();
			var d = uiModel.GetComponent<DecorationPreview>();
			// Starting from a unit cube at the origin keeps every fitted bounds axis at least one
			// unit long.
			var b = new Bounds(Vector3.zero, Vector3.one);
			foreach (Renderer renderer in d.renderers)
			{
				b.Encapsulate(renderer.bounds);
			}
			uiModel.transform.SetParent(g.transform, false);
			
			var size = carouselItem.GetSize();
			// Takes the tightest of width over depth, width over width and height over height;
			// item 200x100 with bounds 4x2x5 gives min(40, 50, 50) = 40.
			float f = Mathf.Min(size.x/b.size.z, Mathf.Min(size.x / b.size.x, size.y / b.size.y));
			uiModel.transform.localScale = Vector3.one * f;
			
			// Lifts the scaled lowest point to 20% of the item height above its bottom edge:
			// height 100, minYPoint -1, f 40 gives -50 + 40 + 20 = 10.
			uiModel.transform.localPosition = new Vector3(0f, -size.y*0.5f-d.minYPoint*f+size.y*0.2f, -300f);
			
			carouselItem.name = prototype.name;
			RememberGameObject(carouselItem, g);
		}

		// change the ui to reflect changes to theis
		public void RefreshAfterChange()
		{
			UIInterface.GetBindingCustomizeDecoSelectedDecoName().AsWritable().DataValue = prototype.prototypeName;
			UIInterface.GetBindingCustomizeDecoSelectedFishCountInTank().AsWritable().DataValue = Aquarium.currentAquarium.GetDecoCountByPrototype(prototype);
			UIInterface.GetBindingCustomizeDecoOverallMaxCountInTank().AsWritable().DataValue = 10;
			UIInterface.GetBindingCustomizeDecoOverallCountInTank().AsWritable().DataValue = Aquarium.currentAquarium.curDecorationCount;
			UIInterface.GetBindingCustomizeDecoSelectedDecoIsPremium().AsWritable().DataValue= prototype.isPremium;
		}
	}
}
