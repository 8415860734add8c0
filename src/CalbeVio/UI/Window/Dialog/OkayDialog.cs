using CalbeVio.Logging;
using CalbeVio.UI.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CalbeVio.UI.Window.Dialog
{
    /// <summary>
    /// This dialog features one button.
    /// </summary>
    public class OkayDialog : Window
    {
        public DialogDetails DialogDetails;
        public global::UnityEngine.UI.Button CloseButton;
        public global::UnityEngine.UI.Button Button;
        public global::UnityEngine.UI.Text Title;
        public global::UnityEngine.UI.Text Message;
        public Image Background;
        public Image Icon;

        protected virtual void Start()
        {
            // Without details nothing is set up and the dialog keeps its prefab state.
            if (DialogDetails == null)
            {
                if (Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Log(this, "No DialogDetails set");
                }
                return;
            }
            if (Title != null)
            {
                SetupText(Title, DialogDetails.Title);
            }
            if (Message != null)
            {
                SetupText(Message, DialogDetails.Message);
            }
            if (Icon != null)
            {
                // No icon hides the icon object instead of showing an empty image.
                if (DialogDetails.Icon == null)
                {
                    Icon.gameObject.SetActive(false);
                }
                else
                {
                    Icon.sprite = DialogDetails.Icon;
                }
            }
            if (Background != null)
            {
                Background.sprite = DialogDetails.Background;
            }
            if (Button != null)
            {
                SetupButton(Button, DialogDetails.Button);
            }
            if (CloseButton != null)
            {
                SetupButton(CloseButton, DialogDetails.Close);
            }
        }

        protected void SetupText(global::UnityEngine.UI.Text text, TextBindingInspector binding)
        {
            // Reuses an existing binding so repeated setup does not stack components.
            TextBinding textBinding = text.GetComponent<TextBinding>();
            if (textBinding == null)
            {
                textBinding = text.gameObject.AddComponent<TextBinding>();
            }
            textBinding.Binding = binding;
        }

        protected void SetupButton(global::UnityEngine.UI.Button button, DialogButtonDetails details)
        {
            if (details.IsUnused)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
                button.image.sprite = details.Background;
                // Reads details.Action at click time, so a replaced event is the one invoked; each
                // call adds one more listener.
                button.onClick.AddListener(() => { details.Action.Invoke(); });
                UI.Button.ButtonBinding component = button.GetComponent<UI.Button.ButtonBinding>();
                if (component == null)
                {
                    component = button.gameObject.AddComponent<UI.Button.ButtonBinding>();
                }
                component.Binding = details.Title;
            }
        }

        /// <summary>
        /// Called once a back key is triggered.
        /// If the return value is true the key is consumed here and UIManager closes no window.
        /// This requires some manual closing in that case.
        /// </summary>
        /// <returns>true to keep UIManager from closing its current window</returns>
        protected override bool CustomBackKey()
        {
            // Runs the close action, as the close button does; UIManager.OpenDialog makes that action close the dialog,
            // so the base must not close the window below it as well.
            DialogDetails.Close.Action.Invoke();

            return true;
        }
    }
}
