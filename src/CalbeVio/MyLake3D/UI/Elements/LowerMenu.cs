/*
 * Plays the lower menu's show and hide animation from the shared opener-state binding. The
 * animator's Shown bool is true only in MenuShown and false in OpenerShown and OpenerHidden. Awake
 * fetches the Animator before Start subscribes and applies the current state, and OnDestroy
 * removes the subscription. BindingSetup keeps both steps from running twice.
 */
using CalbeVio.Logging;
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Elements
{
    public class LowerMenu : MonoBehaviour
    {
        protected Animator Animator;

        protected string AnimationShown = "Shown";

        protected int AnimationShownId;

        /// <summary>
        /// Makes the lazy RectTransform lookup run only once, even when it finds nothing.
        /// </summary>
        private bool _RectTransformInited;

        private RectTransform _RectTransform;

        private bool BindingSetup;

        public RectTransform RectTransform
        {
            get
            {
                if (!this._RectTransformInited)
                {
                    this._RectTransform = this.GetComponent<RectTransform>();
                    this._RectTransformInited = true;
                }

                return this._RectTransform;
            }
        }

        /// <summary>
        /// Binding handler; the value arrives boxed and is cast to OpenerStates.
        /// </summary>
        protected void OpenerStateChanged(object openerState)
        {
            OpenerStates newState = (OpenerStates)openerState;
            if (newState == OpenerStates.MenuShown)
            {
                this.Animator.SetBool(this.AnimationShown, true);
            }
            else
            {
                this.Animator.SetBool(this.AnimationShown, false);
            }
        }

        /// <summary>
        /// Must run before the first OpenerStateChanged call, which happens in Start through
        /// SetupBinding.
        /// </summary>
        private void Awake()
        {
            this.AnimationShownId = Animator.StringToHash(this.AnimationShown);
            this.Animator = this.gameObject.GetComponent<Animator>();
        }

        private void Start()
        {
            this.SetupBinding();
        }

        protected virtual void ClearDataBinding()
        {
            if (!this.BindingSetup)
            {
                return;
            }

            var openerStateBinding = UIInterface.GetBindingOpenerState();
            if (openerStateBinding != null)
            {
                openerStateBinding.OnDataChangedAdvanced -= this.OpenerStateChanged;
            }

            this.BindingSetup = false;
        }

        private void OnDestroy()
        {
            this.ClearDataBinding();
        }

        private void SetupBinding()
        {
            if (this.BindingSetup)
            {
                return;
            }

            this.BindingSetup = true;

            var openerStateBinding = UIInterface.GetBindingOpenerState();
            if (openerStateBinding != null)
            {
                openerStateBinding.OnDataChangedAdvanced += this.OpenerStateChanged;
                this.OpenerStateChanged(openerStateBinding.DataValue);
            }
        }
    }
}
