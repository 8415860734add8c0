/*
 * Wraps one inner binding collection and forwards every call to it unchanged. The only thing it
 * adds is a single OnDataChanged event for the whole group. It does this by subscribing its
 * private InvokeOnDataChanged to each binding: those already present when a collection is
 * assigned, and each binding added through its own Add methods. Assigning a different collection
 * through the property moves these subscriptions from the old collection to the new one.
 * DataBindingManager stores these objects as the targets for dotted names.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

namespace CalbeVio.UI.DataBinding
{
    public class RecursiveDataBinding : IDataBindingCollection
    {
        // Each RecursiveDataBinding object acts as an inner Data Binding Facilitator class
        // It delegates listener calls, and holds the entire data binding collection
        // Basically just a wrapper class while we simulate the recursion part
        public event Action OnDataChanged
        {
            add => onDataChanged += value;
            remove => onDataChanged -= value;
        }

        private Action onDataChanged; // Event describing when the database gets polled for a new value and changes

        // defaulted to new DB in cas
        private IDataBindingCollection dataBindingCollection = new DataBindingCollection();

        /// <summary>
        /// A null argument is replaced with a fresh collection. Assigning through the property
        /// rather than the field runs the setter. That unsubscribes from the field initializer's
        /// collection and subscribes InvokeOnDataChanged to every binding already in the supplied
        /// one.
        /// </summary>
        public RecursiveDataBinding(
                IDataBindingCollection dataBindingCollection = default)
        {
            DataBindingCollection = 
                    dataBindingCollection ?? (new DataBindingCollection());
        }

        /// <summary>
        /// Returns the inner collection's names as they are, without any group prefix.
        /// </summary>
        public List<string> GetAllBindingNames()
        {
            return DataBindingCollection.GetAllBindingNames();
        }

        /// <summary>
        /// The Set and Get pass-throughs do not touch the group event themselves. The group hears
        /// about changes only through the per-binding subscriptions made by AddListeners and the
        /// Add methods.
        /// </summary>
        public bool SetStringData(string bindingName, string value)
        {
            return DataBindingCollection.SetStringData(bindingName, value);
        }
        public bool SetIntData(string bindingName, int value)
        {
            return DataBindingCollection.SetIntData(bindingName, value);
        }
        public bool SetFloatData(string bindingName, float value)
        {
            return DataBindingCollection.SetFloatData(bindingName, value);
        }
        public bool SetBoolData(string bindingName, bool value)
        {
            return DataBindingCollection.SetBoolData(bindingName, value);
        }
        public bool SetObscuredBoolData(string bindingName, ObscuredBool value)
        {
            return DataBindingCollection.SetObscuredBoolData(bindingName, value);
        }
        public bool SetObjectData(string bindingName, object value)
        {
            return DataBindingCollection.SetObjectData(bindingName, value);
        }
        public bool SetDataValue(string bindingName, object newValue)
        {
            return DataBindingCollection.SetDataValue(bindingName, newValue);
        }
        public object GetDataValue(string bindingName)
        {
            return DataBindingCollection.GetDataValue(bindingName);
        }

        /// <summary>
        /// Attaches the caller's listener to one inner binding only. Listening to the whole group
        /// goes through the OnDataChanged event instead.
        /// </summary>
        public void AddOnDataChanged(string bindingName, Action onDataChanged)
        {
            DataBindingCollection.AddOnDataChanged(bindingName, onDataChanged);
        }
        public void RemoveOnDataChanged(string bindingName, Action onDataChanged)
        {
            DataBindingCollection.RemoveOnDataChanged(bindingName, onDataChanged);
        }

        public IDataBinding<string> GetStringBinding(string bindingName)
        {
            return DataBindingCollection.GetStringBinding(bindingName);
        }
        public IDataBinding<int> GetIntBinding(string bindingName)
        {
            return DataBindingCollection.GetIntBinding(bindingName);
        }
        public IDataBinding<float> GetFloatBinding(string bindingName)
        {
            return DataBindingCollection.GetFloatBinding(bindingName);
        }
        public IDataBinding<bool> GetBoolBinding(string bindingName)
        {
            return DataBindingCollection.GetBoolBinding(bindingName);
        }
        public IDataBinding<ObscuredBool> GetObscuredBoolBinding(string bindingName)
        {
            return DataBindingCollection.GetObscuredBoolBinding(bindingName);
        }
        public IDataBinding<object> GetObjectBinding(string bindingName)
        {
            return DataBindingCollection.GetObjectBinding(bindingName);
        }

        public bool AddStringBinding(
                string bindingName, string initialValue = default,
                Action listener = default)
        {
            // InvokeOnDataChanged is subscribed only after a successful add, so the group event
            // covers the new binding. When the add fails, for example on an existing name, nothing
            // is subscribed, which avoids attaching a second relay to a binding that already has
            // one.
            bool Success = DataBindingCollection.AddStringBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddStringBinding(
                string bindingName, Func<string> pollingFunction,
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for a polled binding, so each change from
            // polling also reaches the group event.
            bool Success = DataBindingCollection.AddStringBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddIntBinding(string bindingName, int? initialValue = default, 
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern as the string overloads.
            bool Success = DataBindingCollection.AddIntBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddIntBinding(string bindingName, Func<int> pollingFunction, 
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for a polled int binding.
            bool Success = DataBindingCollection.AddIntBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddFloatBinding(
                string bindingName, float? initialValue = default,
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for a float binding.
            bool Success = DataBindingCollection.AddFloatBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddFloatBinding(string bindingName, Func<float> pollingFunction, 
                Action listener = default)
        {
            bool Success = DataBindingCollection.AddFloatBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddBoolBinding(
                string bindingName, bool? initialValue = default,
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for a bool binding.
            bool Success = DataBindingCollection.AddBoolBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddBoolBinding(string bindingName, Func<bool> pollingFunction, 
                Action listener = default)
        {
            bool Success = DataBindingCollection.AddBoolBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddObscuredBoolBinding(
                string bindingName, ObscuredBool? initialValue = default, 
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for an ObscuredBool binding.
            bool Success = DataBindingCollection.AddObscuredBoolBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddObscuredBoolBinding(
                string bindingName, Func<ObscuredBool> pollingFunction, 
                Action listener = default)
        {
            bool Success = DataBindingCollection.AddObscuredBoolBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddObjectBinding(
                string bindingName, object initialValue,
                Action listener = default)
        {
            // Uses the same add-then-subscribe pattern for an object binding.
            bool Success = DataBindingCollection.AddObjectBinding(bindingName, initialValue, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }

        public bool AddObjectBinding(string bindingName, Func<object> pollingFunction, 
                Action listener = default)
        {
            bool Success = DataBindingCollection.AddObjectBinding(bindingName, pollingFunction, listener);
            if (Success)
            {
                DataBindingCollection.AddOnDataChanged(bindingName, InvokeOnDataChanged);
            }
            return Success;
        }
        protected IDataBindingCollection DataBindingCollection
        {
            get => dataBindingCollection;
            set
            {
                // Assigning the same instance again does nothing, which keeps the relay from being
                // subscribed twice. Otherwise the old collection's relays are removed first, then
                // the new one's are attached, and only then is the field replaced.
                if (value != dataBindingCollection)
                {
                    if (dataBindingCollection != null)
                    {
                        RemoveListeners(dataBindingCollection);
                    }
                    if (value != null)
                    {
                        AddListeners(value);
                    }
                    dataBindingCollection = value;
                }
            }
        }

        private void AddListeners(IDataBindingCollection collection)
        {
            // Subscribes only to the names present at this moment. A binding added later directly
            // to the collection, rather than through this wrapper, is not covered.
            foreach (var Key in collection.GetAllBindingNames())
            {
                collection.AddOnDataChanged(Key, InvokeOnDataChanged);
            }
        }

        private void RemoveListeners(IDataBindingCollection collection)
        {
            // Uses the collection's current names to undo what AddListeners attached.
            foreach (var Key in collection.GetAllBindingNames())
            {
                collection.RemoveOnDataChanged(Key, InvokeOnDataChanged);
            }
        } 

        /// <summary>
        /// Relays an inner change to the group listeners with no argument, so they learn that
        /// something changed but not which binding. The null check covers the case of no listeners.
        /// </summary>
        private void InvokeOnDataChanged()
        {
            if (onDataChanged != null)
            {
                onDataChanged();
            }
        }
    }
}
