using UnityEngine;

namespace AquariumEngine {

	/// <summary>
	/// Optional component of a decoration which handles its custom placement
	/// and shadow preparation code.
	/// </summary>
	public abstract class DynamicDecoComponent : MonoBehaviour {
		/// <summary>
		/// Local-space target sphere, drawn in the editor when selected; Decoration uses it for
		/// anemones through AnemoneVerlet.
		/// </summary>
		public Vector3 targetCenter;
		public float targetRadius;

		public abstract void setYPosition(Gravel gravel);
		public abstract void prepareForShadowCast(bool prepare);


		#region Unity stuff
		void OnDrawGizmosSelected() {
			Vector3 worldTargetCenter = transform.TransformPoint(targetCenter);
			Gizmos.DrawSphere(worldTargetCenter, 0.1f);
			Gizmos.DrawWireSphere(worldTargetCenter, targetRadius);
		}
		#endregion
	}
}
