/*
 * Component on each carousel entry. It caches its RectTransform, LayoutElement and CanvasGroup
 * lookups and shows a CarouselItemModel. Assigning Model detaches the old model with
 * RemoveFromUIItem before attaching the new one with ApplyToUIItem. GetSize, IsInView and
 * GetPositionInHolder measure the entry with the calling carousel's axis methods, relative to its
 * CarouselItemHolder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.Scrolling
{
    /// <summary>
    /// These attributes make Unity add the two components, so the getters below find them.
    /// </summary>
    [RequireComponent(typeof(LayoutElement))]
    [RequireComponent(typeof(CanvasGroup))]
    public class CarouselItem : MonoBehaviour
    {
        #region Getter
        private bool _RectTransformInited;
        private RectTransform _RectTransform;
        public RectTransform RectTransform
        {
            get
            {
                // The flag makes the lookup run once, even when it found nothing.
                if (!_RectTransformInited)
                {
                    _RectTransform = GetComponent<RectTransform>();
                    _RectTransformInited = true;
                }
                return _RectTransform;
            }
        }

        private bool _LayoutElementInited;
        private LayoutElement _LayoutElement;
        public LayoutElement LayoutElement
        {
            get
            {
                if (!_LayoutElementInited)
                {
                    _LayoutElement = GetComponent<LayoutElement>();
                    _LayoutElementInited = true;
                }
                return _LayoutElement;
            }
        }

        private bool _CanvasGroupInited;
        private CanvasGroup _CanvasGroup;
        public CanvasGroup CanvasGroup
        {
            get
            {
                if (!_CanvasGroupInited)
                {
                    _CanvasGroup = GetComponent<CanvasGroup>();
                    _CanvasGroupInited = true;
                }
                return _CanvasGroup;
            }
        }
        #endregion

        protected CarouselItemModel _Model;
        public CarouselItemModel Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Assigning the current model again does nothing; null only detaches.
                if (_Model != value)
                {
                    if (_Model != null)
                    {
                        _Model.RemoveFromUIItem(this);
                    }
                    _Model = value;
                    if (_Model != null)
                    {
                        _Model.ApplyToUIItem(this);
                    }
                }
            }
        }

        public Vector2 GetSize()
        {
            Rect rect = RectTransform.rect;
            float width = rect.width;
            float height = rect.height;
            // Zero extents fall back to the layout minimums: a 0 × 80 rect with minWidth 120 gives
            // (120, 80).
            if (width == 0)
            {
                width = LayoutElement.minWidth;
            }
            if (height == 0)
            {
                height = LayoutElement.minHeight;
            }

            return new Vector2(width, height);
        }

        public bool IsInView(Carousel carouselScroll)
        {
            float posInHolder = GetPositionInHolder(carouselScroll);
            // The item counts as visible within half an item of the view. ChildSize 100 and a
            // 400-unit view give -50 <= pos < 450 horizontally, and -450 < pos <= 50 vertically,
            // where positions run negative.
            if (!carouselScroll.IsVertical())
            {
                return posInHolder >= (-carouselScroll.ChildSize / 2f)
                && posInHolder < (carouselScroll.ChildSize / 2f + carouselScroll.GetSize(carouselScroll.RectTransform))
                ;
            }
            return posInHolder <= (carouselScroll.ChildSize / 2f) && posInHolder > (-carouselScroll.ChildSize / 2f - carouselScroll.GetSize(carouselScroll.RectTransform));
        }

        public float GetPositionInHolder(Carousel carouselScroll)
        {
            // Position relative to the holder, measured by the carousel's subclass.
            return carouselScroll.GetPos(RectTransform, carouselScroll.CarouselItemHolder.RectTransform);
        }

        public GameObject OnlyNeededByLogic;
    }
}
