using System;

namespace CalbeVio.UI.DataBindingV2
{
    /// <summary>
    /// A dynamic class that is used for both assigning, getting, setting, and notifying a single value
    /// Most common type of data binding
    /// </summary>
    public class IDataBindingV2<T>
    {
        /// <summary>
        /// Definition of the outlet/action event that will be delegated through the outlets
        /// </summary>
        /// <param name="newValue"></param>
        public delegate void GlobalValueOutletAction(Tuple<T, T> newValue);

        /// <summary>
        /// Delegate action object (assigned to defaulted action) to call out that a new value was set
        /// Will contained bot the newValue and the oldValue in the Tuple <newValue, oldValue>
        /// </summary>
        private GlobalValueOutletAction OnNewValueAction;

        /// <summary>
        /// Set only by the getter constructor; SetNewValue neither reads nor updates it.
        /// </summary>
        private Func<T> ValueGetter; // if this is null, then we are using setter as a dependent
        private Action<T> ValueSetter;

        T Value; //The actual value the data binding holds. It will be set when SetNewValue is called

        public IDataBindingV2() { }
        public IDataBindingV2(T initialValue)
        {
            Value = initialValue;
        }

        /// <summary>
        /// Constructor for when you want the DataBinding to simply call some getter method. Useful if some
        /// data wants to observe a value but the data doesn't need to hold hold onto it.
        /// </summary>
        public IDataBindingV2(Func<T> getterFunction)
        {
            ValueGetter = getterFunction;
        }

        /// <summary>
        /// Delegate action to call a setter method when a new value comes in
        /// </summary>
        public Action<T> ValueSetterAction { get { return ValueSetter; } }

        /// <summary>
        /// Delegate action to call a getter method. If your data binding needs to observe some data value, but
        /// does not need to observe the value
        /// </summary>
        public Func<T> ValueGetterFunction { get { return ValueGetter;  } }


        /// <summary>
        /// Function called to set the new value. If the value has changed, the "OnNewValueAction" will be
        /// invoked and delegated through all outlets
        /// </summary>
        /// <param name="newValue"></param>
        public void SetNewValue(T newValue)
        {
            // A null current value always counts as a change, so for reference types setting null
            // over null still notifies with (null, null). For value types Value is never null and
            // Equals decides. Example: with Value "a", SetNewValue("b") passes ("b", "a").
            if (Value == null || !Value.Equals(newValue))
            {
                var OldValue = Value;
                Value = newValue;

                // Assigning to new temp variable to prevent a race condition
                var TemporaryEventAction = OnNewValueAction;
                if (TemporaryEventAction != null)
                {
                    TemporaryEventAction(new Tuple<T, T>(newValue, OldValue));
                }
            }
        }
    }
}
