/*
 * Swipe flag bits Left 1, Right 2, Up 4 and Down 16, so Horizontal is 3, Vertical is 20 and All is
 * 23.
 */
using System;

[Flags]
public enum TKSwipeDirection
{
	Left = 1,
	Right = 2,
	Up = 4,
	Down = 16,
	Horizontal = Left | Right,
	Vertical = Up | Down,
	All = Horizontal | Vertical
}
