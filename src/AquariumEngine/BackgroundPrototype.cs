/*
 * Builds a preview object for a background. Image backgrounds clone the lower or upper preview
 * prefab, chosen by placement, and color backgrounds clone the color prefab. Each clone gets a
 * BackgroundPreview set up with the prototype's texture or colors.
 */
using UnityEngine;

namespace AquariumEngine {
    public enum BackgroundType {
        Image,
        Color,
    }
    public enum BackgroundTexPlacement {
        Top,
        Bottom,
    }
    public class BackgroundPrototype : Prototype {
        public Texture texture;
        public Color topColor;
        public Color bottomColor;
        public BackgroundTexPlacement placement;
        public BackgroundType type;

        public override GameObject GetUIModel() {
            GameObject obj;
            BackgroundPreview tmpPreview;
            if (type == BackgroundType.Image) {
                // Only Bottom picks the lower prefab; Top uses the upper one.
                obj = Object.Instantiate(placement == BackgroundTexPlacement.Bottom ? GameManager.Instance.BgPreviewLowerPrefab : GameManager.Instance.BgPreviewUpperPrefab);
                tmpPreview = obj.AddComponent<BackgroundPreview>();
                tmpPreview.SetBackgroundTexture(texture);
            } else {
                obj = Object.Instantiate(GameManager.Instance.BgPreviewColorPrefab);
                tmpPreview = obj.AddComponent<BackgroundPreview>();
                tmpPreview.SetBackgroundColors(topColor, bottomColor);
            }

            var backgroundProto = obj.GetComponent<BackgroundPrototype>();
            // Any BackgroundPrototype carried by the clone is removed at once rather than at frame
            // end, so the returned object holds none.
            Object.DestroyImmediate(backgroundProto);

            return obj;
        }
    }
}
