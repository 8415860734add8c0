/*
 * Poses a pelvic fin: x leans by baseXAngle minus the spine segment's finAngle times softness, z
 * tilts with upDownPhase, and the bone copies the belly bone's vertical offset.
 */
using UnityEngine;
using System;

namespace AquariumEngine
{
	public class FEBonePelvicFin : FEBoneFin
	{
		public float baseXAngle = 0;
		float _yOffsetPosition = 0;
		public float yOffsetPosition
		{
			get
			{
				return _yOffsetPosition;
			}
			private set
			{
				if(_yOffsetPosition!=value)
				{
					_yOffsetPosition = value;
					Vector3 l_pos = myTransform.localPosition;
					if(_orgYPos == Single.MaxValue)
					{
						_orgYPos = l_pos.y;
					}
					l_pos.y = _orgYPos + _yOffsetPosition;
					myTransform.localPosition = l_pos;
				}
			}
		}
		float _orgYPos = Single.MaxValue;
		public FEBoneBelly bellyBone;

		public void ApplyAngles(float upDownPhase)
		{
			myTransform.localEulerAngles = new Vector3(baseXAngle - spineParent.finAngle * softness, 0, initialZAngle + upDownPhase*downZDeltaAngle);
			// This reads the belly's current offset, so the belly's SetPhase must run first in the
			// same step for both to move together; the offset is added to this fin's own
			// first-seen y.
			yOffsetPosition = bellyBone.yOffsetPosition;
		}
	}
}
