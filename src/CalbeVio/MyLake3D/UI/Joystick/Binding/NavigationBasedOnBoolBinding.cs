/*
 * Switches a Selectable's navigation between two configurations according to a boolean read from
 * DataBindingManager under DataBindingKey. DataBindingChanged computes the value, and
 * SetNavigation either applies the Set or NotSet navigation or restores the navigation in effect
 * before, depending on the tuple's reset flags. The listener is connected in Start, moved by
 * UpdateBinding and removed in OnDestroy; OnEnable reapplies the value.
 */
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick.Binding
{
    [RequireComponent(typeof(Selectable))]
    public class NavigationBasedOnBoolBinding : MonoBehaviour
    {
        [SerializeField]
        protected string DataBindingKey;

        [SerializeField]
        protected bool Inverse;

        [SerializeField]
        protected NavigationTupleBool NavigationTuple;

        /// <summary>
        /// Combined with AND, so a subclass can set it false to force the NotSet side.
        /// </summary>
        protected bool ValueBase = true;

        private Selectable _Selectable;

        private bool _SelectableSetup;

        /// <summary>
        /// Navigation captured on switching to the set side while ResetNotSet is on; it is restored
        /// and cleared when returning to the not-set side.
        /// </summary>
        private Navigation? RememberedNotSet;

        private Navigation? RememberedSet;

        protected Selectable Selectable
        {
            get
            {
                if (!this._SelectableSetup)
                {
                    this._SelectableSetup = true;
                    this._Selectable = this.GetComponent<Selectable>();
                }

                return this._Selectable;
            }
        }

        /// <summary>
        /// Disconnects under the old key before overwriting it, then refreshes with the new key.
        /// </summary>
        public virtual void UpdateBinding(string newBindingKey)
        {
            this.DisconnectChangeListener(this.DataBindingKey);
            this.ConnectChangeListener(newBindingKey);
            this.DataBindingKey = newBindingKey;
            this.DataBindingChanged();
        }

        protected virtual void Start()
        {
            this.ConnectChangeListener(this.DataBindingKey);
            this.DataBindingChanged();
        }

        /// <summary>
        /// On first activation Unity calls OnEnable before Start, so this first apply happens
        /// before the listener is connected.
        /// </summary>
        protected virtual void OnEnable()
        {
            this.DataBindingChanged();
        }

        protected virtual void Destroy()
        {
            this.DisconnectChangeListener(this.DataBindingKey);
        }

        private void OnDestroy()
        {
            this.Destroy();
        }

        /// <summary>
        /// Example with ResetNotSet on and ResetSet off: true stores the current navigation as
        /// RememberedNotSet and applies Set; a later false restores that stored navigation and
        /// clears it, so the next true captures again. A reset side with nothing stored leaves the
        /// navigation unchanged.
        /// </summary>
        protected virtual void SetNavigation(bool enabled)
        {
            if (enabled)
            {
                if (this.NavigationTuple.ResetNotSet && !this.RememberedNotSet.HasValue)
                {
                    this.RememberedNotSet = this.Selectable.navigation;
                }

                if (this.NavigationTuple.ResetSet)
                {
                    if (this.RememberedSet.HasValue)
                    {
                        this.Selectable.navigation = this.RememberedSet.Value;
                        this.RememberedSet = null;
                    }
                }
                else
                {
                    this.Selectable.navigation = this.NavigationTuple.Set;
                }
            }
            else
            {
                if (this.NavigationTuple.ResetSet && !this.RememberedSet.HasValue)
                {
                    this.RememberedSet = this.Selectable.navigation;
                }

                if (this.NavigationTuple.ResetNotSet)
                {
                    if (this.RememberedNotSet.HasValue)
                    {
                        this.Selectable.navigation = this.RememberedNotSet.Value;
                        this.RememberedNotSet = null;
                    }
                }
                else
                {
                    this.Selectable.navigation = this.NavigationTuple.NotSet;
                }
            }
        }

        protected void DataBindingChanged()
        {
            object value = null;
            if (!string.IsNullOrEmpty(this.DataBindingKey))
            {
                value = CalbeVio.Singleton.Singleton<DataBindingManager>.Instance.GetDataValue(this.DataBindingKey);
            }

            // A missing key, missing value or non-bool value counts as false before Inverse is
            // applied, so with Inverse set an unbound key yields true.
            bool? boolValue = value as bool?;
            if (!boolValue.HasValue)
            {
                boolValue = false;
            }

            if (this.Inverse)
            {
                boolValue = !boolValue;
            }

            boolValue = boolValue & this.ValueBase;
            this.SetNavigation(boolValue.Value);
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                CalbeVio.Singleton.Singleton<DataBindingManager>.Instance.AddOnDataChanged(dataBindingKey, this.DataBindingChanged);
            }
        }

        /// <summary>
        /// Skipped while the application is quitting, so the manager is not accessed during
        /// shutdown.
        /// </summary>
        private void DisconnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManager.IsQuitting)
            {
                CalbeVio.Singleton.Singleton<DataBindingManager>.Instance.RemoveOnDataChanged(dataBindingKey, this.DataBindingChanged);
            }
        }
    }
}
