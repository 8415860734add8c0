/*
 * Base animation hook that only records the last requested state in CurrentState; subclasses
 * override the methods to animate.
 */
namespace CalbeVio.UI.Window
{
	using UnityEngine;

	public class WindowAnimationHelperBase : MonoBehaviour
	{
		protected enum State
		{
			Open,
			Close,
			Hide,
			Unhide
		}

		protected State CurrentState;

		public virtual void Open()
		{
			CurrentState = State.Open;
		}

		public virtual void Close()
		{
			CurrentState = State.Close;
		}

		public virtual void Hide()
		{
			CurrentState = State.Hide;
		}

		public virtual void Unhide()
		{
			CurrentState = State.Unhide;
		}
	}
}
