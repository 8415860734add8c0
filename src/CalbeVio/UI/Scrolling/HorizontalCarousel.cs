/*
 * Horizontal variant of Carousel. Every axis-dependent operation reads or writes the x component
 * of rects, positions and vectors, and the axis sign is 1, so positions are used as they are.
 */
using UnityEngine;

namespace CalbeVio.UI.Scrolling
{
    public class HorizontalCarousel : Carousel
    {
        public override float GetSize(RectTransform rectTransform)
        {
            return rectTransform.rect.width;
        }

        /// <summary>
        /// Returns width plus layout spacing; a zero width, such as before layout has run, falls
        /// back to the LayoutElement's minWidth. Example: width 200 and spacing 10 give 210.
        /// </summary>
        protected override float GetItemSize(CarouselItem item)
        {
            var size = item.RectTransform.rect.width;
            if (size == 0) {
                size = item.LayoutElement.minWidth;
            }
            size += CarouselItemHolder.GetItemSpacing();
            return size;
        }

        /// <summary>
        /// With a parent given, the parent's own local x is added to the child's local x.
        /// </summary>
        public override float GetPos(RectTransform rectTransform, RectTransform parent = null)
        {
            return parent == null ? rectTransform.localPosition.x : rectTransform.localPosition.x + parent.localPosition.x;
        }

        /// <summary>
        /// Only x changes; y and z are kept.
        /// </summary>
        protected override void SetPos(RectTransform rectTransform, float value)
        {
            rectTransform.localPosition = new Vector3(value, rectTransform.localPosition.y,
                rectTransform.localPosition.z);
        }

        public override bool IsVertical()
        {
            return false;
        }

        public override float GetComponent(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 MakeVector2(float val)
        {
            return new Vector2(val, 0);
        }

        protected override Vector3 ReplaceInVector3(Vector3 source, float valToReplace)
        {
            return new Vector3(valToReplace, source.y, source.z);
        }

        public override int GetMultiplier()
        {
            return 1;
        }
    }
}
