/*
 * Serializable settings for the second and third buttons of YesNoCancelDialog.
 */
using System;

namespace CalbeVio.UI.Window.Dialog
{
    [Serializable]
    public class YesNoCancelDialogDetails
    {
        public DialogButtonDetails Button2;
        public DialogButtonDetails Button3;
    }
}
