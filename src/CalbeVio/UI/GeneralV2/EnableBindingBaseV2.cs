namespace CalbeVio.UI.GeneralV2
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using UnityEngine;

    /// <summary>
    /// Combines up to three boolean bindings with BooleanOperation, optionally negates the result,
    /// and passes it to SetEnabled. Binding 1 is always evaluated. Bindings 2 and 3 take part only
    /// when they are not unused.
    /// </summary>
    public abstract class EnableBindingBaseV2 : BindingBaseV2
    {
        /// <summary>
        /// HELP EnableV2:DataBindingKey1 The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKey1;

        /// <summary>
        /// HELP EnableV2:DataType1 The data type used in this binding
        /// </summary>
        [SerializeField]
        protected BooleanTypes DataType1;

        /// <summary>
        /// HELP EnableV2:DataBindingKey2 The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKey2;

        /// <summary>
        /// HELP EnableV2:DataType2 The data type used in this binding
        /// </summary>
        [SerializeField]
        protected BooleanTypes DataType2;

        /// <summary>
        /// HELP EnableV2:DataBindingKey3 The key from DataBindingManagerV2 to lisen when we can update our data
        /// </summary>
        [SerializeField]
        protected string DataBindingKey3;

        /// <summary>
        /// HELP EnableV2:DataType3 The data type used in this binding
        /// </summary>
        [SerializeField]
        protected BooleanTypes DataType3;

        /// <summary>
        /// HELP EnableV2:BooleanOperation The boolean operation to perform after looking at values
        /// </summary>
        [SerializeField]
        protected BooleanOperations BooleanOperation;

        private CompoundDataBinding CompoundDataBinding1;
        private CompoundDataBinding CompoundDataBinding2;
        private CompoundDataBinding CompoundDataBinding3;

        /// <summary>
        /// HELP EnableV2:Inverse
        /// </summary>
        [SerializeField]
        protected bool Inverse;

        /// <summary>
        /// The bindings are built in Awake so that they exist before Start wires listeners. Keys
        /// changed after Awake are not picked up.
        /// </summary>
        protected override void AwakeInternal()
        {
            CompoundDataBinding1 = new CompoundDataBinding(DataBindingKey1);
            CompoundDataBinding2 = new CompoundDataBinding(DataBindingKey2);
            CompoundDataBinding3 = new CompoundDataBinding(DataBindingKey3);
        }

        protected override void StartInternal()
        {
            // Wiring comes before the first apply, so a change made during or after Start is not
            // missed.
            WireOrUnwireListeners(true);

            ApplyBoundValues();
        }

        /// <summary>
        /// Enable and disable are empty on purpose. Listeners stay wired for the component's whole
        /// life, so a binding that deactivates its own GameObject can still be reactivated by a
        /// later data change.
        /// </summary>
        protected override void EnableInternal(bool started)
        {
        }

        protected override void DisableInternal()
        {
        }

        protected override void DestroyInternal()
        {
            WireOrUnwireListeners(false);
        }

        protected virtual void UpdateInternal()
        {
        }

        #region Connection helpers

        private void WireOrUnwireListeners(bool wire)
        {
            if (wire)
            {
                // Binding 1 is wired without the unused check. An empty key is still skipped
                // inside ConnectChangeListener.
                ConnectChangeListener(CompoundDataBinding1.Key);

                if (!CompoundDataBinding2.IsUnused())
                {
                    ConnectChangeListener(CompoundDataBinding2.Key);
                }

                if (!CompoundDataBinding3.IsUnused())
                {
                    ConnectChangeListener(CompoundDataBinding3.Key);
                }
            }
            else
            {
                // Unwiring mirrors wiring exactly, so every listener added in Start is removed on
                // destroy.
                DisconnectChangeListener(CompoundDataBinding1.Key);

                if (!CompoundDataBinding2.IsUnused())
                {
                    DisconnectChangeListener(CompoundDataBinding2.Key);
                }

                if (!CompoundDataBinding3.IsUnused())
                {
                    DisconnectChangeListener(CompoundDataBinding3.Key);
                }
            }
        }

        #endregion Connection helpers

        #region Binding extra

        private void ApplyBoundValues()
        {
            // Binding 1 reads false when its value is missing or has the wrong type. Combined with
            // Inverse, a missing value can therefore show the element.
            bool firstParameter = DataType1.GetFromBinding(CompoundDataBinding1, false);
            bool? secondParameter = null;

            if (!CompoundDataBinding2.IsUnused())
            {
                secondParameter = DataType2.GetFromBinding(CompoundDataBinding2, false);
            }

            bool? thridParameter = null;

            if (!CompoundDataBinding3.IsUnused())
            {
                thridParameter = DataType3.GetFromBinding(CompoundDataBinding3, false);
            }

            // For example, And of true and false gives false; with Inverse set, SetEnabled
            // receives true.
            var result = BooleanOperation.Compute(firstParameter, secondParameter, thridParameter);

            if (Inverse)
            {
                result = !result;
            }

            SetEnabled(result);
        }

        protected abstract void SetEnabled(bool enabled);

        #endregion Binding extra

        #region Listeners

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                // The same ApplyBoundValues delegate is registered for each key, so a change to
                // any one key recomputes the whole expression.
                DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // Removal is skipped while the manager singleton is quitting, so teardown at exit does
            // not access it.
            if (!string.IsNullOrEmpty(dataBindingKey) && !Singleton<DataBindingManagerV2>.IsQuitting)
            {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }

        #endregion Listeners

        protected virtual void Update()
        {
            UpdateInternal();
        }
    }
}
