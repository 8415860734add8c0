/*
 * While the bubble-button option named by RequiredBubbleButton2Type is selected, takes over
 * directional input on this Selectable. Its navigation is set to none so the EventSystem does not
 * move the selection, OnReplacing is raised with the option name, and moves are reported through
 * OnMoving as MoveInfo values instead. OnMove records each move event, and Update sends the
 * current direction every frame until 0.6 s pass without a new event. Deselecting the option
 * restores the captured navigation.
 */
using CalbeVio.UI.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick.Binding
{
    [RequireComponent(typeof(Selectable))]
    public class NavigationReplacerBasedOnBubbleButtonBinding : MonoBehaviour, IEventSystemHandler, IMoveHandler
    {
        [SerializeField]
        protected string RequiredBubbleButton2Type;

        [SerializeField]
        protected UnityObjectEvent OnMoving;

        [SerializeField]
        protected UnityObjectEvent OnReplacing;

        private Selectable _Selectable;

        private bool _SelectableSetup;

        private MoveInfo.MoveModes MoveMode;

        /// <summary>
        /// Direction being reported; reset to None 0.6 s after the last move event.
        /// </summary>
        private MoveDirection ThisMoveDirection = MoveDirection.None;

        /// <summary>
        /// Direction sent on the previous Update, used by OnMove to tell a new direction from a
        /// repeat.
        /// </summary>
        private MoveDirection LastMoveDirection = MoveDirection.None;

        private float LastMoveTime;

        private bool FireEvents;

        private Navigation? DefaultNavigation;

        private Navigation NoNavigation;

        public void OnMove(AxisEventData eventData)
        {
            if (this.FireEvents)
            {
                this.ThisMoveDirection = eventData.moveDir;
                // Example: Right after None gives FirstClick; another Right event while Right is
                // still being reported gives the repeat mode.
                if (this.LastMoveDirection != this.ThisMoveDirection)
                {
                    this.MoveMode = MoveInfo.MoveModes.FirstClick;
                }
                else
                {
                    this.MoveMode = MoveInfo.MoveModes.AdditionalManualClickOrAutoAdditionalClick;
                }
                this.LastMoveTime = Time.time;
            }
        }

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

        protected void SendMoveIfRequired()
        {
            if (this.FireEvents && this.OnMoving != null)
            {
                if (this.ThisMoveDirection != MoveDirection.None)
                {
                    this.OnMoving.Invoke(new MoveInfo(this.ThisMoveDirection, this.MoveMode));
                }

                this.LastMoveDirection = this.ThisMoveDirection;
            }
        }

        protected virtual void Update()
        {
            // Example: with the last move at 2.0 s, at 2.7 s the direction becomes None, nothing
            // is sent and LastMoveDirection becomes None, so the next move is a FirstClick again.
            // Before that, frames without a new event send the held direction with NoClick.
            if ((Time.time - this.LastMoveTime) > 0.6f)
            {
                this.ThisMoveDirection = MoveDirection.None;
            }

            this.SendMoveIfRequired();
            // Reset after sending, so a FirstClick or repeat mode goes out on one frame only.
            this.MoveMode = MoveInfo.MoveModes.NoClick;
        }

        protected virtual void Start()
        {
            // NoNavigation is a default struct; only its mode is set, to None.
            this.NoNavigation.mode = Navigation.Mode.None;
            this.ConnectChangeListener(this.RequiredBubbleButton2Type);
        }

        protected virtual void Destroy()
        {
            this.DisconnectChangeListener(this.RequiredBubbleButton2Type);
        }

        private void OnDestroy()
        {
            this.Destroy();
        }

        protected void RequiredSelectedChanged(bool value)
        {
            this.FireEvents = value;
            if (value)
            {
                // Navigation is captured only once, the first time it is replaced, and reused on
                // every later restore.
                if (!this.DefaultNavigation.HasValue)
                {
                    this.DefaultNavigation = this.Selectable.navigation;
                }

                this.Selectable.navigation = this.NoNavigation;

                if (this.OnReplacing != null)
                {
                    this.OnReplacing.Invoke(this.RequiredBubbleButton2Type);
                }
            }
            else
            {
                if (this.DefaultNavigation.HasValue)
                {
                    this.Selectable.navigation = this.DefaultNavigation.Value;
                }
            }
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            var boolBinding = UIInterface.GetBindingOptionSelected(dataBindingKey);
            if (boolBinding != null)
            {
                boolBinding.OnDataChangedAdvanced += this.RequiredSelectedChanged;
                // Applies the option's current value at once, so a preselected option takes effect
                // in Start.
                this.RequiredSelectedChanged(boolBinding.DataValue);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            var boolBinding = UIInterface.GetBindingOptionSelected(dataBindingKey);
            if (boolBinding != null)
            {
                boolBinding.OnDataChangedAdvanced -= this.RequiredSelectedChanged;
            }
        }
    }
}
