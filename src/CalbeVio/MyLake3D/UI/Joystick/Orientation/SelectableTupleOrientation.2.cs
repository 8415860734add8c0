/*
 * Serializable pair of UI Selectables, one for landscape and one for portrait.
 */
using System;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Orientation {
	[System.Serializable]
	public struct SelectableTupleOrientation {
		[SerializeField]
		public UnityEngine.UI.Selectable Landscape;
		[SerializeField]
		public UnityEngine.UI.Selectable Portrait;
	}
}
