/*
 * Shared fin settings, plus a lazily cached lookup of the nearest FEBoneSpine at or above the
 * parent transform, whose finAngle the fin subclasses blend into their pose.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneFin : FEBone
	{
		public float initialZAngle = 0;
		public float downZDeltaAngle = 90;
		public float softness = 1.0f;
		
		protected FEBoneSpine _spineParent;
		public FEBoneSpine spineParent
		{
			get
			{
				if(_spineParent == null && myTransform.parent!=null)
				{
					_spineParent = myTransform.parent.GetComponentInParent<FEBoneSpine>();
				}
				return _spineParent;
			}
		}
	}
}
