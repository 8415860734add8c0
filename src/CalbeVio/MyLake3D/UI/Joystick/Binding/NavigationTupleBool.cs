/*
 * Serializable pair of UI Navigation settings, Set and NotSet, each with its own reset flag; the
 * Header attributes label the two groups in the inspector.
 */
using System;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Joystick.Binding {
	[System.Serializable]
	public struct NavigationTupleBool {
		[Header("[Set]")]
		[SerializeField]
		public UnityEngine.UI.Navigation Set;
		[SerializeField]
		public bool ResetSet;
		[Header("[NotSet]")]
		[SerializeField]
		public UnityEngine.UI.Navigation NotSet;
		[SerializeField]
		public bool ResetNotSet;
	}
}
