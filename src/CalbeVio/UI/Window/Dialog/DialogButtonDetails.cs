/*
 * Serializable settings for one dialog button: its label binding, background sprite and click
 * action. IsUnused simply defers to the label.
 */
using CalbeVio.UI.Text;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace CalbeVio.UI.Window.Dialog
{
    [Serializable]
    public class DialogButtonDetails
    {
        public TextBindingInspector Title;

        public Sprite Background;

        public UnityEvent Action;

        public bool IsUnused { get => Title.IsUnused; }
    }
}
