/*
 * Simulates a cluster of 30 anemone tentacles as chains of Verlet particles and draws them as one
 * dynamic mesh built directly from the particle positions. Awake builds the particle chains in the
 * engine and then the mesh. GetVertices must run before the other mesh builders, because it sizes
 * the vertex array and the widths that GetUV, GetColor and GetTriangles read. Each FixedUpdate
 * nudges the per-tentacle gravity vectors, steps the engine and rewrites the vertices while the
 * renderer is visible. setYPosition plants every root on the gravel and moves the object to the
 * world origin, because the vertices hold world-space positions; prepareForShadowCast switches
 * between a rest pose with doubled widths and that planted pose.
 */
using UnityEngine;


using AquariumEngine;

namespace AquariumEngine
{
    public class AnemoneVerlet : DynamicDecoComponent
    {
        /// <summary>
        /// Number of vertex rings per tentacle (the root plus the top of each of the six bones),
        /// which is also the number of particles per tentacle and the length of tWidth.
        /// </summary>
        private const int heightSegs = 7;
		private const int boneCountPerTentacle = 6;
		private const int tentacleCount = 30;

	    protected Transform _myTransform;
        public Transform myTransform
        {
            get {
                if (_myTransform == null)
                {
                    _myTransform = this.transform; } return _myTransform; }
        }
		
		public MeshRenderer myMeshRenderer;




		VerletPhysics.VerletEngine engine;
        MeshFilter meshFilter;
		Mesh mesh;
		
		/// <summary>
		/// One gravity vector per tentacle; the particles of tentacle j carry j as gravityIndex,
		/// which lines them up with this array.
		/// </summary>
		Vector3[] gravities=new Vector3[tentacleCount];

		/// <summary>
		/// Selects which tentacles get a new gravity in the current step; it cycles 1 to 7 and then
		/// 0, so it takes eight values.
		/// </summary>
		int gravChangeIdx=0;

		public void Awake ()
		{

			engine = new VerletPhysics.VerletEngine (1);
			engine.collCheckRadiusQ = 10;
	

			CreateAnemone ();
		
			
			//make the stem itself
			meshFilter = gameObject.AddComponent <MeshFilter> ();
	
			mesh = new Mesh ();
			// GetVertices runs first because it allocates vertices, sets verticesPerTentacle and
			// fills tWidth, and the next three calls depend on all of these.
			mesh.vertices = GetVertices ();
			mesh.triangles = GetTriangles ();
			mesh.colors=GetColor();
			mesh.uv=GetUV();

			mesh.MarkDynamic ();
			meshFilter.sharedMesh = mesh;



			// Initial gravity points up at 20, with a random horizontal lean of up to 20 each way.
			for(int i=0;i<tentacleCount;i++){
				gravities[i]=new Vector3(Random.Range(-20.0f,20.0f),20,Random.Range(-20.0f,20.0f));
			}
			
		}



		void FixedUpdate ()
		{
			if(gravChangeIdx<heightSegs){
				gravChangeIdx++;
			}else{
				gravChangeIdx=0;
			}

			// Updates every eighth tentacle starting at gravChangeIdx, so each tentacle is
			// refreshed once per eight fixed steps; with gravChangeIdx 3 that means tentacles 3,
			// 11, 19 and 27.
			for(int i=gravChangeIdx;i<tentacleCount;i+=boneCountPerTentacle+2){
				// The new vector is half the old one plus a fresh random one, so the upward part
				// settles at 20 (g = 0.5g + 10), with new noise of ±10 in x and ±5 in z.
				gravities[i]=gravities[i]*0.5f+new Vector3(Random.Range(-10.0f,10.0f),10,Random.Range(-10.0f,10.0f)*0.5f);
			}

			engine.gravities = gravities;
			engine.Update ();

			// While off screen only the vertex upload is skipped; the simulation keeps advancing.
			if (myMeshRenderer.isVisible) {
				mesh.vertices = GetVertices ();
			}

		}


		/// <summary>
		/// Each tentacle gets seven particles and six bones: a pinned root (friction 0, inverse
		/// mass 0) at height 0, then particles at L, 2L up to 5L, and a tip at 6·L·0.84 = 5.04L,
		/// where L is random between 0.3 and 0.5. Tentacle j therefore owns particles 7j to 7j+6
		/// and bones 6j to 6j+5, which is the layout GetVertices and setYPosition index by.
		/// </summary>
		void CreateAnemone ()
		{
			VerletPhysics.VerletParticle parentParticle = null;
			VerletPhysics.VerletParticle newParticle = null;
			
			for (int j=0; j<tentacleCount; j++) {
				Vector3 pos=getTentaclePosition(j);
				float tentacleLength=Random.Range(0.3f,0.5f);
				parentParticle=null;
				
				newParticle=new VerletPhysics.VerletParticle(new Vector3(pos.x,0,pos.z),0,0,j);
				
				// Each pass adds the particle made in the previous pass, so the particle made in
				// the last pass (i = 7) is never added.
				for (int i=1; i<=heightSegs; i++) {
					engine.AddParticle (newParticle);
					
					if (parentParticle != null) {
						engine.AddBone (VerletPhysics.VerletBone.GetBone (parentParticle, newParticle));
					}
					parentParticle = newParticle;			
					
					if (i < boneCountPerTentacle) {
						newParticle = new VerletPhysics.VerletParticle (new Vector3 (pos.x, i * tentacleLength, pos.z), 0.9f, 1, j);
					} else {//for tips
						newParticle=new VerletPhysics.VerletParticle(new Vector3(pos.x,i*tentacleLength*0.84f,pos.z),0.9f,1,j);
					}
					
					
				}
				
			}
		}
		
		/// <summary>
		/// Places the tentacles on three rings of ten with radius 0.9, 0.6 and 0.3, in 36° steps;
		/// the second and third rings are turned by 24° and 12°. For example, i = 12 gives 12·36° +
		/// 24° = 456°, which is 96° on the 0.6 ring. Any index from 30 up lands at the origin.
		/// </summary>
		Vector3 getTentaclePosition(int i){
			//1st order
			if(i<10){
				float fact=2f*Mathf.PI/10;
				float rad=0.9f;
				return new Vector3(Mathf.Sin (i*fact)*rad,0,Mathf.Cos(i*fact)*rad);
			}else if(i<20){//2nd
				float fact=2f*Mathf.PI/10;
				float phaseHack=2f*Mathf.PI*2/30;
				float rad=0.6f;
				return new Vector3(Mathf.Sin (i*fact+phaseHack)*rad,0,Mathf.Cos(i*fact+phaseHack)*rad);
			}else if(i<tentacleCount){//3rd
				float fact=2f*Mathf.PI/10;
				float phaseHack=2f*Mathf.PI*1/30;
				float rad=0.3f;
				return new Vector3(Mathf.Sin (i*fact+phaseHack)*rad,0,Mathf.Cos(i*fact+phaseHack)*rad);
			}else{

				return new Vector3(0,0,0);
			}

		}

		/// <summary>
		/// For mult 1, rings 0 to 5 get widths from 0.19 down to 0.09 in steps of 0.02. Ring 5 is
		/// then cut to 0.063, and the tip gets half of that, 0.0315.
		/// </summary>
		private void _calcWidth(float mult=1f){
			tWidth=new float[heightSegs];
			for (int i=0; i<boneCountPerTentacle; i++) {
				tWidth[i]=0.05f+((heightSegs-i)*0.02f);
				tWidth[i]*=mult;
			}
			tWidth [boneCountPerTentacle - 1] *= 0.7f;
			tWidth[boneCountPerTentacle] = tWidth[boneCountPerTentacle - 1] * 0.5f;
		}

		Vector3[] vertices;
		float[] tWidth;
		int verticesPerTentacle;
        Vector3 transformedTargetCenter;
        /// <summary>
        /// Rewrites the cached array, which is allocated only once, from the current bone
        /// positions. Each tentacle uses 25 vertices: six rings of four (at the root and at the top
        /// of bones 0 to 4) and one tip point. Each ring is the bone point plus offsets along two
        /// side directions and their sum.
        /// </summary>
        Vector3[] GetVertices ()
		{
			if (vertices == null) {
				verticesPerTentacle=boneCountPerTentacle*4+1;
				vertices = new Vector3[verticesPerTentacle*tentacleCount];
				_calcWidth(1);
			}
			Vector3 parentBoneDir,forward,right;
			Vector3 normal;
			int boneIdx,fromIdx;
			int idx=0;
			for (int i=0; i<tentacleCount; i++) {
				boneIdx=i*boneCountPerTentacle;
				VerletPhysics.VerletBone parentBone=engine.bones[boneIdx];
				
				// This direction points from the upper particle down to the lower one. The side
				// directions come from it by a 90° turn in the x-y plane followed by a cross
				// product, so they turn with the bone.
				parentBoneDir=parentBone.p1.pos-engine.bones[boneIdx].p2.pos;
				right=new Vector3 (-parentBoneDir.y, parentBoneDir.x, parentBoneDir.z);
				forward=right.normalized;
				normal=Vector3.Cross(parentBoneDir,forward);
				right=normal.normalized;
				
				//make the vertices
				vertices[idx++]=engine.bones[boneIdx].p1.pos;
				vertices[idx++]=engine.bones[boneIdx].p1.pos+Vector3.right*tWidth[0];
				vertices[idx++]=engine.bones[boneIdx].p1.pos+(Vector3.right+Vector3.forward)*tWidth[0];
				vertices[idx++]=engine.bones[boneIdx].p1.pos+Vector3.forward*tWidth[0];
				
				vertices[idx++]=engine.bones[boneIdx].p2.pos;
				vertices[idx++]=engine.bones[boneIdx].p2.pos+forward*tWidth[1];
				vertices[idx++]=engine.bones[boneIdx].p2.pos+(right+forward)*tWidth[1];
				vertices[idx++]=engine.bones[boneIdx].p2.pos+right*tWidth[1];
				
				for (int j=1; j<boneCountPerTentacle; j++) {
					fromIdx=boneIdx+j;
					// Bones 1 to 4 each add a ring at their upper end. The last bone adds only the
					// tip point, offset with the directions left over from bone 4.
					if(j<boneCountPerTentacle-1){
						VerletPhysics.VerletBone bone=engine.bones[fromIdx];
						parentBoneDir=bone.p1.pos-engine.bones[fromIdx].p2.pos;
						forward = new Vector3(-parentBoneDir.y, parentBoneDir.x, parentBoneDir.z).normalized;
						normal=Vector3.Cross(parentBoneDir,forward);
						right=normal.normalized;
						
						vertices[idx++]=engine.bones[fromIdx].p2.pos;
						vertices[idx++]=engine.bones[fromIdx].p2.pos+forward*tWidth[j+1];
						vertices[idx++]=engine.bones[fromIdx].p2.pos+(right+forward)*tWidth[j+1];
						vertices[idx++]=engine.bones[fromIdx].p2.pos+right*tWidth[j+1];
					}else{
						vertices[idx++]=engine.bones[fromIdx].p2.pos+(forward+right)*tWidth[j+1];
					}
					
				}
				
			}
			return vertices;
		}
		
		/// <summary>
		/// Each tentacle gets a random u shift of 0 to 0.5. Ring k sits at v = k/6 (ring 3 at 0.5),
		/// and its four vertices take u at the shift, +0.25, +0.5 and +0.25. The tip row writes
		/// only its single vertex.
		/// </summary>
		Vector2[] GetUV ()
		{
			Vector2[] result = new Vector2[vertices.Length];
			for (int i=0; i<tentacleCount; i++) {
				float add=Random.Range(0,0.5f);
				for (int boneIdx=0; boneIdx<heightSegs; boneIdx++) {
					int idx=i*verticesPerTentacle+boneIdx*4;
					result[idx++]=new Vector2(add,boneIdx/(float)(heightSegs-1));
					if(boneIdx<heightSegs-1){
						result[idx++]=new Vector2(add+0.25f,boneIdx/(float)(heightSegs-1));
						result[idx++]=new Vector2(add+0.5f,boneIdx/(float)(heightSegs-1));
						result[idx++]=new Vector2(add+0.25f,boneIdx/(float)(heightSegs-1));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Grey shade rises from 0.4 at the root ring to 0.7 at the tip, by 0.05 per ring.
		/// </summary>
		Color[] GetColor(){
			Color[] result=new Color[vertices.Length];
			for (int i=0; i<tentacleCount; i++) {
				for (int boneIdx=0; boneIdx<heightSegs; boneIdx++) {
					int idx=i*verticesPerTentacle+boneIdx*4;
					float col=boneIdx/(float)(heightSegs-1)*0.3f+0.4f;
					result[idx++]=new Color(col,col,col,1);
					if(boneIdx<heightSegs-1){
						result[idx++]=new Color(col,col,col,1);
						result[idx++]=new Color(col,col,col,1);
						result[idx++]=new Color(col,col,col,1);
					}
				}
			}
			return result;
		}
		
		int[] GetTriangles ()
		{
			
			// 3960 = 30 tentacles × (4 tip triangles + 20 side quads × 2 triangles) × 3 indices.
			int[] triangles = new int[3960];
			
			
			int offSetVert;
			int offSetVertBottom;
			
			
			
			int idx = 0;
			for (int i=0; i<tentacleCount; i++) {
				offSetVert=verticesPerTentacle*i;
			    offSetVertBottom=offSetVert+verticesPerTentacle;
				
				// offSetVertBottom − 1 is this tentacle's tip vertex and the four indices before
				// it are its last ring, so these four triangles fan the tip over that ring.
				triangles [idx++] = offSetVertBottom - 1;
				triangles [idx++] = offSetVertBottom - 2;
				triangles [idx++] = offSetVertBottom - 3;
				
				triangles [idx++] = offSetVertBottom - 1;
				triangles [idx++] = offSetVertBottom - 3;
				triangles [idx++] = offSetVertBottom - 4;

				triangles [idx++] =offSetVertBottom - 1;
				triangles [idx++] =offSetVertBottom - 4;
				triangles [idx++] =offSetVertBottom - 5;
				
				triangles [idx++] = offSetVertBottom - 1;
				triangles [idx++] = offSetVertBottom - 5;
				triangles [idx++] = offSetVertBottom - 2;
				
				
				// Each vertex from the second ring onward is joined to the ring below it by two
				// triangles, and the fourth vertex of a ring wraps back to the first. For j = 7,
				// forIdx becomes 4, which gives the triangles (7, 4, 3) and (4, 0, 3).
				for (int j=4; j<verticesPerTentacle-1; j++) {
					
					int vidx=offSetVert+j;
					int forIdx=vidx+1;
					
					if(j%4==3){
						forIdx-=4;
					}
					triangles[idx]=vidx;
					triangles[idx+1]=forIdx;
					triangles[idx+2]=vidx-4;
					
					triangles[idx+3]=triangles[idx+1];
					triangles[idx+4]=triangles[idx+3]-4;
					triangles[idx+5]=vidx-4;

					idx+=6;
				}
				
			}
			

			return triangles;
		}


		
		/// <summary>
		/// The local transform is reset first so that TransformPoint reads orgPos in the parent's
		/// space. At the end the object goes to the world origin with no rotation, because the mesh
		/// vertices are world-space particle positions and would otherwise be displaced.
		/// </summary>
		public override void setYPosition (Gravel gravel)
		{

			if (engine == null||gravel==null)
				return;

			myTransform.localPosition = Vector3.zero;
			myTransform.localRotation = Quaternion.identity;
            // Kept for GetRandomPointInTarget; it stays zero until setYPosition first runs.
            transformedTargetCenter = myTransform.TransformPoint(targetCenter);

			engine.collCheckCenter = myTransform.position+Vector3.up*1.5f;
            // A fixed 5 × 3.5 × 5 box centred 1.5 above the object's current position; it is not
            // fitted to the particles.
            mesh.bounds = new Bounds(myTransform.position+Vector3.up*1.5f, new Vector3(5, 3.5f, 5));

			// Steps of seven land on each tentacle's root particle, following the order used in
			// CreateAnemone.
			for(int cnt=0;cnt<engine.particles.Count;cnt+=boneCountPerTentacle+1)
			{
				VerletPhysics.VerletParticle particle = engine.particles[cnt];
				
				Vector3 newPos= myTransform.TransformPoint (particle.orgPos);
				float y = gravel.GetHeightAtPosition (newPos);
				y-=0.1f;
			    newPos.y = y;
				
		        // The rest of the chain is shifted by the same offset as the root, and
		        // SetNewPosWithoutSimultion clears its velocity.
		        Vector3 moveDiff=newPos-particle.pos;
				
				particle.SetNewPosWithoutSimultion(newPos);
				
				
				for(int i=1;i<boneCountPerTentacle+1;i++){
					if(cnt+i>=engine.particles.Count)
						continue;
					
					particle = engine.particles[cnt+i];
					
					Vector3 changePos=particle.pos;
					changePos+=moveDiff;
					
		    		particle.SetNewPosWithoutSimultion(changePos);
				}
				
			}
			//everything else on top of terrain
			myTransform.position = Vector3.zero;
			myTransform.rotation = Quaternion.identity;
		}
		
		/// <summary>
		/// With prepare true, every particle returns to its rest pose (orgPos through the zeroed
		/// local transform, not placed on the gravel) and the tentacles are drawn twice as wide.
		/// With false, they are planted on the current aquarium's gravel again at normal width.
		/// </summary>
		public override void prepareForShadowCast(bool prepare){
			if(prepare){
				//teleport to zero position temporarily
				myTransform.localPosition = Vector3.zero;
				myTransform.localRotation = Quaternion.identity;
				
				foreach(VerletPhysics.VerletParticle particle in engine.particles)
				{		               
					particle.Reset(myTransform);			
				}
				
				myTransform.position = Vector3.zero;
				myTransform.rotation = Quaternion.identity;
				_calcWidth(2);
				mesh.vertices = GetVertices();
				
			}else{//restore
				
				setYPosition(Aquarium.currentAquarium.gravel);
				_calcWidth(1);
				mesh.vertices=GetVertices();
			}
		}

        /// <summary>
        /// Draws points in a cube of half-size targetRadius until one falls inside the sphere
        /// (about 52% of draws do), which gives a uniform point in a ball around
        /// transformedTargetCenter.
        /// </summary>
        public Vector3 GetRandomPointInTarget()
        {
            Vector3 rndPoint;

            do
            {
                rndPoint = new Vector3(Random.Range(-targetRadius, targetRadius), Random.Range(-targetRadius,targetRadius), Random.Range(-targetRadius, targetRadius));
            } while (rndPoint.sqrMagnitude > targetRadius*targetRadius);

            return transformedTargetCenter+rndPoint;
        }
	}
}
