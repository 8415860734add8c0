/*
 * Simulates six caulerpa blades as chains of Verlet particles and draws them as flat, double-sided
 * ribbons in one dynamic mesh whose vertices are the particles' world positions. Each blade's
 * placement, height, width, cross direction and texture column come from the static per-stem
 * tables. Awake builds the chains and then the mesh; GetVertices runs before GetUV and GetColor
 * because it allocates the array they size from. FixedUpdate eases at most one stem's gravity per
 * step, advances the engine and refreshes the vertices when visible. setYPosition plants the stems
 * on the gravel and fits the mesh bounds, while prepareForShadowCast swaps the ribbons for flat
 * fans around each root and back.
 */
using System;
using VerletPhysics;
using UnityEngine;
using AquariumEngine;

namespace AquariumEngine
{
    public class CaulerpaVerlet : DynamicDecoComponent
    {
        private const int heightSegs = 7;
        private const int boneCountPerStem = 6;
        private const int stemCount = 6;
        public Mesh shadowMesh;

        protected Transform _myTransform;
        public Transform myTransform
        {
            get
            {
                if (_myTransform == null) { _myTransform = this.transform; }
		    return _myTransform; 
            }
        }

        public MeshRenderer myMeshRenderer;


        VerletPhysics.VerletEngine engine;
        MeshFilter meshFilter;
        Mesh mesh;

        /// <summary>
        /// One gravity vector per stem, matched to the particles through the stem index each one
        /// gets as gravityIndex.
        /// </summary>
        Vector3[] gravities = new Vector3[stemCount];

        int gravChangeIdx = 0;

        /// <summary>
        /// Root position of each stem in the local x-z plane; entry j is read for stem j, and the
        /// same holds for the other tables below.
        /// </summary>
        static Vector3[] stemPosition = new Vector3[]{
														new Vector3(-0.5f,0,0.6f),
														new Vector3(1.5f,0,-0.8f),
														new Vector3(1.2f,0,1.5f),
														new Vector3(-1.1f,0,-0.9f),
														new Vector3(-1.5f,0,0.8f),
														new Vector3(0.5f,0,1.5f)		  
															};

        /// <summary>
        /// Half-width of each blade: its vertices sit this far on either side of the bone.
        /// </summary>
        static float[] stemWidth = new float[]{
            0.375f,
            0.4f,
            0.35f,
            0.45f,
            0.425f,
            0.41f,
        };

        /// <summary>
        /// Spacing between consecutive particles of each stem, so stem 0 reaches 6 × 0.7 = 4.2 at
        /// rest.
        /// </summary>
        static float[] stemHeight=new float[]{
            0.7f,
            0.6f,
            0.8f,
            0.75f,
            0.66f,
            0.73f
        };

        /// <summary>
        /// Texture column of each stem. GetUV reads uPositions at 2·type and 2·type + 1, so values
        /// must stay within 0 to 3.
        /// </summary>
        static int[] stemType = new int[]{
            0,
            1,
            2,
            3,
            2,
            0
        };

        /// <summary>
        /// Fixed horizontal unit vector across each blade, built from an angle in radians.
        /// </summary>
        static Vector3[] stemDirectiom = new Vector3[]{
            new Vector3(Mathf.Sin(1.5f), 0, Mathf.Cos(1.5f)),
            new Vector3(Mathf.Sin(1.2f), 0, Mathf.Cos(1.2f)),
            new Vector3(Mathf.Sin(4.5f), 0, Mathf.Cos(4.5f)),
            new Vector3(Mathf.Sin(1.7f), 0, Mathf.Cos(1.7f)),
            new Vector3(Mathf.Sin(4.2f), 0, Mathf.Cos(4.2f)),
            new Vector3(Mathf.Sin(5.0f), 0, Mathf.Cos(5.0f))
        };

        /// <summary>
        /// Left and right u bounds of the four texture columns, two entries per column in order.
        /// </summary>
        static float[] uPositions = new float[]{
        //0------------------>1
		//0 0.20214844    0.28515625
		//1 0.43164062    0.49023438
		//2 0.6689453     0.74316406
		//3 0.9902344     
            0f,
            0.20214844f,
            0.28515625f,
            0.43164062f,
            0.49023438f,
            0.6689453f,
            0.74316406f,
            0.9902344f
        };

        public void Awake()
        {
            engine = new VerletPhysics.VerletEngine(3);
            engine.collCheckRadiusQ = 10;

            CreateCaulerpa();


            //make the stem itself
            meshFilter = gameObject.AddComponent<MeshFilter>();

            mesh = new Mesh();
            mesh.vertices = GetVertices();
            mesh.triangles = GetTriangles();
            mesh.colors = GetColor();
            mesh.uv = GetUV();
            mesh.MarkDynamic();
            meshFilter.sharedMesh = mesh;

            for (int i = 0; i < stemCount; i++)
            {
                gravities[i] = new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), 20, UnityEngine.Random.Range(-5.0f, 5.0f));
            }
        }


        void FixedUpdate()
        {
            // gravChangeIdx takes 11 values, and a step of 11 reaches at most one stem. Stem k
            // therefore gets new gravity once every 11 steps, and steps where gravChangeIdx is 6
            // to 10 change nothing.
            if (gravChangeIdx < 10)
            {
                gravChangeIdx++;
            }
            else
            {
                gravChangeIdx = 0;
            }

            for (int i = gravChangeIdx; i < stemCount; i += 11)
            {
                // The new vector is half the old one plus a fresh random one, so the upward part
                // moves from its start of 20 toward 40 (g = 0.5g + 20), with new noise of ±5 in x
                // and ±2.5 in z.
                gravities[i] = gravities[i] * 0.5f + new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), 20, UnityEngine.Random.Range(-5.0f, 5.0f) * 0.5f);
            }

            engine.gravities = gravities;
            engine.Update();

            if (myMeshRenderer.isVisible)
            {
                mesh.vertices = GetVertices();
            }
        }


        /// <summary>
        /// Each stem gets a pinned root (friction 0, inverse mass 0) at height 0 and six particles
        /// spaced stemHeight apart, joined by six bones. Stem j owns particles 7j to 7j+6 and bones
        /// 6j to 6j+5. The particle built in the last pass is never added.
        /// </summary>
        void CreateCaulerpa()
        {
            VerletPhysics.VerletParticle parentParticle = null;
            VerletPhysics.VerletParticle newParticle = null;

            for (int j = 0; j < stemCount; j++)
            {
                Vector3 pos = stemPosition[j];
                float stemLength = stemHeight[j];
                parentParticle = null;

                newParticle = new VerletPhysics.VerletParticle(new Vector3(pos.x, 0, pos.z), 0, 0, j);

                for (int i = 1; i <= heightSegs; i++)
                {
                    engine.AddParticle(newParticle);

                    if (parentParticle != null)
                    {
                        engine.AddBone(VerletPhysics.VerletBone.GetBone(parentParticle, newParticle));
                    }
                    parentParticle = newParticle;



                    newParticle = new VerletPhysics.VerletParticle(new Vector3(pos.x, i * stemLength, pos.z), 0.9f, 1f, j);


                }

            }
        }

        Vector3[] vertices;
        int verticesPerStem;

        /// <summary>
        /// Each stem uses 14 vertices: a left/right pair at the root and one at the top of each of
        /// its six bones, ordered bottom to top as GetTriangles expects. The root pair lies along
        /// the stem's fixed direction. The higher pairs use that direction with y replaced by the
        /// bone's x component and then normalised, so the ribbon tilts as the bone leans.
        /// </summary>
        Vector3[] GetVertices()
        {
            if (vertices == null)
            {
                verticesPerStem = (boneCountPerStem + 1) * 2;
                vertices = new Vector3[verticesPerStem * stemCount];
            }
            Vector3 Width, Direction;
            float w;
            int boneIdx, fromIdx;
            int idx = 0;
            for (int i = 0; i < stemCount; i++)
            {
                boneIdx = i * boneCountPerStem;
                w = stemWidth[i];
                Vector3 stemCustomDir = stemDirectiom[i];
                VerletPhysics.VerletBone parentBone = engine.bones[boneIdx];

                Direction = parentBone.p1.pos - engine.bones[boneIdx].p2.pos;
                Width = new Vector3(stemCustomDir.x, Direction.x, stemCustomDir.z).normalized;

                //make the vertices
                vertices[idx++] = engine.bones[boneIdx].p1.pos - stemCustomDir * w;
                vertices[idx++] = engine.bones[boneIdx].p1.pos + stemCustomDir * w;
                vertices[idx++] = engine.bones[boneIdx].p2.pos - Width * w;
                vertices[idx++] = engine.bones[boneIdx].p2.pos + Width * w;

                for (int j = 1; j < boneCountPerStem; j++)
                {
                    fromIdx = boneIdx + j;
                    VerletPhysics.VerletBone bone = engine.bones[fromIdx];

                    Direction = bone.p1.pos - engine.bones[fromIdx].p2.pos;
                    Width = new Vector3(stemCustomDir.x, Direction.x, stemCustomDir.z).normalized;

                    vertices[idx++] = engine.bones[fromIdx].p2.pos - Width * w;
                    vertices[idx++] = engine.bones[fromIdx].p2.pos + Width * w;

                }

            }
            return vertices;
        }

        /// <summary>
        /// Overwrites the shared vertex array. Each stem becomes seven pairs, each made of the root
        /// position and a point on a unit circle around it in the root's horizontal plane, at 60°
        /// steps; the seventh point closes the circle at the first angle. With the normal triangle
        /// list, each ribbon collapses into a fan around its root, and GetVertices must run again
        /// to restore the blades.
        /// </summary>
        Vector3[] GetShadowVertices()
        {

            if (vertices == null)
            {
                verticesPerStem = (boneCountPerStem + 1) * 2;
                vertices = new Vector3[verticesPerStem * stemCount];
            }
            float w = 1.0f;
            int idx = 0;

            for (int i = 0; i < stemCount; i++)
            {
                Vector3 bottom = engine.bones[i * boneCountPerStem].p1.pos;

                float pRad = Mathf.PI * 2.0f / (heightSegs - 1);

                int j;
                for (j = 0; j < (heightSegs); j++)
                {
                    vertices[idx++] = bottom;
                    vertices[idx++] = bottom + new Vector3(Mathf.Sin(pRad * j) * w, 0, Mathf.Cos(pRad * j) * w);
                }

            }
            return vertices;
        }

        /// <summary>
        /// v runs from 0 at the root pair to 1 at the top pair in steps of 1/6. The left and right
        /// vertices take the two u bounds of the stem's column; type 2, for example, uses 0.6689453
        /// and 0.74316406.
        /// </summary>
        Vector2[] GetUV()
        {
            Vector2[] result = new Vector2[vertices.Length];
            int idx = 0;

            float vPos;
            float h = 1.0f / 6f;
            for (int i = 0; i < stemCount; i++)
            {

                int uIdx = stemType[i] * 2;

                for (int j = 0; j < heightSegs; j++)
                {

                    vPos = j * h;

                    result[idx++] = new Vector2(uPositions[uIdx], vPos);
                    result[idx++] = new Vector2(uPositions[uIdx + 1], vPos);
                }

            }
            return result;
        }

        /// <summary>
        /// Grey shade rises from 0.3 at the root pair to 0.5 at the top pair.
        /// </summary>
        Color[] GetColor()
        {
            Color[] result = new Color[vertices.Length];
            int idx = 0;
            for (int i = 0; i < stemCount; i++)
            {
                for (int j = 0; j < boneCountPerStem + 1; j++)
                {
                    float col = j / (float)boneCountPerStem * 0.2f + 0.3f;
                    result[idx++] = new Color(col, col, col, 1);
                    result[idx++] = new Color(col, col, col, 1);
                }
            }
            return result;
        }

        int[] GetTriangles()
        {

            // 432 = 6 stems × 6 bones × 4 triangles × 3 indices.
            int[] triangles = new int[(boneCountPerStem) * 2 * 3 * stemCount * 2];

            int offSetVert;

            int idx = 0;
            for (int i = 0; i < stemCount; i++)
            {
                for (int j = 0; j < boneCountPerStem; j++)
                {
                    // offSetVert and offSetVert + 1 are the segment's lower pair, and + 2 and + 3
                    // are its upper pair.
                    offSetVert = verticesPerStem * i + j * 2;

                    triangles[idx++] = offSetVert + 0;
                    triangles[idx++] = offSetVert + 1;
                    triangles[idx++] = offSetVert + 3;

                    triangles[idx++] = offSetVert + 0;
                    triangles[idx++] = offSetVert + 3;
                    triangles[idx++] = offSetVert + 2;

                    // The same quad repeated with the opposite winding, so the blade shows from
                    // both sides.
                    triangles[idx++] = offSetVert + 0;
                    triangles[idx++] = offSetVert + 3;
                    triangles[idx++] = offSetVert + 1;

                    triangles[idx++] = offSetVert + 0;
                    triangles[idx++] = offSetVert + 2;
                    triangles[idx++] = offSetVert + 3;

                }
            }
            return triangles;
        }


        /// <summary>
        /// Moves each stem's root to the gravel height under its rest position, 0.01 below the
        /// surface, and shifts the rest of the chain by the same offset with velocity cleared.
        /// Every new position feeds a min/max box; the mesh bounds are centred on that box and
        /// enlarged by 5 in x and z and 1 in y. Ending at the world origin with no rotation keeps
        /// the world-space vertices in place.
        /// </summary>
        public override void setYPosition(Gravel gravel)
        {

            if (engine == null || gravel == null)
                return;

            // The corners start inverted, so the first position sets both of them.
            Vector3 maximumPos = Vector3.one * float.MinValue;
            Vector3 minimumPos = Vector3.one * float.MaxValue;

            myTransform.localPosition = Vector3.zero;
            myTransform.localRotation = Quaternion.identity;


            engine.collCheckCenter = myTransform.position + Vector3.up * 1.5f;
            // Steps of seven land on each stem's root particle.
            for (int cnt = 0; cnt < engine.particles.Count; cnt += (boneCountPerStem + 1))
            {
                VerletPhysics.VerletParticle particle = engine.particles[cnt];




                Vector3 pPos = myTransform.TransformPoint(particle.orgPos);
                float y = gravel.GetHeightAtPosition(pPos);
                y -= 0.01f;
                pPos.y = y;

                Vector3 moveDiff = pPos - particle.pos;

                particle.SetNewPosWithoutSimultion(pPos);

                for (int i = 1; i < boneCountPerStem + 1; i++)
                {
                    if (cnt + i >= engine.particles.Count)
                        continue;

                    particle = engine.particles[cnt + i];


                    Vector3 changePos = particle.pos;

                    changePos += moveDiff;


                    particle.SetNewPosWithoutSimultion(changePos);
                    maximumPos = Vector3.Max(maximumPos, changePos);
                    minimumPos = Vector3.Min(minimumPos, changePos);
                }
                maximumPos = Vector3.Max(maximumPos, pPos);
                minimumPos = Vector3.Min(minimumPos, pPos);
            }

            Vector3 centerPos = (minimumPos + maximumPos) * 0.5f;
            Vector3 maxSize = maximumPos - minimumPos + new Vector3(5, 1, 5);
            mesh.bounds = new Bounds(centerPos, maxSize);
            //everything else on top of terrain
            myTransform.position = Vector3.zero;
            myTransform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// With prepare true, every particle returns to its rest pose and the root fans are shown.
        /// With false, the stems are planted on the current aquarium's gravel again and the blades
        /// are rebuilt.
        /// </summary>
        public override void prepareForShadowCast(bool prepare)
        {
            if (prepare)
            {
                //teleport to zero position temporarily
                myTransform.localPosition = Vector3.zero;
                myTransform.localRotation = Quaternion.identity;

                foreach (VerletPhysics.VerletParticle particle in engine.particles)
                {
                    particle.Reset(myTransform);
                }

                myTransform.position = Vector3.zero;
                myTransform.rotation = Quaternion.identity;

                mesh.vertices = GetShadowVertices();

            }
            else
            {//restore

                setYPosition(Aquarium.currentAquarium.gravel);
                mesh.vertices = GetVertices();
            }
        }
    }
}
