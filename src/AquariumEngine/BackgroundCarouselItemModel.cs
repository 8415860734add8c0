/*
 * Builds the carousel entry for one background prototype. It puts the prototype's UI model under
 * the carousel item, scales it to fit, and remembers the container so a later apply or remove can
 * destroy it. RefreshAfterChange sends the prototype's name and premium flag to UI bindings.
 */
using UnityEngine;
using CalbeVio.UI.Scrolling;
using CalbeVio.MyLake3D.UI;

namespace AquariumEngine
{
	public class BackgroundCarouselItemModel : CarouselItemModel
	{
		public BackgroundPrototype prototype;

		public BackgroundCarouselItemModel(BackgroundPrototype prototype)
		{
			this.prototype = prototype;
		}

		public override string ToString()
		{
			return prototype.name;
		}

		public override void RemoveFromUIItem(CarouselItem carouselItem)
		{
			foreach(GameObject go in GetGameObjects(carouselItem))
			{
				Object.Destroy(go);
			}
			ForgetGameObjects(carouselItem);
		}

		public override void ApplyToUIItem(CarouselItem carouselItem)
		{
			// Clears objects left by an earlier apply, so reusing a carousel item never stacks two
			// models.
			RemoveFromUIItem(carouselItem);
			  
			GameObject go = new GameObject();
			go.transform.SetParent(carouselItem.RectTransform, false);

			GameObject m = prototype.GetUIModel();
			MeshFilter mf = m.GetComponentInChildren<MeshFilter>();
			m.transform.SetParent(go.transform, false);
			
			Vector2 size = carouselItem.GetSize();
			Bounds bound = mf.sharedMesh.bounds;
			// The smaller ratio gives a uniform fit. For an item of 200x100 with mesh bounds of
			// 4x1, min(50, 100) = 50, so the mesh fills the width.
			float scale = Mathf.Min(size.x / bound.size.x, size.y / bound.size.y);
			m.transform.localScale = Vector3.one * scale;
			
			m.transform.localPosition = new Vector3 (0, 0, -300);
			carouselItem.name = prototype.name;
			RememberGameObject(carouselItem, go);
		}

		public void RefreshAfterChange()
		{	
			UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundName().AsWritable().DataValue = prototype.prototypeName;
			UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundIsPremium().AsWritable().DataValue = prototype.isPremium;
		}
	}
}
