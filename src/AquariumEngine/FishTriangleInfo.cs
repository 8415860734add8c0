/*
 * Holds the triangle index lists for each fin group of the shared fish mesh, which FishVisual
 * reorders.
 */
using UnityEngine;

namespace AquariumEngine {
	public class FishTriangleInfo : MonoBehaviour {
	
		public int[] triLeftPelvic;
		public int[] triRightPelvic;
		public int[] triLeftPectoral;
		public int[] triRightPectoral;
		public int[] triTail;
		public int[] triBack;
		public int[] triAnal;
	
	}
}
