/*
 * Builds the carousel entry for one creature prototype. It fits the prototype's UI model into the
 * carousel item and remembers the container object so RemoveFromUIItem can destroy it later. The
 * size comes from the renderer of a FishVisual on the model or, if there is none, a
 * StarfishPreview. RefreshAfterChange pushes the prototype's name, its premium flag and the tank
 * counts into UI bindings.
 */
using UnityEngine;
using CalbeVio.UI.Scrolling;
using CalbeVio.MyLake3D.UI;

namespace AquariumEngine
{
	public class CreatureCarouselItemModel : CarouselItemModel
	{
		public CreaturePrototype prototype;

		public CreatureCarouselItemModel(CreaturePrototype prototype)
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
			// Clears objects left by a previous apply on this item, so models never pile up.
			RemoveFromUIItem(carouselItem);
			
			GameObject go = new GameObject();
			go.transform.SetParent(carouselItem.RectTransform, false);
			
			GameObject m = prototype.GetUIModel();
			
			// With no UI model, only the empty container is remembered, and the item name is still
			// set.
			if(m != null)
			{
				float yPos = 0;
				float scale = 1.0f;
				Vector2 size = carouselItem.GetSize();
				Bounds bound = new Bounds ();

				FishVisual fv = m.GetComponent<FishVisual>();
				if (fv != null)
				{
					bound = fv.myRenderer.bounds;
					// Moves the spine root left by half the bounds width. For example, a width of
					// 2 puts it at x = -1.
					fv.fishBones.spineRootBone.transform.localPosition = new Vector3(-bound.size.x * 0.5f, 0.0f, 0.0f);
				}
				else
				{
					StarfishPreview sp = m.GetComponent<StarfishPreview>();
					if (sp != null)
					{
						bound = sp.myRenderer.bounds;
						sp.myTransform.localPosition = new Vector3(-bound.size.x * 0.5f, 0.0f, 0.0f);
					}
				}
				scale = Mathf.Min(size.x / bound.size.x, size.y / bound.size.y);
				// Shifts the model so its bounds centre sits at y 0. A centre of 0.2 at scale 50
				// gives a yPos of -10.
				yPos = -bound.center.y * scale;
	
				m.transform.SetParent(go.transform, false);
				m.transform.localScale = Vector3.one * scale;
				m.transform.localPosition = new Vector3(0, yPos, -300);
			}
			carouselItem.name = prototype.name;
			RememberGameObject(carouselItem, go);
		}

		public void RefreshAfterChange()
		{		
			UIInterface.GetBindingCustomizeFishSelectedFishName().AsWritable().DataValue										= prototype.prototypeName;
			// Count of this prototype in the current tank, shown beside the overall count and the
			// cap below.
			UIInterface.GetBindingCustomizeFishSelectedFishCountInTank().AsWritable().DataValue 								= Aquarium.currentAquarium.GetCreatureCountByPrototype(prototype);
			UIInterface.GetBindingCustomizeFishOverallMaxCountInTank().AsWritable().DataValue									= Aquarium.maximumCreatureCount;
			UIInterface.GetBindingCustomizeFishOverallCountInTank().AsWritable().DataValue										= Aquarium.currentAquarium.curCreatureCount;
			UIInterface.GetBindingCustomizeFishSelectedFishPremium().AsWritable().DataValue 									= prototype.isPremium;
		}
	}
}
