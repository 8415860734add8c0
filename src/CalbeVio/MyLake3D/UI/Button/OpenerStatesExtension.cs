using CalbeVio.UI;
using CalbeVio.UI.Window;

namespace CalbeVio.MyLake3D.UI.Button
{
    /// <summary>
    /// Cycles the opener on click: OpenerHidden becomes OpenerShown, and OpenerShown
    /// becomes MenuShown. Any other state stays as it is.
    /// </summary>
    public static class OpenerStatesExtension
    {
        public static OpenerStates GetNewStateOnClick(this OpenerStates oldState)
        {
            if (oldState == OpenerStates.OpenerShown) return OpenerStates.MenuShown;

            if (oldState == OpenerStates.OpenerHidden) return OpenerStates.OpenerShown;

            return oldState;
        }
    }
}
