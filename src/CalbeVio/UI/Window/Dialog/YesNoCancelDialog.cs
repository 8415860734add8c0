/*
 * Adds two more buttons to the one-button dialog, with their settings taken from
 * YesNoCancelDialogDetails. The base setup runs first; then Button2 and Button3 are each either
 * hidden, or shown, labelled and wired, in the same way.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.Window.Dialog
{
    /// <summary>
    /// This dialog features three buttons.
    /// </summary>
    public class YesNoCancelDialog : OkayDialog
    {
        public YesNoCancelDialogDetails YesNoCancelDialogDetails;
        public global::UnityEngine.UI.Button Button2;
        public global::UnityEngine.UI.Button Button3;

        /// <summary>
        /// Localisation ids for standard button labels. Nothing in this class reads them.
        /// </summary>
        public const string BUTTON_OK_LOCALISATION_ID = "ui.dialog.button.ok";
        public const string BUTTON_YES_LOCALISATION_ID = "ui.dialog.button.yes";
        public const string BUTTON_NO_LOCALISATION_ID = "ui.dialog.button.no";
        public const string BUTTON_CANCEL_LOCALISATION_ID = "ui.dialog.button.cancel";

        protected override void Start()
        {
            base.Start();

            if (Button2 != null)
            {
                SetupButton(Button2, YesNoCancelDialogDetails.Button2);
            }
            if (Button3 != null)
            {
                SetupButton(Button3, YesNoCancelDialogDetails.Button3);
            }
        }
    }
}
