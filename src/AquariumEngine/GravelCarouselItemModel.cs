/*
 * Shows a scaled 3D preview of a gravel prototype inside a carousel item and writes the selected
 * gravel's name and premium flag to UI bindings. ApplyToUIItem removes the item's earlier preview
 * before building a new one and records the new holder for later removal.
 */
using CalbeVio.MyLake3D.UI;
using CalbeVio.UI.Scrolling;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AquariumEngine
{
	public class GravelCarouselItemModel : CarouselItemModel
	{
		public GravelPrototype prototype;

		public GravelCarouselItemModel(GravelPrototype prototype)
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
			RemoveFromUIItem(carouselItem);

			var g = new GameObject();
			g.transform.SetParent(carouselItem.RectTransform, false);
			
			var uiModel = prototype.GetUIModel();
			MeshFilter meshFilter = uiModel.GetComponentInChildren<MeshFilter>();
			
			uiModel.transform.SetParent(g.transform, false);
			var size = carouselItem.GetSize();
			// Uses the found mesh's own bounds, so transforms between the UI model and that mesh
			// are left out of the fit.
			var bounds = meshFilter.sharedMesh.bounds;
			// Only width and height limit the scale: item 200x100 with bounds 4x1 gives min(50,
			// 100) = 50.
			float f = Mathf.Min(size.x/bounds.size.x, size.y/bounds.size.y);
			uiModel.transform.localScale = Vector3.one*f;

			// Unlike decorations, the model stays centred rather than lifted by its lowest point.
			uiModel.transform.localPosition = new Vector3(0f, 0f, -300f);
			
			
			carouselItem.name = prototype.name;
			RememberGameObject(carouselItem, g);
			
		}
		
		public void RefreshAfterChange()
		{
			UIInterface.GetBindingCustomizeGravelSelectedGravelName().AsWritable().DataValue = prototype.prototypeName;
			UIInterface.GetBindingCustomizeGravelSelectedGravelIsPremium().AsWritable().DataValue = prototype.isPremium;
		}

	}
}
