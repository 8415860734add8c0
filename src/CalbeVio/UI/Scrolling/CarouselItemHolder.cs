/*
 * Manages the children of a carousel's content object: it caches each child's CarouselItem by
 * RectTransform, finds the first or last active or visible child and the child nearest the
 * viewport center, and applies visual effects by position. UpdatePositionEffect turns each active
 * child's position along the carousel axis into a 0 to 1 closeness to the center. It passes that
 * value to a registered handler, or to a default scale-and-fade effect when none is set. Axis
 * reads (size, position, sign) come from the Carousel passed in, so one holder serves both
 * horizontal and vertical carousels. The cache is filled lazily by GetItem, and entries are
 * dropped only by RemoveItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace CalbeVio.UI.Scrolling
{
    /**
     * Holder of the carousel items.
     * Children of this must have a CarouselItem class attached with necessary configs.
     */
    public class CarouselItemHolder : MonoBehaviour
    {
        /// <summary>
        /// Only one handler is held; when it is null, DefaultItemEffectFunction is used instead.
        /// </summary>
        private Action<CarouselItem, float> OnItemEffect;

        [SerializeField] public int PoolSize = 5;

        /// <summary>
        /// Snap tuning values, exposed read-only through the properties below.
        /// </summary>
        [SerializeField] private float Snap_TimeMultiplier = 4;
        [SerializeField] private float Snap_IfVelocityLessThan = 990;
        [SerializeField] private float Snap_VelocityToNeighbor = 1000;

        public float SnapTimeMultiplier { get { return Snap_TimeMultiplier; } }
        public float SnapIfVelocityLessThan { get { return Snap_IfVelocityLessThan; } }
        public float VelocityToSnapToNeighbor { get { return Snap_VelocityToNeighbor; } }

        /// <summary>
        /// Lazily filled cache from a child RectTransform to its CarouselItem, so GetComponent runs
        /// once per child. It is keyed by transform rather than index, so entries stay valid when
        /// children are reordered.
        /// </summary>
        [NonSerialized] private Dictionary<RectTransform, CarouselItem> ChildDictionary = new Dictionary<RectTransform, CarouselItem>();

        /// <summary>
        /// Replaces any earlier handler rather than adding to it; passing null makes
        /// UpdatePositionEffect fall back to the default effect.
        /// </summary>
        public void AddItemEffectHandler(Action<CarouselItem, float> handler) {
            OnItemEffect = handler;
        }


        /// <summary>
        /// Maps closeness to center (0 at the edge, 1 at the center) to both uniform scale and
        /// alpha, via a square root clamped to [0.2, 1]. For example 0.25 gives 0.5, 0.01 gives 0.2
        /// and 1 gives 1. NaN is treated as 0, so such an item ends at the 0.2 minimum; negative
        /// input leaves the item untouched.
        /// </summary>
        private void DefaultItemEffectFunction(CarouselItem item, float distanceFromCenter)
        {
            var size = distanceFromCenter;

            if (float.IsNaN(size))
            {
                size = 0;
            }    

            if (size >= 0)
            {
                size = Mathf.Clamp(Mathf.Sqrt(size), 0.2f, 1);
                item.RectTransform.localScale = new Vector3(size, size, size);
                item.CanvasGroup.alpha = size;
            }
        }

        //
        // UI component cached getter.
        //

        private bool _RectTransformInited;
        private RectTransform _RectTransform;
        /// <summary>
        /// The flag, not a null check, records that the lookup ran, so GetComponent is called only
        /// once even if it returned null.
        /// </summary>
        public RectTransform RectTransform {
            get {
                if (!_RectTransformInited) {
                    _RectTransform = GetComponent<RectTransform>();
                    _RectTransformInited = true;
                }

                return _RectTransform;
            }
        }



        private bool _HorizontalOrVerticalLayoutGroupInited;
        private HorizontalOrVerticalLayoutGroup _HorizontalOrVerticalLayoutGroup;
        /// <summary>
        /// Cached in the same way as RectTransform; it supplies the spacing read by GetItemSpacing.
        /// </summary>
        protected HorizontalOrVerticalLayoutGroup HorizontalOrVerticalLayoutGroup {
            get {
                if (!_HorizontalOrVerticalLayoutGroupInited) {
                    _HorizontalOrVerticalLayoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
                    _HorizontalOrVerticalLayoutGroupInited = true;
                }

                return _HorizontalOrVerticalLayoutGroup;
            }
        }


        // Really should not be called during move.
        protected CarouselItem GetItem(int index)
        {
            // The cast requires every child to carry a RectTransform.
            var rectTransform = (RectTransform)RectTransform.GetChild(index);
            return GetItem(rectTransform);
        }

        /// <summary>
        /// Returns the cached component, or looks it up and caches it; a child without a
        /// CarouselItem is cached as null.
        /// </summary>
        protected CarouselItem GetItem(RectTransform rectTransform)
        {
            CarouselItem item = null;
            if (!ChildDictionary.TryGetValue(rectTransform, out item))
            {
                item = rectTransform.GetComponent<CarouselItem>();
                ChildDictionary[rectTransform] = item;
            }

            return item;
        }

        /// <summary>
        /// Scans children in sibling order and skips those whose own activeSelf is false; returns
        /// null when no child is active.
        /// </summary>
        public CarouselItem GetFirstActiveChild()
        {
            for (int i = 0; i < RectTransform.childCount; i++) {
                var item = GetItem(i);
                if (!item.gameObject.activeSelf) {
                    continue;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Same as GetFirstActiveChild, but scans from the last sibling backwards.
        /// </summary>
        public CarouselItem GetLastActiveChild()
        {
            for (int i = RectTransform.childCount - 1; i >= 0; i--) {
                var item = GetItem(i);
                if (!item.gameObject.activeSelf) {
                    continue;
                }
                return item;
            }
            return null;
        }


        /// <summary>
        /// Spacing of the holder's horizontal or vertical layout group; the carousels add it to
        /// each item's size.
        /// </summary>
        public float GetItemSpacing()
        {
            return HorizontalOrVerticalLayoutGroup.spacing;
        }


        // Remove the item entirely from the container.
        public void RemoveItem(CarouselItem item)
        {
            // Detaching the item and evicting its cache entry together keeps the dictionary from
            // holding transforms that are no longer under this holder.
            item.RectTransform.SetParent(null);
            ChildDictionary.Remove(item.RectTransform);
        }

        /// <summary>
        /// Canvases are force-updated first so that layout positions are current. The axis position
        /// is the child's local position plus the holder's, both multiplied by the carousel's sign.
        /// It is measured from half the viewport size and divided by half the viewport plus half of
        /// ChildSize. Example: viewport 800 and ChildSize 200 give center 400 and divisor 500; a
        /// child at 400 scores 1, at 150 scores 0.5, and at -100 scores 0.
        /// </summary>
        public void UpdatePositionEffect(Carousel carouselScroll)
        {
            Canvas.ForceUpdateCanvases();
            RectTransform targetRect = RectTransform;
            var parentRect = carouselScroll.RectTransform;
            float screenWidthHalf = carouselScroll.GetSize(parentRect) / 2;

            foreach (RectTransform child in RectTransform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var item = GetItem(child);
                var itemPos = carouselScroll.GetMultiplier() * carouselScroll.GetPos(child);
                var targetRectPosOnAxis = carouselScroll.GetMultiplier() * carouselScroll.GetPos(targetRect); // Get the on axis value.

                float screenWidthHalfReduced = screenWidthHalf;
                float vLinePoint = screenWidthHalfReduced;

                float finalPosOnAxis = itemPos + targetRectPosOnAxis;
                float posMarkDistance = finalPosOnAxis - vLinePoint; // Distance from the posmark.

                // ChildSize/2 slides the range so its not at 0.5, but at the edge of children.
                posMarkDistance /= vLinePoint + carouselScroll.ChildSize / 2;
                // Abs makes children on either side of the center score the same.
                posMarkDistance = Mathf.Abs(posMarkDistance);

                // Reverse the relationship to be between 0 to 1.
                // As the item gets closer to the middle, the distance should be 1.
                posMarkDistance = 1 - posMarkDistance;
                
                // Think of it as what's the ratio compared to the screen one is occupying.
                var distanceFromCenter = posMarkDistance;

                // Children farther away than the divisor come out negative and are clamped to 0,
                // so the handler always receives a value in [0, 1].
                distanceFromCenter = Mathf.Clamp01(distanceFromCenter);

                if (OnItemEffect == null)
                    DefaultItemEffectFunction(item, distanceFromCenter);
                else
                    OnItemEffect.Invoke(item, distanceFromCenter);

            }
        }

        /// <summary>
        /// Returns the first child in sibling order whose IsInView is true. With excludeInactive,
        /// inactive in-view children are skipped and the scan continues; otherwise an inactive
        /// child can be returned.
        /// </summary>
        public CarouselItem GetFirstVisibleChild(Carousel carouselScroll, bool excludeInactive = true)
        {
            for (int i = 0; i < RectTransform.childCount; i++) {
                var item = GetItem(i);
                if (item.IsInView(carouselScroll)) {
                    if (excludeInactive && !item.gameObject.activeSelf) {
                        continue;
                    }
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetFirstVisibleChild, scanning from the last sibling.
        /// </summary>
        public CarouselItem GetLastVisibleChild(Carousel carouselScroll, bool excludeInactive = true)
        {
            for (int i = RectTransform.childCount - 1; i >= 0; i--) {
                var item = GetItem(i);
                if (item.IsInView(carouselScroll)) {
                    if (excludeInactive && !item.gameObject.activeSelf) {
                        continue;
                    }
                    return item;
                }
            }
            return null;
        }

        // Get the child in center.
        public CarouselItem GetChildInCenter(
            Carousel carouselScroll,
            Direction? directionBeforeSnapping = null)
        {
            // The sign turns a vertical carousel's half-height negative, to match its downward
            // positions.
            float screenWidthHalf = carouselScroll.GetMultiplier() * carouselScroll.GetSize(carouselScroll.RectTransform) / 2;
            if (directionBeforeSnapping != null) {
                // With a pending direction, the target point shifts by half a child: Up moves it
                // back by ChildSize/2, and any other direction moves it forward. Example:
                // horizontal, width 800, ChildSize 200 and Up give 300.
                screenWidthHalf -= directionBeforeSnapping.Value.GetMultiplier() * carouselScroll.ChildSize / 2;
            }
            float closestDistance = float.MaxValue;
            CarouselItem target = null;
            for (int i = 0; i < RectTransform.childCount; i++) {
                var item = GetItem(i);
                if (!item.gameObject.activeSelf) {
                    continue;
                }
                var posInParent = item.GetPositionInHolder(carouselScroll);
                // Strict less-than keeps the earlier sibling on ties, and null is returned when no
                // child is active. Example: with target 300, items at 250 and 380 give distances
                // 50 and 80, so the first wins.
                var distanceFromCenter = Mathf.Abs(screenWidthHalf - posInParent);
                if (distanceFromCenter < closestDistance) {
                    closestDistance = distanceFromCenter;
                    target = item;
                }
            }
            return target;
        }
    }
}
