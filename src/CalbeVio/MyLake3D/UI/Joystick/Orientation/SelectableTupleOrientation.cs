/*
 * An inspector pair linking the landscape and portrait versions of the same control.
 */
using CalbeVio.UI.Selectables;
using System;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Orientation
{
  [Serializable]
  public class SelectableTupleOrientation
  {
    [SerializeField]
    public BBSelectable Landscape;
    [SerializeField]
    public BBSelectable Portrait;
  }
}
