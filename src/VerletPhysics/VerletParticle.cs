/*
 * A point mass for Verlet integration: its velocity is implied by pos minus oldPos, and orgPos
 * keeps its rest position.
 */
using UnityEngine;

namespace VerletPhysics
{
	public class VerletParticle
	{
        public Vector3 orgPos;
		public Vector3 pos;
		public Vector3 oldPos;
        float friction;
		public Vector3 force;
		public float invMass;
        public int gravityIndex;
        

		public VerletParticle(Vector3 pos, float friction, float invMass,int gravityIndex)
		{
            this.orgPos = pos;
			this.pos = pos;
            this.oldPos = this.pos;
            this.friction = friction;
            this.force = Vector3.zero;
            this.invMass = invMass;
            this.gravityIndex = gravityIndex;
		}

		/// <summary>
		/// Advances the particle by one Verlet integration step.
		/// </summary>
		/// <param name='mult'>
		/// Multiplier applied to the force.
		/// </param>
		public void UpdatePos(float mult)
		{
            // friction scales the step carried over from last time, so 0.9 with pos 1, oldPos 0.8
            // and no force gives 1.18. A particle with friction 0 and inverse mass 0 never moves.
            Vector3 oldPosUV = pos;
            pos += (pos - oldPos) * friction + force*mult*invMass;
            oldPos = oldPosUV;
		}

        /// <summary>
        /// Setting pos and oldPos equal gives zero implied velocity, so the particle does not
        /// spring back after being placed.
        /// </summary>
        public void SetNewPosWithoutSimultion(Vector3 newPos)
        {
            this.pos = newPos;
            this.oldPos = newPos;
            force = Vector3.zero;
        }

        public void Reset(Transform t)
        {
            SetNewPosWithoutSimultion(t.TransformPoint(orgPos));
        }
	}
}
