/*
 * Holds the settings for a gravel floor: tile counts and textures for two gravel types, and how
 * stones are scattered on them. Callers get a random stone tint from stoneColors and ask whether a
 * stone should be added for a given average value. GetUIModel builds a preview from GameManager's
 * gravel preview prefab instead of cloning this object.
 */
using System;
using UnityEngine;

namespace AquariumEngine
{
    public class GravelPrototype : Prototype
    {
        public int XTilesA = 8;
        public int YTilesA = 6;
        public int XTilesB = 10;
        public int YTilesB = 10;
        public Texture textureA;
        public Texture textureB;
        public Texture textureSmoothA;
        public Texture textureSmoothB;
        public StonePlacement stonePlacement;
        public Color[] stoneColors;
        public int maxStones = 500;

        public enum StonePlacement
        {
            None,
            TextureA,
            TextureB,
            Both
        }

        public Color GetRandomStoneColor()
        {
            if (stoneColors.Length > 0)
            {
                // Range with int bounds excludes the maximum, so every entry can be picked; an
                // empty array gives white.
                return stoneColors[UnityEngine.Random.Range(0, stoneColors.Length)];
            }
            return Color.white;
        }

        /// <summary>
        /// A value above 0.5 counts as texture A and below as texture B; exactly 0.5 adds a stone
        /// only when placement is Both.
        /// </summary>
        public bool ShouldStoneBeAdded(float avgValue)
        {
            switch (stonePlacement)
            {
                case StonePlacement.TextureA:
                    return avgValue > 0.5f;
                case StonePlacement.TextureB:
                    return avgValue < 0.5f;
                case StonePlacement.Both:
                    return true;
                default:
                    return false;
            }
        }

        public override GameObject GetUIModel()
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(GameManager.Instance.GravelPreviewPrefab);
            GravelPreview gravelPreview = gameObject.AddComponent<GravelPreview>();
            gravelPreview.SetGravelTextures(textureA, textureB);
            GravelPrototype component = gameObject.GetComponent<GravelPrototype>();
            UnityEngine.Object.DestroyImmediate(component);
            return gameObject;
        }
    }
}
