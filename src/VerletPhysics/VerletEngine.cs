/*
 * Runs a Verlet simulation of particles linked by bones: each Update sets forces from a gravity
 * table, advances particles by the squared frame time, then pushes them out of nearby colliders
 * and relaxes bone lengths. Colliders sit in one static list shared by every engine and are
 * filtered on each update.
 */
using UnityEngine;
using System.Collections.Generic;
using CalbeVio;

namespace VerletPhysics
{
	public class VerletEngine
	{
		public List<VerletParticle> particles { get; private set; }
		public List<VerletBone> bones { get; private set; }
		/// <summary>
		/// The constructor always overwrites this initial 3 with its own parameter, which defaults
		/// to 1.
		/// </summary>
		private int numIterations = 3;
		
		/// <summary>
		/// Indexed by each particle's gravityIndex; while null, forces are left as they were.
		/// </summary>
		public Vector3[] gravities;
		
		public VerletEngine(int numIterations=1)
		{
			particles = new List<VerletParticle>();
			bones = new List<VerletBone>();
			gravities = null;
			this.numIterations = numIterations;
		}
		
		public void AddParticle(VerletParticle p)
		{
			particles.Add(p);
		}
		
		public void AddBone(VerletBone b)
		{
			bones.Add(b);
		}
		
		public void Update()
		{
			AccumulateForces();
			VerletStep(Time.deltaTime);
			SatisfyConstraints();
		}
		
		private void AccumulateForces()
		{
			if(gravities != null)
			{
				foreach(VerletParticle p in particles)
				{
					p.force = gravities[p.gravityIndex];
				}
			}
		}
		
		private void VerletStep(float dTime)
		{
			float ddTime = Time.deltaTime * Time.deltaTime;
			foreach (VerletParticle p in particles)
			{
				p.UpdatePos(ddTime);
			}
		}
		
		private static List<VerletCollider> allColliders = new List<VerletCollider>();
		
		private List<VerletCollider> affectedColliders = new List<VerletCollider>();
		public Vector3 collCheckCenter = Vector3.zero;
		public float collCheckRadiusQ = 1f;
		
		private void RefreshAffectedColliders()
		{
			affectedColliders.Clear();
			foreach(VerletCollider c in allColliders)
			{
				if(c.IsInRange(collCheckCenter,collCheckRadiusQ))
				{
					affectedColliders.Add(c);
				}
			}
		}
		
		private void SatisfyConstraints()
		{
			RefreshAffectedColliders();
			
			foreach (VerletParticle p in particles)
			{
				// Particles with invMass at or below zero are never pushed out of colliders.
				if(p.invMass <= 0.0f){continue;}
				
				foreach(VerletCollider vc in affectedColliders)
				{
					// Stops at the first collider that moves the particle, so each particle is
					// pushed at most once per update.
					if(vc.MoveOutside(ref p.pos))
					{
						break;
					}
				}
			}

			for (int i = 0; i < numIterations; ++i)
			{
				foreach (VerletBone b in bones)
				{
					Vector3 d = b.p2.pos - b.p1.pos;
					float cl = d.magnitude;
					// Splits the length error by inverse mass, so a pinned end (invMass 0) stays
					// put and the other end takes the whole correction. Two coincident particles
					// (cl 0) or two pinned ends give a zero divisor, and such a bone is skipped.
					float divisor = cl * (b.p1.invMass + b.p2.invMass);
					if(divisor == 0.0f){continue;}
					// Example: length 1, cl 2 and both invMass 1 give divisor 4 and idcl 0.25, so
					// each end moves half a unit and the bone ends at length 1.
					float idcl = (cl - b.length) / divisor;

					b.p1.pos += d * idcl * b.p1.invMass;
					b.p2.pos -= d * idcl * b.p2.invMass;
				}
			}
		}
		
		public static void AddCollider(VerletCollider vc)
		{
			allColliders.Add(vc);
		}
		
		public static void RemoveCollider(VerletCollider vc)
		{
			allColliders.Remove(vc);
		}
	}
}
