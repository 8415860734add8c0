/*
 * Settings type with no state; constructing it only logs when debugging is on.
 */
using CalbeVio.Logging;
using CalbeVio.Multiplayer.Game;
using CalbeVio.Multiplayer.Message;

namespace CalbeVio.Multiplayer.EditorDummy
{
    public class EditorMultiplayerSettings
    {
        public EditorMultiplayerSettings()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "ctor");
            }
        }
    }
}
