namespace CalbeVio.Input
{
    /// <summary>
    /// Read by InputHandler.HandleTouches to decide when touches are ignored.
    /// </summary>
    public class InputBlockingSettings
    {
        /// <summary>
        /// With BlockModalOverlay and BlockSelectedGameObjects on, a null or empty tag blocks touches
        /// whenever any UI object is selected. A tag limits this to selected objects with that tag.
        /// </summary>
        public InputBlockingSettings(bool blockModalOverlay = true, bool blockSelectedGameObjects = true, string blockSelectedGameObjectsWithThisTagOnly = null)
        {
            BlockModalOverlay = blockModalOverlay;
            BlockSelectedGameObjects = blockSelectedGameObjects;
            BlockSelectedGameObjectsWithThisTagOnly = blockSelectedGameObjectsWithThisTagOnly;
        }

        public bool BlockSelectedGameObjects { get; set; }
        public string BlockSelectedGameObjectsWithThisTagOnly { get; set; }
        public bool BlockModalOverlay { get; set; }
    }
}
