/*
 * Sets each axis of a RectTransform's local scale from its own float binding in
 * DataBindingManagerV2. Each value is clamped to the matching component of Min and Max and can be
 * inverted. An axis with no value keeps its current scale, which is signalled by float.MinValue as
 * the read default. Keys are captured in Awake, Start registers and applies, disable and destroy
 * unregister, and a re-enable after Start registers and applies again. A change on any key
 * re-reads all three axes.
 */
namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    public class SeperatedScaleBindingV2 : BindingBaseV2
    {
        private RectTransform RectTransform { get; set; }

        /// <summary>
        /// HELP SeperatedScaleV2:DataBindingKeyX The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKeyX;

        /// <summary>
        /// HELP SeperatedScaleV2:DataBindingKeyY The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKeyY;

        /// <summary>
        /// HELP SeperatedScaleV2:DataBindingKeyZ The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKeyZ;

        /// <summary>
        /// HELP SeperatedScaleV2:DataType The data type used in this binding
        /// </summary>
        [SerializeField]
        protected FloatTypes DataType;

        /// <summary>
        /// HELP SeperatedScaleV2:Inverse Is the transformation inverse
        /// </summary>
        [SerializeField]
        protected bool Inverse;

        /// <summary>
        /// HELP SeperatedScaleV2:Min The minimum value for the transformation
        /// </summary>
        [SerializeField]
        protected Vector3 Min = Vector3.zero;

        /// <summary>
        /// HELP SeperatedScaleV2:Max The maximum value for the transformation
        /// </summary>
        [SerializeField]
        protected Vector3 Max = Vector3.one;

        /// <summary>
        /// Created once in Awake from the serialized keys; the key fields are not read again
        /// afterwards.
        /// </summary>
        private CompoundDataBinding CompoundDataBindingX;
        private CompoundDataBinding CompoundDataBindingY;
        private CompoundDataBinding CompoundDataBindingZ;

        protected override void AwakeInternal()
        {
            CompoundDataBindingX = new CompoundDataBinding(DataBindingKeyX);
            CompoundDataBindingY = new CompoundDataBinding(DataBindingKeyY);
            CompoundDataBindingZ = new CompoundDataBinding(DataBindingKeyZ);
            RectTransform = GetComponent<RectTransform>();
        }

        protected override void StartInternal()
        {
            WireOrUnwireListeners(true);

            ApplyBoundValues();
        }

        protected override void EnableInternal(bool started)
        {
            // Skipped on the first enable, which Unity runs before Start, leaving the first
            // registration to Start.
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
                ConnectChangeListener(CompoundDataBindingX.Key);
                ConnectChangeListener(CompoundDataBindingY.Key);
                ConnectChangeListener(CompoundDataBindingZ.Key);
            }
            else
            {
                DisconnectChangeListener(CompoundDataBindingX.Key);
                DisconnectChangeListener(CompoundDataBindingY.Key);
                DisconnectChangeListener(CompoundDataBindingZ.Key);
            }
        }

        #endregion Connection helpers

        #region Binding extra

        private void SetScale(float scaleX, float scaleY, float scaleZ)
        {
            // float.MinValue is the sentinel that ApplyBoundValues passes for an axis with no
            // usable value. A bound value exactly equal to float.MinValue is therefore also
            // treated as absent.
            bool computeX = scaleX != float.MinValue;
            bool computeY = scaleY != float.MinValue;
            bool computeZ = scaleZ != float.MinValue;

            // Absent axes take the current local scale and skip the clamping and inversion below,
            // so they stay exactly as they were.
            float newScaleX = computeX ? scaleX : RectTransform.localScale.x;
            float newScaleY = computeY ? scaleY : RectTransform.localScale.y;
            float newScaleZ = computeZ ? scaleZ : RectTransform.localScale.z;

            if (computeX)
            {
                newScaleX = Mathf.Clamp(newScaleX, Min.x, Max.x);
            }
            if (computeY)
            {
                newScaleY = Mathf.Clamp(newScaleY, Min.y, Max.y);
            }
            if (computeZ)
            {
                newScaleZ = Mathf.Clamp(newScaleZ, Min.z, Max.z);
            }

            // Inversion mirrors from Max only. With Min.x 0 and Max.x 2, a bound x of 0.5 gives
            // 1.5, and a bound x of 3 clamps to 2 and gives 0.
            if (Inverse)
            {
                if (computeX)
                {
                    newScaleX = Max.x - newScaleX;
                }
                if (computeY)
                {
                    newScaleY = Max.y - newScaleY;
                }
                if (computeZ)
                {
                    newScaleZ = Max.z - newScaleZ;
                }
            }

            // All three components are written together, so an absent axis is simply rewritten
            // with its own current value.
            RectTransform.localScale = new Vector3(newScaleX, newScaleY, newScaleZ);
        }

        private void ApplyBoundValues()
        {
            // Each axis is read separately, so a missing value on one key affects only that axis.
            var scaleX = DataType.GetFromBinding(CompoundDataBindingX, float.MinValue);
            var scaleY = DataType.GetFromBinding(CompoundDataBindingY, float.MinValue);
            var scaleZ = DataType.GetFromBinding(CompoundDataBindingZ, float.MinValue);

            SetScale(scaleX, scaleY, scaleZ);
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
