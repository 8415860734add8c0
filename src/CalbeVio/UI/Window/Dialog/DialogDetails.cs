/*
 * Serializable content of a dialog: title and message bindings, background and optional icon
 * sprites, and the settings of the main and close buttons.
 */
using CalbeVio.UI.Text;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace CalbeVio.UI.Window.Dialog
{
    [Serializable]
    public class DialogDetails
    {
        public TextBindingInspector Title;
        public TextBindingInspector Message;
        public Sprite Background;
        public Sprite Icon;
        public DialogButtonDetails Button;
        public DialogButtonDetails Close;
    }
}
