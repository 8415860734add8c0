/*
 * Writes an x, y pair into the local, world or anchored position of a RectTransform, as
 * PositionTypes selects. Unknown values are treated as anchored.
 */
namespace CalbeVio.UI.GeneralV2
{
    using UnityEngine;

    /// <summary>
    /// HELP PositionTypesExtension Extension to help to handle PositionsMode type
    /// </summary>
    public static class PositionTypesExtension
    {
        public static void SetPosition(this PositionTypes type, RectTransform rectTransform, float x, float y)
        {
            switch (type)
            {
                case PositionTypes.LocalPosition:
                    // The Vector2 converts to a Vector3 with z set to 0, so the local and world
                    // cases also reset z.
                    rectTransform.localPosition = new Vector2(x, y);
                    break;

                case PositionTypes.WorldPosition:
                    rectTransform.position = new Vector2(x, y);
                    break;

                case PositionTypes.AnchoredPosition:
                default:
                    rectTransform.anchoredPosition = new Vector2(x, y);
                    break;
            }
        }
    }
}
