/*
 * Pairs an open window with the GameObject that was selected before it opened. The window is fixed
 * once constructed, while the stored selection can still be changed.
 */
using UnityEngine.EventSystems;

namespace CalbeVio.UI.Window
{
    public class OpenWindowInformation
    {
        public OpenWindowInformation(Window window, UnityEngine.GameObject selectedBefore)
        {
            Window = window;
            SelectedBefore = selectedBefore;
        }

        public Window Window { get; protected set; }
        public UnityEngine.GameObject SelectedBefore { get; set; }
    }
}
