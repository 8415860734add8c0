/*
 * An inspector pair of a normal and a premium control. ToNormal and ToPremium choose which swap
 * directions SelectableTuplesPremium registers.
 */
using CalbeVio.UI.Selectables;
using System;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Premium
{
  [Serializable]
  public class SelectableTuplePremium
  {
    [SerializeField]
    public BBSelectable Normal;
    [SerializeField]
    public BBSelectable Premium;
    [SerializeField]
    public bool ToNormal = true;
    [SerializeField]
    public bool ToPremium = true;
  }
}
