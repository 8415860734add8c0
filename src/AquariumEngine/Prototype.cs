/*
 * Base for placeable item types, carrying an id, sort position, premium flag and water type. The
 * display name is looked up by translationKey on every read, and GetUIModel returns null unless
 * overridden.
 */
using CalbeVio.MyLake3D.UI;
using UnityEngine;

namespace AquariumEngine
{
    public class Prototype : MonoBehaviour
    {
        public int uniqueId;
        public int sortIndex;
        public string translationKey;
        public bool isPremium;
        public WaterType waterType;

        public string prototypeName
        {
            get
            {
                return UIInterface.GetLocalisationHandler().GetString(translationKey);
            }
        }

        public virtual GameObject GetUIModel()
        {
            return null;
        }
    }
}
