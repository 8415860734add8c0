/*
 * Turns joystick Up and Down into smooth scrolling of two ScrollRects and passes focus on at the
 * edges. OnMove sets a target vertical position for each rect; Update eases each rect towards its
 * target and clears it when close enough. A target of -1 means idle. Left and Right only hand
 * selection to the configured neighbour, while Up and Down hand it over once the rect that matches
 * the current orientation has reached its end. Both rects must be assigned, because Up and Down
 * read both.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Joystick;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick
{
  public class InvisibleScrollBar : MonoBehaviour, ISelectableByJoystick, IMoveHandler, IEventSystemHandler
  {
    [SerializeField]
    protected ScrollRect ScrollRectHorizontal;
    [SerializeField]
    protected ScrollRect ScrollRectVertical;
    [SerializeField]
    protected float ScrollAmount = 0.05f;
    /// <summary>
    /// Once a rect is within this distance of its target, Update stops moving it.
    /// </summary>
    private const float DISTANCE_FINISHED = 0.001f;
    [SerializeField]
    protected float Speed = 1f;
    /// <summary>
    /// A negative value means there is no target; OnMove sets a value from 0 to 1.
    /// </summary>
    private float TargetHorizontal = -1f;
    private float TargetVertical = -1f;
    [SerializeField]
    protected GameObject SelectOnUp;
    [SerializeField]
    protected GameObject SelectOnDown;
    [SerializeField]
    protected GameObject SelectOnLeft;
    [SerializeField]
    protected GameObject SelectOnRight;

    public void OnMove(AxisEventData eventData)
    {
      switch (eventData.moveDir)
      {
        case MoveDirection.Left:
          if (this.SelectOnLeft == null)
            break;
          EventSystem.current.SetSelectedGameObject(this.SelectOnLeft);
          break;
        case MoveDirection.Up:
          // Both rects use verticalNormalizedPosition, where 1 is the top. From 0.97 with the
          // amount at 0.05, the target is 1.02 clamped to 1.
          this.TargetHorizontal = Mathf.Clamp01(this.ScrollRectHorizontal.verticalNormalizedPosition + this.ScrollAmount);
          this.TargetVertical = Mathf.Clamp01(this.ScrollRectVertical.verticalNormalizedPosition + this.ScrollAmount);
          // In landscape the horizontal rect decides; in portrait the vertical one does. Focus
          // moves up only when that target is clamped exactly to 1, which means it is already at
          // the top edge.
          float targetUp = !Singleton<UIManager>.Instance.IsLandscape() ? this.TargetVertical : this.TargetHorizontal;
          if (targetUp != 1f || this.SelectOnUp == null)
            break;
          EventSystem.current.SetSelectedGameObject(this.SelectOnUp);
          break;
        case MoveDirection.Right:
          if (this.SelectOnRight == null)
            break;
          EventSystem.current.SetSelectedGameObject(this.SelectOnRight);
          break;
        case MoveDirection.Down:
          this.TargetHorizontal = Mathf.Clamp01(this.ScrollRectHorizontal.verticalNormalizedPosition - this.ScrollAmount);
          this.TargetVertical = Mathf.Clamp01(this.ScrollRectVertical.verticalNormalizedPosition - this.ScrollAmount);
          float targetDown = !Singleton<UIManager>.Instance.IsLandscape() ? this.TargetVertical : this.TargetHorizontal;
          // This mirrors Up: for example 0.03 - 0.05 is clamped to 0, and with SelectOnDown set,
          // focus moves down.
          if (targetDown != 0f || this.SelectOnDown == null)
            break;
          EventSystem.current.SetSelectedGameObject(this.SelectOnDown);
          break;
      }
    }

    private void Update()
    {
      if (this.TargetHorizontal >= 0f)
      {
        // The lerp factor is deltaTime*Speed, clamped by Lerp to at most 1. At 0.016 s and Speed
        // 1, each frame closes about 1.6% of the remaining gap, so the motion slows as it nears
        // the target.
        this.ScrollRectHorizontal.verticalNormalizedPosition = Mathf.Lerp(this.ScrollRectHorizontal.verticalNormalizedPosition, this.TargetHorizontal, Time.deltaTime * this.Speed);
        if (Mathf.Abs(this.ScrollRectHorizontal.verticalNormalizedPosition - this.TargetHorizontal) < DISTANCE_FINISHED)
          this.TargetHorizontal = -1f;
      }
      // Each rect is handled independently, so one can finish while the other keeps moving.
      if (this.TargetVertical < 0f)
        return;
      this.ScrollRectVertical.verticalNormalizedPosition = Mathf.Lerp(this.ScrollRectVertical.verticalNormalizedPosition, this.TargetVertical, Time.deltaTime * this.Speed);
      if (Mathf.Abs(this.ScrollRectVertical.verticalNormalizedPosition - this.TargetVertical) >= DISTANCE_FINISHED)
        return;
      this.TargetVertical = -1f;
    }
  }
}
