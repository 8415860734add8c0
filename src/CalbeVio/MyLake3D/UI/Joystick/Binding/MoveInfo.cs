/*
 * Pairs a navigation direction with how the move was produced; sent through OnMoving.
 */
using UnityEngine.EventSystems;

namespace CalbeVio.MyLake3D.UI.Joystick.Binding
{
    public struct MoveInfo
    {
        public MoveDirection Direction;
        public MoveModes MoveMode;

        public MoveInfo(MoveDirection direction, MoveModes moveMode)
        {
            this.Direction = direction;
            this.MoveMode = moveMode;
        }

        public override string ToString()
        {
            return string.Format("[MoveInfo]: {0}, {1}", this.Direction, this.MoveMode);
        }

        /// <summary>
        /// FirstClick marks a new direction, the next value a repeat of the same one, and NoClick a
        /// frame without a new move event.
        /// </summary>
        public enum MoveModes
        {
            FirstClick,
            AdditionalManualClickOrAutoAdditionalClick,
            NoClick
        }
    }
}
