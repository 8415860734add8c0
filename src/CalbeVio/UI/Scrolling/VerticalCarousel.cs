/*
 * Vertical variant of Carousel, mirroring the horizontal one on the y component. Its axis sign is
 * -1, so callers that multiply by GetMultiplier turn the negative y of items laid out downward
 * into positive distances.
 */
using UnityEngine;

namespace CalbeVio.UI.Scrolling
{
    public class VerticalCarousel : Carousel
    {
        public override float GetSize(RectTransform rectTransform)
        {
            return rectTransform.rect.height;
        }

        /// <summary>
        /// Returns height plus layout spacing, falling back to the LayoutElement's minHeight while
        /// the height is still 0. Example: height 120 and spacing 8 give 128.
        /// </summary>
        protected override float GetItemSize(CarouselItem item)
        {
            var size = item.RectTransform.rect.height;
            if (size == 0) {
                size = item.LayoutElement.minHeight;
            }
            size += CarouselItemHolder.GetItemSpacing();
            return size;
        }

        /// <summary>
        /// With a parent given, the parent's own local y is added to the child's local y.
        /// </summary>
        public override float GetPos(RectTransform rectTransform, RectTransform parent = null)
        {
            return parent == null ? rectTransform.localPosition.y : rectTransform.localPosition.y + parent.localPosition.y;
        }

        protected override void SetPos(RectTransform rectTransform, float value)
        {
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, value,
                rectTransform.localPosition.z);
        }

        public override bool IsVertical()
        {
            return true;
        }

        public override float GetComponent(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 MakeVector2(float val)
        {
            return new Vector2(0, val);
        }

        protected override Vector3 ReplaceInVector3(Vector3 source, float valToReplace)
        {
            return new Vector3(source.x, valToReplace, source.z);
        }

        /// <summary>
        /// Used by the holder's center and effect calculations to flip y; for example, a child at y
        /// -300 counts as 300 along the axis.
        /// </summary>
        public override int GetMultiplier()
        {
            return -1;
        }
    }
}
