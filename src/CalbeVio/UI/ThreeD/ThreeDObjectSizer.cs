using UnityEngine;

namespace CalbeVio.UI.ThreeD
{
    /// <summary>
    /// Zoom in or out.
    /// </summary>
    public class ThreeDObjectSizer : MonoBehaviour
    {
        /// <summary>
        /// MatchMode sets x and y from the parent rect first; ZScaleMode then derives z from them,
        /// and the rotation pass may shrink all three uniformly.
        /// </summary>
        public MatchModes MatchMode;
        public ZScaleModes ZScaleMode;
        /// <summary>
        /// Margin that is not included in original scaling calculations.
        /// If x or y are negative then the margin works in the opposite way and the object is scaled
        /// below 0 so that there is enough space between the original bounds and parent bounds.
        /// </summary>
        public Vector2 FixedMargin = new Vector2(0f, 0f);
        /// <summary>
        /// In hindsight setting this doesn't make a lot of sense.
        /// </summary>
        public float FloatingMarginXY;
        public float FloatingMarginYZ;
        public float FloatingMarginXZ;

        /// <summary>
        /// Looked up once in Start; a different parent later is not picked up.
        /// </summary>
        private RectTransform ParentRectTransform;
        /// <summary>
        /// -1 never equals a real rect size, so the first check after start always counts as a
        /// change.
        /// </summary>
        private float ParentWidth = -1;
        private float ParentHeight = -1;
        private OriginalScaleInformation OriginalScaleInformation;

        private void RememberOriginalScaleIfRequired()
        {
            // The original scale is captured only once; later scaling by this component must not
            // overwrite it.
            if (OriginalScaleInformation.IsFilled())
            {
                return;
            }

            // A zero scale carries no ratio, so capture is retried on each Update until the scale
            // is non-zero.
            if (transform.localScale.sqrMagnitude != 0)
            {
                // Looks like it is already initialized, let's go
                OriginalScaleInformation.OriginalScale = transform.localScale;
            }
        }

        private void Start()
        {
            ParentRectTransform = gameObject.GetComponentInParent<RectTransform>();
            ResizeObjectIfNeeded();
        }

        /// <summary>
        /// Extra size needed when the object spins around z: the x/y diagonal scaled by the margin,
        /// minus the larger side. Example: x=3, y=4, margin 1 gives 5 - 4 = 1.
        /// </summary>
        private float GetAdditionalMagnitudeWhenRotatedXY()
        {
            if (FloatingMarginXY == 0)
            {
                return 0;
            }
            // make sure biggest stays in parent when rotating around z
            var xyAngle = new Vector2(transform.localScale.x, transform.localScale.y);
            // A margin below 1 can make this negative; it is clamped to 0 so rotation never
            // enlarges the object.
            var additionalMagnitude = xyAngle.magnitude * FloatingMarginXY - Mathf.Max(transform.localScale.x, transform.localScale.y);
            return additionalMagnitude < 0 ? 0 : additionalMagnitude;
        }

        private float GetAdditionalMagnitudeWhenRotatedXZ()
        {
            if (FloatingMarginXZ == 0)
            {
                return 0;
            }
            // make sure biggest stays in parent when rotating around y
            var xyAngle = new Vector2(transform.localScale.x, transform.localScale.z);
            var additionalMagnitude = xyAngle.magnitude * FloatingMarginXZ - Mathf.Max(transform.localScale.x, transform.localScale.z);
            return additionalMagnitude < 0 ? 0 : additionalMagnitude;
        }

        private float GetAdditionalMagnitudeWhenRotatedYZ()
        {
            if (FloatingMarginYZ == 0)
            {
                return 0;
            }
            // make sure biggest stays in parent when rotating around x
            var xyAngle = new Vector2(transform.localScale.y, transform.localScale.z);
            var additionalMagnitude = xyAngle.magnitude * FloatingMarginYZ - Mathf.Max(transform.localScale.y, transform.localScale.z);
            return additionalMagnitude < 0 ? 0 : additionalMagnitude;
        }

        /// <summary>
        /// The largest of the three rotation allowances wins, since any one axis may be rotating.
        /// </summary>
        private float GetAdditionalMagnitudeWhenRotated()
        {
            var xyAdd = GetAdditionalMagnitudeWhenRotatedXY();
            var xzAdd = GetAdditionalMagnitudeWhenRotatedXZ();
            var yzAdd = GetAdditionalMagnitudeWhenRotatedYZ();
            return Mathf.Max(xyAdd, xzAdd, yzAdd);
        }

        /// <summary>
        /// Clamped at 0 so a margin larger than the parent gives zero size instead of a negative,
        /// mirrored scale.
        /// </summary>
        private float GetDimensionMinusMargin(float dimension, float fixedMargin)
        {
            var dimensionMinusMargin = dimension - fixedMargin;
            return dimensionMinusMargin < 0 ? 0 : dimensionMinusMargin;
        }

        private void ApplyRotation()
        {
            var additionalMagnitude = GetAdditionalMagnitudeWhenRotated();

            // make sure biggest stays in parent when standing up
            var maxScale = Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z);

            // Capped at 1, so this pass only shrinks. Example: parent width 100, margin 10, max
            // scale 120, extra 30 gives 90/150 = 0.6.
            var xScale = Mathf.Min(1, GetDimensionMinusMargin(ParentWidth, FixedMargin.x) / (maxScale + additionalMagnitude));
            var yScale = Mathf.Min(1, GetDimensionMinusMargin(ParentHeight, FixedMargin.y) / (maxScale + additionalMagnitude));

            // One factor for all axes keeps the proportions set by the match and z steps.
            var smallest = Mathf.Min(xScale, yScale);
            // Uses the scale just written by ApplyMatchMode and ApplyZScale, so this must run
            // after them.
            transform.localScale *= smallest;
        }

        /// <summary>
        /// How to match the size of the parent.
        /// </summary>
        private void ApplyMatchMode()
        {
            var newScale = transform.localScale;
            switch (MatchMode)
            {
                case MatchModes.MatchWidth:
                    newScale.x = GetDimensionMinusMargin(ParentWidth, FixedMargin.x);
                    // newScale.y goes back to the original height.
                    newScale.y = OriginalScaleInformation.OriginalScale.Value.y;
                    break;
                case MatchModes.MatchHeight:
                    newScale.y = GetDimensionMinusMargin(ParentHeight, FixedMargin.y);
                    // No need to do stuff for newScale.x. Default width.
                    break;
                case MatchModes.MatchWidthOrHeight:
                    var fittingHeightWithRatio = GetDimensionMinusMargin(ParentHeight, FixedMargin.y);
                    var fittingWidth = GetDimensionMinusMargin(ParentWidth, FixedMargin.x);
                    // Height the object would have if its width filled the parent, keeping the
                    // original y/x ratio.
                    var fittingWidthFromHeightWithRatio = OriginalScaleInformation.OriginalScaleYInRelationToX * fittingWidth;
                    // Checks if the height fits into the parent when the width has been scaled to match the parent.
                    if (fittingHeightWithRatio > fittingWidthFromHeightWithRatio)
                    {
                        newScale.x = fittingWidth;
                        newScale.y = fittingWidthFromHeightWithRatio;
                    }
                    else
                    {
                        newScale.y = fittingHeightWithRatio;
                        // A zero ratio would divide by zero, so width becomes 0 instead.
                        newScale.x = OriginalScaleInformation.OriginalScaleYInRelationToX == 0 ? 0 : fittingHeightWithRatio / OriginalScaleInformation.OriginalScaleYInRelationToX;
                    }
                    break;
                case MatchModes.Stretch:
                default:
                    // Scales width and height to the parents width and height. Regardless of what it means for the ratio.
                    newScale.x = ParentWidth;
                    newScale.y = ParentHeight;
                    break;
            }
            transform.localScale = newScale;
        }

        /// <summary>
        /// Apply configuration auf z scaling. This keeps a relation to either x or y.
        /// </summary>
        private void ApplyZScale()
        {
            var newScale = transform.localScale;
            switch (ZScaleMode)
            {
                // Any other mode leaves z as it is.
                case ZScaleModes.KeepRelationToX:
                    newScale.z = newScale.x * OriginalScaleInformation.OriginalScaleZInRelationToX;
                    break;
                case ZScaleModes.KeepRelationToY:
                    newScale.z = newScale.y * OriginalScaleInformation.OriginalScaleZInRelationToY;
                    break;
            }
            transform.localScale = newScale;
        }

        private void ResizeObjectIfNeeded()
        {
            RememberOriginalScaleIfRequired();

            // Check if size of the parent has changed.
            var newWidth = ParentRectTransform.rect.width;
            var newHeight = ParentRectTransform.rect.height;

            var needsResizing = false;
            // Exact float comparison: any change of the parent rect, however small, triggers a
            // full resize.
            if (newWidth != ParentWidth)
            {
                ParentWidth = newWidth;
                needsResizing = true;
            }
            if (newHeight != ParentHeight)
            {
                ParentHeight = newHeight;
                needsResizing = true;
            }

            if (needsResizing)
            {
                // Parent is invisible and impossible to match
                if (newWidth == 0 && ParentHeight == 0)
                {
                    // We are not able to resize. Wait for the next update
                    return;
                }

                ResizeThisObject();
            }
        }

        /// <summary>
        /// Actually triggers the resizing.
        /// </summary>
        private void ResizeThisObject()
        {
            if (!OriginalScaleInformation.IsFilled())
            {
                // We need to wait until we know the original size of the object.
                // This is currently not possible but when it becomes possible it will be the next Update cycle.
                // This situation needs to be handled after the sizer has been enables after it has been disabled.
                ParentWidth = -1;
                return;
            }

            // Order matters: z is derived from the matched x or y, and rotation then scales the
            // result.
            ApplyMatchMode();
            ApplyZScale();
            ApplyRotation();
        }

        private void Update()
        {
            ResizeObjectIfNeeded();
        }
    }
}
