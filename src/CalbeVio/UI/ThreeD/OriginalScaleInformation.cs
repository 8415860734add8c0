/*
 * Records an optional original scale along with three axis ratios derived when it is set, so
 * callers can read the proportions without recomputing them.
 */
using System;



using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeVio.UI.ThreeD
{
	struct OriginalScaleInformation
	{
		private Single _OriginalScaleZInRelationToX;
		private Single _OriginalScaleZInRelationToY;
		private Single _OriginalScaleYInRelationToX;

		private Nullable<Vector3> _OriginalScale;
		public Boolean IsFilled()
		{
			return OriginalScale != null;
		}
		public Nullable<Vector3> OriginalScale
		{
			get { return _OriginalScale; }
			set
			{
				_OriginalScale = value;
				// Clearing the scale zeroes all ratios. For a scale of (2, 4, 8), z/x is 4, z/y is
				// 2 and y/x is 2; a zero x or y component gives an infinite or NaN ratio under
				// float division rather than an exception.
				if (value == null)
				{
					_OriginalScaleZInRelationToX = _OriginalScaleZInRelationToY = _OriginalScaleYInRelationToX = 0;
				}
				else
				{
					_OriginalScaleZInRelationToX = value.Value.z / value.Value.x;
					_OriginalScaleZInRelationToY = value.Value.z / value.Value.y;
					_OriginalScaleYInRelationToX = value.Value.y / value.Value.x;
				}
			}
		}
		public Single OriginalScaleZInRelationToX { get { return _OriginalScaleZInRelationToX; } }
		public Single OriginalScaleZInRelationToY { get { return _OriginalScaleZInRelationToY; } }
		public Single OriginalScaleYInRelationToX { get { return _OriginalScaleYInRelationToX; } }
	}
}
