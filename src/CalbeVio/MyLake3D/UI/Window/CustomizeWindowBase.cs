/*
 * Drives two carousels, a horizontal one for landscape and a vertical one for portrait, filled
 * from the same subclass model list, and keeps only the one for the current orientation populated
 * and visible. CustomInit finds both carousels, fills the active one at GetInitialModel and
 * subscribes to orientation, centre-change and screen-cover events, which CustomDestroy removes.
 * On an orientation flip the newly shown carousel starts at the item centred in the other, and on
 * close the centred model goes to SetInitialModel.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI.Events;
using CalbeVio.UI.Scrolling;
using UnityEngine;
using CalbeVio.UI.Window;
using CalbeVio.UI;

namespace CalbeVio.MyLake3D.UI.Window
{
    public abstract class CustomizeWindowBase : CalbeVio.UI.Window.Window
    {
        [SerializeField]
        private GameObject PanelHorizontal;
        [SerializeField]
        private GameObject PanelVertical;

        /// <summary>
        /// Set once a carousel has its model and effect handler, so later activations only reset
        /// and snap and the handler is added once per carousel.
        /// </summary>
        private bool HorizontalInitialized;
        private bool VerticalInitialized;

        private HorizontalCarousel HorizontalCarousel;
        private VerticalCarousel VerticalCarousel;

        private object CoveringWindow;

        protected CustomizeWindowBase() : base()
        {
        }

        /// <summary>
        /// Scales and fades an item from distanceFromCenter; NaN is treated as 0 and a negative
        /// value leaves the item as it was.
        /// </summary>
        private void ItemEffectHandler(CarouselItem item, float distanceFromCenter)
        {
            float distance = distanceFromCenter;

            if (float.IsNaN(distance))
            {
                distance = 0f;
            }

            if (distance >= 0f)
            {
                // The square root, clamped to 0.2..1, sets both scale and alpha: 0.25 gives 0.5,
                // 0.01 gives 0.1 raised to 0.2, and 4 gives 2 capped at 1.
                float scale = Mathf.Clamp(Mathf.Sqrt(distance), 0.2f, 1f);
                item.RectTransform.localScale = new Vector3(scale, scale, scale);
                item.CanvasGroup.alpha = scale;
            }
        }

        /// <summary>
        /// Only the horizontal carousel's changes in landscape, with a non-null item, reach the
        /// subclass, so the carousel not in use is ignored.
        /// </summary>
        private void ChildInCenterChangedHorizontal(CarouselItem item)
        {
            if (Singleton<UIManager>.Instance.IsLandscape() && item != null)
            {
                ChildInCenterChangedInternal(item);
            }
        }

        private void ChildInCenterChangedVertical(CarouselItem item)
        {
            if (!Singleton<UIManager>.Instance.IsLandscape() && item != null)
            {
                ChildInCenterChangedInternal(item);
            }
        }

        protected abstract void ChildInCenterChangedInternal(CarouselItem item);
        protected abstract void ChildInCenterChangedVerticalInternal(CarouselItem item);

        /// <summary>
        /// Ignores the landscape argument and asks UIManager again.
        /// </summary>
        private void OrientationChanged(bool landscape)
        {
            CarouselItem childInCenterVertical = VerticalCarousel.ChildInCenterLastFrame;
            CarouselItem childInCenterHorizontal = HorizontalCarousel.ChildInCenterLastFrame;

            // Both centres are captured first and then cross over: the horizontal carousel starts
            // at the vertical one's centred model and vice versa, and a null centre passes null as
            // the start.
            InitOrResetHorizontalIfRequired(childInCenterVertical != null ? childInCenterVertical.Model : null);
            InitOrResetVerticalIfRequired(childInCenterHorizontal != null ? childInCenterHorizontal.Model : null);

            // The carousel that has just been hidden is emptied after the visible one is set up.
            if (Singleton<UIManager>.Instance.IsLandscape())
            {
                VerticalCarousel.ClearAllItems();
            }
            else
            {
                HorizontalCarousel.ClearAllItems();
            }
        }

        /// <summary>
        /// In landscape, the first call gives the horizontal carousel the model list starting at
        /// modelStart and registers ItemEffectHandler; later calls reset and snap to modelStart. In
        /// portrait only the panel is switched off.
        /// </summary>
        private void InitOrResetHorizontalIfRequired(CarouselItemModel modelStart)
        {
            bool isLandscape = Singleton<UIManager>.Instance.IsLandscape();

            if (isLandscape == true)
            {
                if (HorizontalInitialized == false)
                {
                    HorizontalCarousel.SetModel(GetModel(), modelStart);
                    HorizontalCarousel.CarouselItemHolder.AddItemEffectHandler(ItemEffectHandler);
                    HorizontalInitialized = true;
                }
                else
                {
                    HorizontalCarousel.ResetInitialModelAndSnapToIt(modelStart);
                }
            }
            PanelHorizontal.SetActive(isLandscape);
        }

        private void InitOrResetVerticalIfRequired(CarouselItemModel modelStart)
        {
            bool isLandscape = Singleton<UIManager>.Instance.IsLandscape();

            if (isLandscape == false)
            {
                if (VerticalInitialized == false)
                {
                    VerticalCarousel.SetModel(GetModel(), modelStart);
                    VerticalCarousel.CarouselItemHolder.AddItemEffectHandler(ItemEffectHandler);
                    VerticalInitialized = true;
                }
                else
                {
                    VerticalCarousel.ResetInitialModelAndSnapToIt(modelStart);
                }
            }
            PanelVertical.gameObject.SetActive(!isLandscape);
        }

        protected override void CustomInit()
        {
            base.CustomInit();

            // One start model is fetched and passed to both init calls; only the call matching the
            // orientation uses it.
            CarouselItemModel modelStart = GetInitialModel();

            // The carousels must be found before the init calls, which dereference them.
            HorizontalCarousel = this.GetComponentInChildren<HorizontalCarousel>();
            VerticalCarousel = this.GetComponentInChildren<VerticalCarousel>();

            InitOrResetHorizontalIfRequired(modelStart);
            InitOrResetVerticalIfRequired(modelStart);

            UIManager uimanager = Singleton<UIManager>.Instance;
            if (uimanager != null)
            {
                uimanager.OnOrientationChanged += OrientationChanged;
            }

            HorizontalCarousel.OnChildInCenterChanged += ChildInCenterChangedHorizontal;
            VerticalCarousel.OnChildInCenterChanged += ChildInCenterChangedVertical;

            EventManager em = Singleton<EventManager>.Instance;
            if (em != null)
            {
                // These events carry the window concerned as their parameter; this window
                // deactivates while another one covers the screen.
                em.AddListener("WindowManager.CoversScreenStart.NonFirst", (UnityEngine.Events.UnityAction<object>)OtherWindowCoversWholeScreen);
                em.AddListener("WindowManager.CoversScreenEnd.NonFirst", (UnityEngine.Events.UnityAction<object>)OtherWindowNotCoversWholeScreen);
            }
        }

        abstract protected List<CarouselItemModel> GetModel();

        abstract protected CarouselItemModel GetInitialModel();

        abstract protected void SetInitialModel(CarouselItemModel model);

        private void OtherWindowCoversWholeScreen(object parameter)
        {
            if (parameter != this)
            {
                gameObject.SetActive(false);
                CoveringWindow = parameter;
            }
        }

        private void OtherWindowNotCoversWholeScreen(object parameter)
        {
            if (parameter != this)
            {
                // Only the end event from the window last recorded as covering brings this window
                // back; an end event from any other window leaves it inactive.
                if (CoveringWindow == parameter)
                {
                    gameObject.SetActive(true);
                }
            }
        }

        protected override void CustomDestroy()
        {
            base.CustomDestroy();

            EventManager em = Singleton<EventManager>.Instance; 
            if (em != null)
            {
                em.RemoveListener("WindowManager.CoversScreenStart.NonFirst", (UnityEngine.Events.UnityAction<object>)OtherWindowCoversWholeScreen);
                em.RemoveListener("WindowManager.CoversScreenEnd.NonFirst", (UnityEngine.Events.UnityAction<object>)OtherWindowNotCoversWholeScreen);
            }

            UIManager uimanager = Singleton<UIManager>.Instance;
            if (uimanager != null)
            {
                uimanager.OnOrientationChanged -= OrientationChanged;
            }

            // The carousel fields are null if CustomInit never assigned them, so each is checked
            // before unsubscribing.
            if (HorizontalCarousel != null)
            {
                HorizontalCarousel.OnChildInCenterChanged -= ChildInCenterChangedHorizontal;
            }

            if (VerticalCarousel != null)
            {
                VerticalCarousel.OnChildInCenterChanged -= ChildInCenterChangedVertical;
            }
        }

        protected override void CustomOpen()
        {
            base.CustomOpen();
        }

        protected override void CustomClose()
        {
            base.CustomClose();

            UIManager uimanager = Singleton<UIManager>.Instance;

            if (uimanager != null)
            {
                // Whatever the visible carousel's GetChildModelInCenterNotIgnoredByLogic returns
                // is passed to SetInitialModel; nothing is stored when UIManager is absent.
                if (uimanager.IsLandscape() == true)
                {
                    SetInitialModel(HorizontalCarousel.GetChildModelInCenterNotIgnoredByLogic());
                }
                else
                {
                    SetInitialModel(VerticalCarousel.GetChildModelInCenterNotIgnoredByLogic());
                }
            }
        }

        protected override void CustomHide()
        {
            base.CustomHide();
        }

        protected override void CustomUnhide()
        {
            base.CustomUnhide();
        }
    }
}
