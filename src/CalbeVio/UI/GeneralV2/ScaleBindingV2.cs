/*
 * Scales a RectTransform uniformly on all three axes from one float binding in
 * DataBindingManagerV2, clamped to [Min, Max] and optionally inverted. Awake captures the key as a
 * CompoundDataBinding and caches the RectTransform, and Start registers ApplyBoundValues and
 * applies once. Disabling or destroying unregisters, and re-enabling after Start registers and
 * applies again.
 */
namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    public class ScaleBindingV2 : BindingBaseV2
    {
        private RectTransform RectTransform { get; set; }

        /// <summary>
        /// HELP ScaleV2:DataBindingKey The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKey;

        /// <summary>
        /// HELP ScaleV2:DataType The data type used in this binding
        /// </summary>
        [SerializeField]
        protected FloatTypes DataType;

        /// <summary>
        /// HELP ScaleV2:Inverse Is the transformation inverse
        /// </summary>
        [SerializeField]
        protected bool Inverse;

        /// <summary>
        /// HELP ScaleV2:Min The minimum value for the transformation
        /// </summary>
        [SerializeField]
        protected float Min;

        /// <summary>
        /// HELP ScaleV2:Max The maximum value for the transformation
        /// </summary>
        [SerializeField]
        protected float Max = 1;

        /// <summary>
        /// Built in Awake from DataBindingKey, so later edits to the key field are not seen.
        /// </summary>
        private CompoundDataBinding CompoundDataBinding;

        protected override void AwakeInternal()
        {
            CompoundDataBinding = new CompoundDataBinding(DataBindingKey);
            RectTransform = GetComponent<RectTransform>();
        }

        protected override void StartInternal()
        {
            WireOrUnwireListeners(true);

            ApplyBoundValues();
        }

        protected override void EnableInternal(bool started)
        {
            // Skipped on the first enable, which precedes Start, so Start alone performs the first
            // registration.
            if (started)
            {
                WireOrUnwireListeners(true);
                ApplyBoundValues();
            }
        }

        protected override void DisableInternal()
        {
            // Unregistered while disabled; values changed in the meantime are applied on
            // re-enable.
            WireOrUnwireListeners(false);
        }

        protected override void DestroyInternal()
        {
            WireOrUnwireListeners(false);
        }

        #region Connection helpers

        private void WireOrUnwireListeners(bool wire)
        {
            if (wire)
            {
                ConnectChangeListener(CompoundDataBinding.Key);
            }
            else
            {
                DisconnectChangeListener(CompoundDataBinding.Key);
            }
        }

        #endregion Connection helpers

        #region Binding extra

        private void SetScale(float scale)
        {
            // Clamping comes first, then inversion. With Min 0 and Max 1, a value of 0.3 becomes
            // 0.7 when Inverse is set, and 1.5 clamps to 1 and becomes 0.
            var newScale = Mathf.Clamp(scale, Min, Max);

            if (Inverse)
            {
                newScale = Max - newScale;
            }

            RectTransform.localScale = new Vector3(newScale, newScale, newScale);
        }

        private void ApplyBoundValues()
        {
            // A missing or wrongly typed value reads as 0 before clamping. With the default range,
            // an unbound key collapses the element to scale 0, or 1 when inverted.
            var scale = DataType.GetFromBinding(CompoundDataBinding, 0);

            SetScale(scale);
        }

        #endregion Binding extra

        #region Listeners

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // No removal is attempted while the manager singleton reports it is quitting.
            if (!string.IsNullOrEmpty(dataBindingKey) && !Singleton<DataBindingManagerV2>.IsQuitting)
            {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }

        #endregion Listeners
    }
}
