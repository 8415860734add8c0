/*
 * Builds lookup tables that swap controls between their normal and premium versions.
 * InitIfRequired fills them once from the inspector pairs; Get maps a single object, and GetAll
 * exposes the whole table for one direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Premium
{
  [Serializable]
  public class SelectableTuplesPremium
  {
    [SerializeField]
    protected SelectableTuplePremium[] SelectableTuplePremium;
    protected Dictionary<GameObject, GameObject> DictionaryNormal;
    protected Dictionary<GameObject, GameObject> DictionaryPremium;

    public void InitIfRequired()
    {
      // DictionaryNormal serves as the "already built" marker, so repeat calls do nothing.
      if (this.DictionaryNormal != null)
        return;
      this.DictionaryNormal = new Dictionary<GameObject, GameObject>();
      this.DictionaryPremium = new Dictionary<GameObject, GameObject>();
      foreach (SelectableTuplePremium selectableTuplePremium in this.SelectableTuplePremium)
      {
        if ((UnityEngine.Object) selectableTuplePremium.Normal != (UnityEngine.Object) null && (UnityEngine.Object) selectableTuplePremium.Premium != (UnityEngine.Object) null)
        {
          // ToNormal adds a premium-to-normal entry and ToPremium adds a normal-to-premium entry.
          // Turning one off makes that swap one-way. Add throws on a duplicate key.
          if (selectableTuplePremium.ToNormal)
            this.DictionaryPremium.Add(selectableTuplePremium.Premium.gameObject, selectableTuplePremium.Normal.gameObject);
          if (selectableTuplePremium.ToPremium)
            this.DictionaryNormal.Add(selectableTuplePremium.Normal.gameObject, selectableTuplePremium.Premium.gameObject);
        }
      }
    }

    public Dictionary<GameObject, GameObject> GetAll(bool premium)
    {
      // premium true returns the normal-to-premium table, matching Get.
      return premium ? this.DictionaryNormal : this.DictionaryPremium;
    }

    public GameObject Get(bool premium, GameObject selectable)
    {
      if ((UnityEngine.Object) selectable == (UnityEngine.Object) null)
        return (GameObject) null;
      GameObject gameObject;
      // A key that is not found leaves the out value null.
      if (premium)
        this.DictionaryNormal.TryGetValue(selectable, out gameObject);
      else
        this.DictionaryPremium.TryGetValue(selectable, out gameObject);
      return gameObject;
    }
  }
}
