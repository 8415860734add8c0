/*
 * Base bone component that lazily caches its own Transform and the FEBone found on its parent
 * transform.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBone : MonoBehaviour
	{
		private Transform _myTransform;
		public Transform myTransform
		{
			get
			{
				if(_myTransform==null)
				{
					_myTransform = transform;
				}
				return _myTransform;
			}
		}
		
		protected FEBone _parent;
		public FEBone parent
		{
			get
			{
				// If the parent has no FEBone the cache stays null, so the lookup runs again on
				// every access.
				if(_parent==null && myTransform.parent!=null)
				{
					_parent = myTransform.parent.GetComponent<FEBone>();
				}
				return _parent;
			}
		}
	}
}
