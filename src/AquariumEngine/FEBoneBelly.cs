/*
 * SetPhase stretches the belly's local z scale and lowers its local y from one phase value; with
 * the defaults, phase 1 gives z scale 2.5 and a y offset of -0.16666.
 */
using UnityEngine;
using System;

namespace AquariumEngine
{
	public class FEBoneBelly : FEBone
	{
		public float maxZScale = 1.5f;
		public float maxYDisplace = 0.16666f;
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
		
		/// <summary>
		/// Single.MaxValue means the starting local y is not captured yet; the setter captures it
		/// once, so offsets are always taken from that y and never pile up.
		/// </summary>
		float _orgYPos = Single.MaxValue;
		
		public void SetPhase(float bellyPhase)
		{
			myTransform.localScale = new Vector3(1, 1, 1 + bellyPhase * maxZScale);
			yOffsetPosition = -bellyPhase*maxYDisplace;
		}
	}
}
