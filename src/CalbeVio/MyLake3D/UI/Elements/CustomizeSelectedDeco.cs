/*
 * Shows a floating panel for the decoration being customized, fed by the customize-selected-deco
 * binding. Each binding value either opens the content grouped button, moves the panel to the
 * value's Position and shows its Name, or forces the grouped button closed. SetupBinding
 * subscribes in Start and applies the current value at once, and OnDestroy unsubscribes.
 */
using CalbeVio.Logging;
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Elements
{
    public class CustomizeSelectedDeco : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text NameText;

        [SerializeField]
        private GroupedButton ContentGroupedButton;

        /// <summary>
        /// Lets the RectTransform lookup run only once, even if it returns null.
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
        /// A null value, or a value of another type, yields no HasValue and is handled like Shown
        /// being false, which closes the panel.
        /// </summary>
        protected void ItemChanged(object customizeSelectedDecoInformation)
        {
            UIInterface.CustomizeSelectedDecoInformation? nullableCustomizeSelectedDecoInformation = customizeSelectedDecoInformation as UIInterface.CustomizeSelectedDecoInformation?;
            if ((nullableCustomizeSelectedDecoInformation.HasValue && nullableCustomizeSelectedDecoInformation.Value.Shown))
            {
                this.ContentGroupedButton.SetOpenAccordingToInternalState();
                // Position is written as anchoredPosition, so it is relative to the panel's
                // anchors in its parent.
                this.RectTransform.anchoredPosition = nullableCustomizeSelectedDecoInformation.Value.Position;
                // NameText is optional; without it only the position and open state change.
                if (this.NameText != null)
                {
                    this.NameText.text = nullableCustomizeSelectedDecoInformation.Value.Name;
                }
            }
            else
            {
                this.ContentGroupedButton.ForceNotOpen();
            }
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

            var customizeSelectedDecoBinding = UIInterface.GetBindingCustomizeSelectedDeco();
            if (customizeSelectedDecoBinding != null)
            {
                customizeSelectedDecoBinding.OnDataChangedAdvanced -= this.ItemChanged;
            }

            this.BindingSetup = false;
        }

        private void OnDestroy()
        {
            this.ClearDataBinding();
        }

        protected virtual void SetupBinding()
        {
            if (this.BindingSetup)
            {
                return;
            }

            this.BindingSetup = true;
            var customizeSelectedDecoBinding = UIInterface.GetBindingCustomizeSelectedDeco();
            if (customizeSelectedDecoBinding != null)
            {
                customizeSelectedDecoBinding.OnDataChangedAdvanced += this.ItemChanged;
                this.ItemChanged(customizeSelectedDecoBinding.DataValue);
            }
        }
    }
}
