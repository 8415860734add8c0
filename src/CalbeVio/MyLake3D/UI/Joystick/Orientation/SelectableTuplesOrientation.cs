/*
 * Builds lookup tables from the inspector pairs so one control can be swapped for its partner when
 * orientation changes. Init must run before Get, since the dictionaries are null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Orientation
{
  [Serializable]
  public class SelectableTuplesOrientation
  {
    [SerializeField]
    protected SelectableTupleOrientation[] SelectableTupleOrientation;
    protected Dictionary<GameObject, GameObject> DictionaryHorizontal;
    protected Dictionary<GameObject, GameObject> DictionaryVertical;

    public void Init()
    {
      this.DictionaryHorizontal = new Dictionary<GameObject, GameObject>();
      this.DictionaryVertical = new Dictionary<GameObject, GameObject>();
      foreach (SelectableTupleOrientation selectableTupleOrientation in this.SelectableTupleOrientation)
      {
        // A pair is skipped if either side is unassigned.
        if (selectableTupleOrientation.Landscape != null && selectableTupleOrientation.Portrait != null)
        {
          // Dictionary.Add throws if the same object appears in two pairs. DictionaryHorizontal
          // maps landscape to portrait, and DictionaryVertical maps portrait to landscape.
          this.DictionaryHorizontal.Add(selectableTupleOrientation.Landscape.gameObject, selectableTupleOrientation.Portrait.gameObject);
          this.DictionaryVertical.Add(selectableTupleOrientation.Portrait.gameObject, selectableTupleOrientation.Landscape.gameObject);
        }
      }
    }

    public GameObject Get(bool landscape, GameObject selectable)
    {
      if (selectable == null)
        return null;
      GameObject gameObject;
      // With landscape true, a landscape object is looked up and its portrait partner returned. An
      // unknown key leaves the out value null.
      if (landscape)
        this.DictionaryHorizontal.TryGetValue(selectable, out gameObject);
      else
        this.DictionaryVertical.TryGetValue(selectable, out gameObject);
      return gameObject;
    }
  }
}
