/*
 * Slides and fades the window between an off-canvas position and the centre, driven by the
 * serialized AnimatedField, and recomputes the placement every frame while the base state is Open
 * or Close. In landscape the hidden position is below the canvas; in portrait the Left case is
 * used. Start caches the RectTransform and CanvasGroup and places the window once.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Window;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Window
{
    [RequireComponent(typeof(CanvasGroup))]
    public class WindowAnimationHelper : WindowAnimationHelperBase
    {
        /// <summary>
        /// Blend between the hidden position at 0 and the visible one at 1; Vector2.Lerp clamps it,
        /// so values outside 0..1 act as the ends.
        /// </summary>
        [SerializeField]
        private float AnimatedField;
        [SerializeField]
        private float AdditionalSpacing = 0;
        /// <summary>
        /// Optional group that fades in only over the last part of AnimatedField.
        /// </summary>
        [SerializeField]
        private CanvasGroup ComponentToEnableDisableQickly;

        private RectTransform RectTransform;
        private CanvasGroup CanvasGroup;

        private enum OutsidePosition
        {
            Bottom,
            Left,
            Right,
            Top
        }

        private static float SPECIAL_ALPH_FROM = 0.6f;
        /// <summary>
        /// 1 / (1 - 0.6) = 2.5, which maps AnimatedField 0.6..1 onto alpha 0..1.
        /// </summary>
        private static float SPECIAL_ALPHA_MULTIPLIER_COMPUTED = 1.0f / (1.0f - SPECIAL_ALPH_FROM);

        private Vector2 GetPosWhenHidden(OutsidePosition origin)
        {
            switch (origin)
            {
                case OutsidePosition.Bottom:
                    // Each case offsets by half the canvas plus half this rect plus
                    // AdditionalSpacing: canvas height 1920, rect height 1000 and spacing 0 give y
                    // = -1460.
                    return new Vector2(0.0f, -((Singleton<UIManager>.Instance.GetCanvasSize().y / 2.0f) + ((RectTransform.rect).height / 2.0f) + AdditionalSpacing));
                case OutsidePosition.Left:
                    return new Vector2((Singleton<UIManager>.Instance.GetCanvasSize().x / 2.0f) + ((RectTransform.rect).width / 2.0f) + AdditionalSpacing, 0.0f);
                case OutsidePosition.Top:
                    return new Vector2(0.0f, (Singleton<UIManager>.Instance.GetCanvasSize().y / 2.0f) + ((RectTransform.rect).height / 2.0f) + AdditionalSpacing);
                default:
                    return new Vector2(-((Singleton<UIManager>.Instance.GetCanvasSize().x / 2.0f) + ((RectTransform.rect).width / 2.0f) + AdditionalSpacing), 0.0f);
            }
        }

        private void Update()
        {
            Place();
        }

        private void Place()
        {
            if (CurrentState == State.Open || CurrentState == State.Close)
            {
                OutsidePosition ourOutsidePos;
                if (Singleton<UIManager>.Instance.IsLandscape())
                {
                    ourOutsidePos = OutsidePosition.Bottom;
                }
                else
                {
                    ourOutsidePos = OutsidePosition.Left;
                }

                Vector2 posWhenVisible = Vector2.zero;
                Vector2 posWhenHidden = GetPosWhenHidden(ourOutsidePos);

                RectTransform.anchoredPosition = Vector2.Lerp(posWhenHidden, posWhenVisible, AnimatedField);
                // The main alpha reaches 1 at AnimatedField 1/3, long before the slide ends.
                CanvasGroup.alpha = Mathf.Clamp01(AnimatedField * 3);

                if (ComponentToEnableDisableQickly != null)
                {
                    // AnimatedField 0.8 gives 2.5 * 0.2 = 0.5; at or below 0.6 the value is 0.
                    float val = SPECIAL_ALPHA_MULTIPLIER_COMPUTED * Mathf.Clamp01(AnimatedField - SPECIAL_ALPH_FROM);
                    ComponentToEnableDisableQickly.alpha = val;
                }
            }
        }

        private void Start()
        {
            RectTransform = GetComponent<RectTransform>();
            CanvasGroup = GetComponent<CanvasGroup>();

            Place();
        }
    }
}
