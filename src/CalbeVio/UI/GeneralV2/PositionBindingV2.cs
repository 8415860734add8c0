/*
 * Moves a RectTransform to a point read from two float bindings in DataBindingManagerV2, one key
 * per axis. DataType chooses plain or obscured floats, and PositionType chooses which position
 * property is written. Awake turns the serialized keys into CompoundDataBinding objects, Start
 * registers ApplyBoundValues for each key and applies once, and disable or destroy unregisters. A
 * later enable registers and applies again, and a change on either key re-reads both axes.
 */
namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    public class PositionBindingV2 : BindingBaseV2
    {
        private RectTransform RectTransform;

        /// <summary>
        /// HELP PositionV2:DataBindingKeyX The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKeyX;

        /// <summary>
        /// HELP PositionV2:DataBindingKeyY The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKeyY;

        /// <summary>
        /// HELP PositionV2:PositionType The position type we want to edit
        /// </summary>
        [SerializeField]
        protected PositionTypes PositionType;

        /// <summary>
        /// HELP PositionV2:DataType The data type used in this binding
        /// </summary>
        [SerializeField]
        protected FloatTypes DataType;

        /// <summary>
        /// These are built once in Awake from the serialized keys, so edits to DataBindingKeyX or
        /// DataBindingKeyY after Awake are not picked up.
        /// </summary>
        private CompoundDataBinding CompoundDataBindingX;
        private CompoundDataBinding CompoundDataBindingY;

        protected override void AwakeInternal()
        {
            CompoundDataBindingX = new CompoundDataBinding(DataBindingKeyX);
            CompoundDataBindingY = new CompoundDataBinding(DataBindingKeyY);
            RectTransform = GetComponent<RectTransform>();
        }

        protected override void StartInternal()
        {
            WireOrUnwireListeners(true);

            ApplyBoundValues();
        }

        protected override void EnableInternal(bool started)
        {
            // Started is false on the first OnEnable, which Unity runs before Start. Start does
            // the first wiring, so this check avoids registering twice.
            if (started)
            {
                WireOrUnwireListeners(true);
                ApplyBoundValues();
            }
        }

        protected override void DisableInternal()
        {
            // Unregistering while disabled stops value changes from moving an inactive element.
            // Any missed changes are applied on re-enable.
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
                ConnectChangeListener(CompoundDataBindingX.Key);
                ConnectChangeListener(CompoundDataBindingY.Key);
            }
            else
            {
                DisconnectChangeListener(CompoundDataBindingX.Key);
                DisconnectChangeListener(CompoundDataBindingY.Key);
            }
        }

        #endregion Connection helpers

        #region Binding extra

        private void SetPosition(float x, float y)
        {
            PositionType.SetPosition(RectTransform, x, y);
        }

        private void ApplyBoundValues()
        {
            // A missing or wrongly typed value reads as 0, so an unbound axis moves to 0 rather
            // than keeping its current coordinate.
            var x = DataType.GetFromBinding(CompoundDataBindingX, 0);
            var y = DataType.GetFromBinding(CompoundDataBindingY, 0);

            SetPosition(x, y);
        }

        #endregion Binding extra

        #region Listeners

        private void ConnectChangeListener(string dataBindingKey)
        {
            // An empty key gets no listener.
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey) && !Singleton<DataBindingManagerV2>.IsQuitting)
            {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }

        #endregion Listeners
    }
}
