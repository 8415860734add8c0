/*
 * Serializable pair of UI Selectables, Normal and Premium, with ToNormal and ToPremium booleans.
 */
using System;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick {
	[System.Serializable]
	public struct SelectableTuplePremium {
		[SerializeField]
		public UnityEngine.UI.Selectable Normal;
		[SerializeField]
		public UnityEngine.UI.Selectable Premium;
		[SerializeField]
		public bool ToNormal;
		[SerializeField]
		public bool ToPremium;
	}
}
