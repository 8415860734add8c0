namespace CalbeVio.UI.Scrolling
{
    /// <summary>
    /// Per-carousel snapping state. Reset leaves IgnoreNextManualMove untouched.
    /// </summary>
    public struct SnapInfo
    {
        public bool DoSnappingPotentially;
        public bool DoSnapping; // If we are planning for manual move.
        public bool InManualMove; // If the UI is in the middle of manual movement.
        public Direction? ManualMovePending; // Remember manual drags when the move is not finished.
        public bool IgnoreNextManualMove; // Especially for dragging, sometimes even a glance is recognized as drag for a while, so remember it.
        public CarouselItem SnapTo;
        public Direction DirectionBeforeSnapping;


        public void Reset()
        {
            DoSnapping = false;
            DoSnappingPotentially = false;
            InManualMove = false;
            ManualMovePending = null;
            SnapTo = null;
            // Up serves as the neutral default.
            DirectionBeforeSnapping = Direction.Up;
        }
    }

    internal static class DirectionExtensions
    {
        public static int GetMultiplier(this Direction direction)
        {
            // Up maps to +1; every other direction maps to -1.
            return direction == Direction.Up ? 1 : -1;
        }
    }
}
