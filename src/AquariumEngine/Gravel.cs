/*
 * Builds a procedural aquarium floor and keeps its materials updated. GetGravel is the only entry
 * point. It first calls CreateTerrain, which seeds Unity's Random with the gravel seed and fills
 * the static noise fields. CreateTerrain returns the main height-field mesh with side skirts, a
 * raised background strip, a mirrored edge mesh and candidate stone positions. The factory then
 * wires materials, batches decoration stones, creates the dirt particle system and reseeds Random
 * from the clock. Afterwards, Update pushes caustics each frame, and UpdateLightMap requests a
 * shadow map whose callback bakes a shading texture into the ground, background and stone
 * materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AquariumEngine
{

public class Gravel : MonoBehaviour
{
	/// <summary>
	/// Number of candidate stone positions added for each tile that passes the prototype's stone
	/// test.
	/// </summary>
	private const int numStonesObjects = 4;
	
	/// <summary>
	/// Used in several ways: how far the side skirts and mirrored flaps sit beyond the grid in x,
	/// the step used to extrapolate skirt UVs, the z offset of the mirrored row, and the number of
	/// rear tile rows that get no stones.
	/// </summary>
	public const int borderOverlapSize = 2;

	/// <summary>
	/// The vertex grid is one larger than the tile counts in each direction: 56 by 26 vertices. The
	/// value 55 also appears literally in causticUVWidth, CreateTerrain, LightmapUpdated and
	/// UpdateLightMap, so those must change together with these constants.
	/// </summary>
	public const int xTileCount = 55;
	public const int zTileCount = 25;
	/// <summary>
	/// Only read by causticUVWidth: 55 / 18 gives about 3.06 floor units per caustic tile.
	/// </summary>
	public const int causticTileCount = 18;
	
	/// <summary>
	/// Width and height of the baked Alpha8 shading texture: 512 * 512 = 262144 bytes, one per
	/// pixel.
	/// </summary>
	private const int lightMapSize = 512;
	
	public const float maxHeight = 3;

	/// <summary>
	/// Set by InitDirt; EmitDirt and SetEnvColor rely on these fields, so both must run after it.
	/// </summary>
	private ParticleSystem dirtPS;
	private Transform dirtPSTransform;
	private Material dirtMaterial;
	
	private MeshRenderer myMeshRenderer;
	private MeshFilter myMeshFilter;
	
	/// <summary>
	/// Copy of the ground material with its shader swapped. It is shared by both the BGSmoother and
	/// GrvMirror objects, so any change to it shows on both.
	/// </summary>
	private Material bgSmoothMaterial;
	
	private GameObject mirroredGravel;
	
	/// <summary>
	/// Gets one renderer per x-bucket of batched stones, filled by AddSmallDecorationItems and
	/// walked on every frame and lightmap update.
	/// </summary>
	private List<MeshRenderer> stonesMeshRenderer = new List<MeshRenderer>();
	
	/// <summary>
	/// Static, so each CreateTerrain call overwrites them for every Gravel. PerlinNoise reads them,
	/// and CreateTerrain sets them before any noise is sampled.
	/// </summary>
	private static float noiseStartX;
	private static float noiseStartY;
	
	private static float noiseMult;

	public GravelPrototype prototype { get; private set; }
	/// <summary>
	/// Together with the prototype this fully determines the terrain, because CreateTerrain reseeds
	/// Random with it before drawing any noise parameters or stone candidates.
	/// </summary>
	public int seed = 100;
	
	public Aquarium aquarium { get; private set; }
	
	public Transform myTransform { get; private set; }
	
	public Texture2D lightmapTexture {get; private set;}
	public Terrain terrain { get; private set; }
	
	/// <summary>
	/// Only the prototype id and seed are stored; everything else is rebuilt from them by
	/// GetGravel.
	/// </summary>
	public GravelPersister GetPersistData()
	{
		return new GravelPersister(prototype.uniqueId, seed);
	}
	
	/// <summary>
	/// Order matters here. CreateTerrain must come before AddSmallDecorationItems, which needs the
	/// terrain for heights and also continues the Random sequence seeded by CreateTerrain.
	/// SetEnvColor must come last because it touches the stone and dirt materials. Random is
	/// reseeded from the tick count only after the seeded draws are finished.
	/// </summary>
	public static Gravel GetGravel(GravelPrototype prototype, Aquarium aquarium, int seed = 100)
	{
		GameObject myGO = new GameObject("Gravel");
		myGO.transform.parent = aquarium.transform;
		myGO.isStatic = true;
		
		GameObject groundGO = new GameObject("Ground");
		groundGO.transform.parent = myGO.transform;
		// Every renderer object created in this file is put on layer 16.
		groundGO.layer = 16;
		groundGO.isStatic = true;
		
		Gravel grav = myGO.AddComponent<Gravel>();
		grav.myTransform = grav.transform;
		grav.prototype = prototype;
		grav.aquarium = aquarium;
		grav.seed = seed;

		List<Vector3> smallStonePositions;
		Mesh bgMesh;
		Mesh grMirrMesh;
		
		
		// Besides the Terrain, this yields the candidate stone positions, the background strip
		// mesh and the mirror mesh that are consumed below.
		grav.terrain = CreateTerrain(grav.seed, prototype, out smallStonePositions, out bgMesh, out grMirrMesh);
		
		if(grav.myMeshRenderer == null)
			grav.myMeshRenderer = groundGO.AddComponent<MeshRenderer>();
		if(grav.myMeshFilter == null)
			grav.myMeshFilter = groundGO.AddComponent<MeshFilter>();
		
		grav.myMeshFilter.sharedMesh = grav.terrain.mesh;

		// A new Material is made so that texture and color changes on this gravel do not alter the
		// shared base material held by GameManager.
		grav.myMeshRenderer.sharedMaterial = new Material(GameManager.Instance.GravelBaseMaterial);

		grav.myMeshRenderer.sharedMaterial.SetTexture("_MainTex1", prototype.textureA);
		grav.myMeshRenderer.sharedMaterial.SetTexture("_MainTex2", prototype.textureB);

		grav.myMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		grav.myMeshRenderer.receiveShadows = false;
		
		// Copied after the two textures are set, so the background material inherits them; its
		// shader is replaced further down.
		grav.bgSmoothMaterial = new Material(grav.myMeshRenderer.sharedMaterial);

		grav.AddSmallDecorationItems(smallStonePositions);
		
		grav.InitDirt();
		
		// Reseeds Random from the clock so that later random calls elsewhere are not tied to the
		// gravel seed.
		Random.seed = Environment.TickCount;
		
		GameObject bgSmootherGO;
		MeshFilter meshFilter;
		MeshRenderer meshRend;
		
		bgSmootherGO = new GameObject("BGSmoother");
		bgSmootherGO.transform.parent = grav.myTransform;
		bgSmootherGO.isStatic = true;
		bgSmootherGO.layer = 16;
		
		meshFilter = bgSmootherGO.AddComponent<MeshFilter>();	
		meshRend = bgSmootherGO.AddComponent<MeshRenderer>();
		
		meshFilter.sharedMesh = bgMesh;
		
		meshRend.sharedMaterial = grav.bgSmoothMaterial;
		
		grav.bgSmoothMaterial.shader = GameManager.Instance.SmoothGravelBgShader;
		
		grav.mirroredGravel = new GameObject("GrvMirror");
		grav.mirroredGravel.transform.parent = grav.myTransform;
		grav.mirroredGravel.isStatic = true;
		grav.mirroredGravel.layer = 16;
		meshFilter = grav.mirroredGravel.AddComponent<MeshFilter>();
		meshRend = grav.mirroredGravel.AddComponent<MeshRenderer>();
		meshFilter.sharedMesh = grMirrMesh;
		
		meshRend.sharedMaterial = grav.bgSmoothMaterial;
		
		// The mirror starts hidden; ShowMirror toggles it.
		grav.mirroredGravel.SetActive(false);
		
		// Safe only at this point, because SetEnvColor needs the dirt material and the stone
		// renderers created above.
		grav.SetEnvColor(aquarium.lightColor);
		
		return grav;
	}

	/// <summary>
	/// Renderer.material hands back a per-renderer copy, created on first access, and that copy is
	/// what receives the caustic parameters each frame.
	/// </summary>
	void Update() {
		GameManager.Instance.UpdateCausticMaterial(myMeshRenderer.material);
		GameManager.Instance.UpdateCausticMaterial(bgSmoothMaterial);
		
		UpdateStones();
	}

	public float causticUVWidth { get { return (55f / (float)Gravel.causticTileCount); } }
	
	private void RefreshLightMapStones() {
		foreach(MeshRenderer mr in stonesMeshRenderer)
		{
			mr.sharedMaterial.SetTexture("_Shadow", lightmapTexture);
		}
	}
	
	private void SetStonesEnvColor(Color color) {
		foreach(MeshRenderer mr in stonesMeshRenderer)
		{
			mr.sharedMaterial.SetColor("_EnvColor", color);
		}
	}
	
	/// <summary>
	/// Instantiates the prefab as a child of the gravel. Taking Renderer.material gives this system
	/// its own material copy, so env-color changes do not reach the prefab's material.
	/// </summary>
	private void InitDirt()
	{
		dirtPS = Instantiate(GameManager.Instance.GroundDirtParticlePrefab) as ParticleSystem;
		dirtPSTransform = dirtPS.transform;
		dirtPSTransform.parent = myTransform;
		dirtMaterial = dirtPS.GetComponent<Renderer>().material;
	}
	
	/// <summary>
	/// One shared particle system serves every position: it is moved to the requested point, then a
	/// single particle is emitted there.
	/// </summary>
	public void EmitDirt(Vector3 position) {
		dirtPSTransform.position = position;
		dirtPS.Emit(1);
	}
	
	private void UpdateStones()
	{
		foreach(MeshRenderer mr in stonesMeshRenderer)
		{
			GameManager.Instance.UpdateCausticMaterial(mr.material);
		}
	}

	/// <summary>
	/// One chosen stone: which mesh to use and its floor position, with y already set from the
	/// terrain height.
	/// </summary>
	private struct StoneData
	{
		public Mesh mesh;
		public Vector3 position;
	}
	
	/// <summary>
	/// Draws up to prototype.maxStones candidates at random without replacement and grounds each
	/// one on the terrain. The stones are bucketed into x columns of width Aquarium.dimension.x /
	/// 4, and each bucket becomes one GameObject with a single merged mesh. For example, a stone at
	/// x = 2.5 * minX lands in bucket ceil(2.5) = 3, while x = 0 lands in bucket 0.
	/// </summary>
	private void AddSmallDecorationItems(List<Vector3> smallStonePositions)
	{
		// With no stone colors configured, no stones are placed at all.
		if(prototype.stoneColors.Length == 0)
		{
			return;
		}
		
		int smallStoneCount = Mathf.Min(prototype.maxStones, smallStonePositions.Count);
		
		Dictionary<int, List<StoneData>> stones = new Dictionary<int, List<StoneData>>();
		
		// Reusing one struct is fine here, because List.Add stores a copy of the value.
		StoneData data = new StoneData();
		int rndIndex, roundedX;
		Vector3 aqDim = Aquarium.dimension;
		float minX = aqDim.x / 4;
		for (int f = 0; f < smallStoneCount; f++)
		{
			// The int overload excludes the upper bound, and the chosen entry is removed below, so
			// no candidate can be picked twice.
			rndIndex = Random.Range(0, smallStonePositions.Count);
			data.position = smallStonePositions[rndIndex];
			data.position.y = GetHeightAtPosition(data.position);
			
			data.mesh = GameManager.Instance.GetRandomStoneMesh();
			
			smallStonePositions.RemoveAt(rndIndex);
			
			roundedX = Mathf.CeilToInt(data.position.x / minX);
			
			List<StoneData> newStones;
			if(!stones.TryGetValue(roundedX, out newStones))
			{
				newStones = new List<StoneData>();
				
				stones.Add(roundedX, newStones);
			}
			
			newStones.Add(data);
		}
		
		Matrix4x4 trs = new Matrix4x4();
		
		int vertexCount = 0;
		int trianglesCount = 0;
		int lastTrianglesCount = 0;
		
		GameObject stonesGO;
		
		MeshRenderer stonesMR;
		MeshFilter stonesMF;
		
		Mesh stonesMesh;
		
		Vector3[] vertices;
		Vector2[] uv1;
		Vector2[] uv2;
		Color[] vertexColors;
		int[] triangles;
		
		Color randomColor;
		
		// Each bucket gets its own object and mesh, all sharing the deco rock material.
		foreach(List<StoneData> lsd in stones.Values)
		{
			// init stones script
			stonesGO = new GameObject("Stones");
			stonesGO.transform.parent = myTransform;
			stonesGO.layer = 16;
			stonesGO.isStatic = true;
			
			stonesMR = stonesGO.AddComponent<MeshRenderer>();
			stonesMF = stonesGO.AddComponent<MeshFilter>();
			
			stonesMR.sharedMaterial = GameManager.Instance.smallDecoRockMaterial;
			
			stonesMeshRenderer.Add(stonesMR);
			
			// First pass only sums vertex and index counts so the merged arrays can be allocated
			// at exact size.
			trianglesCount = 0;
			vertexCount = 0;
			lastTrianglesCount = 0;
			foreach(StoneData sd in lsd)
			{
				vertexCount += sd.mesh.vertexCount;
				trianglesCount += sd.mesh.triangles.Length;
			}
			
			stonesMesh = new Mesh();
			
			vertices = new Vector3[vertexCount];
			uv1 = new Vector2[vertexCount];
			uv2 = new Vector2[vertexCount];
			vertexColors = new Color[vertexCount];
			triangles = new int[trianglesCount];
			
			vertexCount = 0;
			lastTrianglesCount = 0;
			foreach(StoneData sd in lsd)
			{
				// Each stone gets a random yaw from 0 to 360 degrees and a uniform scale from 0.25
				// to 0.75.
				trs.SetTRS(sd.position, Quaternion.Euler(0, Random.Range(0f, 360f), 0), Vector3.one * Random.Range(0.25f, 0.75f));
				for(int a = 0; a < sd.mesh.triangles.Length; ++a){
					// Source indices are shifted by the vertices already written for earlier
					// stones in the bucket. After a 100-vertex stone, index 5 of the next stone
					// becomes 105.
					triangles[lastTrianglesCount] = sd.mesh.triangles[a] + vertexCount;
					lastTrianglesCount++;
				}
				
				// a way to randomize the stones a little bit is to provide the renderer with different colors per stone
				// IMPORTANT: we need to multiply the colors for lighting
				randomColor = prototype.GetRandomStoneColor();
				
				for(int a = 0; a < sd.mesh.vertexCount; ++a){
					vertices[vertexCount] = trs.MultiplyPoint3x4(sd.mesh.vertices[a]);
					uv1[vertexCount] = sd.mesh.uv[a];
					// The second UV set is the vertex position normalized by the aquarium's x and
					// z size, which places the stone on the floor-wide shadow texture set by
					// RefreshLightMapStones.
					uv2[vertexCount] = new Vector2(
						vertices[vertexCount].x / Aquarium.dimension.x,
						vertices[vertexCount].z / Aquarium.dimension.z
					);
					// Needs the source mesh to carry one color per vertex; the stone's random tint
					// is multiplied onto it.
					vertexColors[vertexCount] = sd.mesh.colors[a] * randomColor;
					vertexCount++;
				}
			}
			
			stonesMesh.vertices = vertices;
			stonesMesh.uv = uv1;
			stonesMesh.uv2 = uv2;
			stonesMesh.colors = vertexColors;
			stonesMesh.triangles = triangles;
			
			stonesMF.sharedMesh = stonesMesh;
		}
	}

	/// <summary>
	/// Builds the 56 by 26 height grid and its per-tile modules. It adds two side skirts 2 units
	/// outside the grid, then builds the raised background strip along z = 0 and the mirrored band
	/// and flaps around the high-z row and the sides. Vertex colors carry normalized x in r,
	/// normalized z in g and raw noise in a. The background and mirror meshes also use b as a blend
	/// value.
	/// </summary>
	private static Terrain CreateTerrain(
		int seed,
		GravelPrototype prototype,
		out List<Vector3> smallStonePositions,
		out Mesh bgMesh,
		out Mesh grMirrMesh)
	{
		// Seeding here makes the noise offsets, the scale and every stone candidate reproducible
		// from the seed.
		Random.seed = seed;
		noiseStartX = Random.Range(0f, 1f);
		noiseStartY = Random.Range(0f, 1f);
		noiseMult = 1/55f;
		// The noise scale is chosen between 1/55 and 10/55, so the 55-unit width covers from one
		// to ten noise periods: a larger value gives more hills.
		noiseMult = Random.Range(noiseMult, noiseMult * 10f);
		
		smallStonePositions = new List<Vector3>();
		
		int xWidth = xTileCount + 1;
		int yWidth = zTileCount + 1;
		int xyWidth = xWidth * yWidth;
		// Two skirt columns of 26 vertices each, stored right after the 1456 grid vertices, for a
		// total of 1508.
		int noOfBackVertices = yWidth * 2;
		// Grid indices: 55 * 25 tiles * 2 triangles * 3 indices = 8250.
		int xQuadIndexSize = 8250;// 55 * 25 * 6;
		// Skirt indices: two sides * 25 quads * 6 = 300, which fills xBuf exactly to 8550.
		int xQuadNoiseStones = 300;
		
		Vector3 npos;
		Vector3 normal;
		int i1, i2, i3, i4;
		int id, ad;
		float val, d, dl;
		
		Vector3[] npositions = new Vector3[(xWidth) * (yWidth) + noOfBackVertices];
		Vector3[] normals = new Vector3[(xWidth) * (yWidth)];
		int[] normalsCount = new int[(xWidth) * (yWidth)];
		
		TModuleCreator[,] modules = new TModuleCreator[xTileCount, zTileCount];
		TModuleCreator m;
		
		for(id = 0; id < yWidth; id++)
		{
			for(ad = 0; ad < xWidth; ad++)
			{
				i1 = ad + id * xWidth;
				
				// morph
				dl = yWidth - 1f;
				// Base height slopes linearly from 2 at z = 0 down to 2 - 2.1 = -0.1 at z = 25.
				val = 2f - (id / dl) * 2.1f;

				d = (1f - (id / dl));
				// Noise amplitude falls as sqrt(1 - z/25): 1 at z = 0, about 0.49 at z = 19 and 0
				// at the last row, so that row lies on the plain slope.
				d = Mathf.Pow(d, 0.5f);
				
				npos = new Vector3(ad, val + 3 * PerlinNoise(ad, id) * d, id);
				npositions[i1] = npos;
				
				// normal
				normals[i1] = Vector3.zero;
				normalsCount[i1] = 0;
				
				// A quad is closed once its left and lower neighbours exist. Here i1 is corner
				// (ad, id), i2 is (ad-1, id), i3 is (ad, id-1) and i4 is (ad-1, id-1).
				if(ad > 0 && id > 0)
				{
					i2 = i1 - 1;
					i3 = i1 - xWidth;
					i4 = i3 - 1;
										
					m = new TModuleCreator();
					m.rect.i0 = i4;
					m.rect.i1 = i2;
					m.rect.i2 = i3;
					m.rect.i3 = i1;
					
					// The diagonal alternates in a checkerboard on the parity of ad+id: even quads
					// split along i1 to i4, odd ones along i2 to i3. Each face normal is added to
					// its three corners. With this winding a flat triangle yields (0, 1, 0).
					if((ad+id)%2 == 0)
					{
						m.t1.i1 = i2;
						m.t1.i2 = i1;
						m.t1.i3 = i4;												
						normal = calculateNormal(npositions[i2], npositions[i1], npositions[i4]);
						normals[i2] += normal;
						normals[i1] += normal;
						normals[i4] += normal;
						normalsCount[i2]++;
						normalsCount[i1]++;
						normalsCount[i4]++;
						
						m.t2.i1 = i3;
						m.t2.i2 = i4;
						m.t2.i3 = i1;												
						normal = calculateNormal(npositions[i3], npositions[i4], npositions[i1]);
						normals[i3] += normal;
						normals[i4] += normal;
						normals[i1] += normal;
						normalsCount[i3]++;
						normalsCount[i4]++;
						normalsCount[i1]++;
					}else{
						m.t1.i1 = i4;
						m.t1.i2 = i2;
						m.t1.i3 = i3;
						normal = calculateNormal(npositions[i4], npositions[i2], npositions[i3]);
						normals[i4] += normal;
						normals[i2] += normal;
						normals[i3] += normal;
						normalsCount[i4]++;
						normalsCount[i2]++;
						normalsCount[i3]++;
						
						m.t2.i1 = i1;
						m.t2.i2 = i3;
						m.t2.i3 = i2;
						normal = calculateNormal(npositions[i1], npositions[i3], npositions[i2]);
						normals[i1] += normal;
						normals[i3] += normal;
						normals[i2] += normal;
						normalsCount[i1]++;
						normalsCount[i3]++;
						normalsCount[i2]++;
					}
					
					modules[ad-1, id-1] = m;
				}
			}
		}
		
		for (i1 = 0; i1 < xWidth*yWidth; i1++) 
		{
			// Every grid vertex, corners included, belongs to at least one triangle, so no count
			// is zero. The sums are divided but not renormalized.
			normals[i1] /= normalsCount[i1];
		}
		
		Terrain scr = new Terrain();
		scr.modules = new TModule[xTileCount, zTileCount];
		
		MyRect rect;
		
		int xBufOffset = 0;
		Vector2[] uv1 = new Vector2[npositions.Length];
		Vector2[] uv2 = new Vector2[npositions.Length];
		Color[] vertexColors = new Color[npositions.Length];
		int[] xBuf = new int[xQuadIndexSize + xQuadNoiseStones];
		
		int k;
		int ii1, ii2;
		Triangle t1;
		Triangle t2;
		
		// Adjacent tiles write the same shared vertex several times, always with the same values,
		// so the repetition is harmless.
		for (k = 0; k < zTileCount; ++k) 
		{
			for (i2 = 0; i2 < xTileCount; ++i2) 
			{
				m = modules[i2,k];
				rect = m.rect;
				
				int borderOverlap = Gravel.borderOverlapSize;
				
				// Raw noise at each corner, without the slope or falloff. It feeds both the module
				// and the alpha channel that drives stone placement.
				float height1 = PerlinNoise(npositions [rect.i0].x, npositions [rect.i0].z);
				float height2 = PerlinNoise(npositions [rect.i1].x, npositions [rect.i1].z);
				float height3 = PerlinNoise(npositions [rect.i2].x, npositions [rect.i2].z);
				float height4 = PerlinNoise(npositions [rect.i3].x, npositions [rect.i3].z);
				
				scr.modules[i2, k] = TModule.getTModule(
					npositions[rect.i0].y,
					npositions[rect.i1].y,
					npositions[rect.i2].y,
					npositions[rect.i3].y,
					normals[rect.i0],
					normals[rect.i1],
					normals[rect.i2],
					normals[rect.i3],
					height1,
					height2,
					height3,
					height4,
					m.type
					);
								
				// Two independent UV sets tile the prototype's textures A and B at different
				// rates.
				uv1[rect.i0] = GetTerrainUV(npositions[rect.i0].x, npositions[rect.i0].z, prototype.XTilesA, prototype.YTilesA) ;
				uv2[rect.i0] = GetTerrainUV(npositions[rect.i0].x, npositions[rect.i0].z, prototype.XTilesB, prototype.YTilesB) ;
				
				uv1[rect.i1] = GetTerrainUV(npositions[rect.i1].x, npositions[rect.i1].z, prototype.XTilesA, prototype.YTilesA) ;
				uv2[rect.i1] = GetTerrainUV(npositions[rect.i1].x, npositions[rect.i1].z, prototype.XTilesB, prototype.YTilesB) ;
				
				uv1[rect.i2] = GetTerrainUV(npositions[rect.i2].x, npositions[rect.i2].z, prototype.XTilesA, prototype.YTilesA) ;
				uv2[rect.i2] = GetTerrainUV(npositions[rect.i2].x, npositions[rect.i2].z, prototype.XTilesB, prototype.YTilesB) ;
				
				uv1[rect.i3] = GetTerrainUV(npositions[rect.i3].x, npositions[rect.i3].z, prototype.XTilesA, prototype.YTilesA) ;
				uv2[rect.i3] = GetTerrainUV(npositions[rect.i3].x, npositions[rect.i3].z, prototype.XTilesB, prototype.YTilesB) ;
				
				//already in range 0 - 1
				vertexColors[rect.i0].r = npositions [rect.i0].x/Gravel.xTileCount;
				vertexColors[rect.i1].r = npositions [rect.i1].x/Gravel.xTileCount;
				vertexColors[rect.i2].r = npositions [rect.i2].x/Gravel.xTileCount;
				vertexColors[rect.i3].r = npositions [rect.i3].x/Gravel.xTileCount;
				
				vertexColors[rect.i0].g = npositions [rect.i0].z/Gravel.zTileCount;
				vertexColors[rect.i1].g = npositions [rect.i1].z/Gravel.zTileCount;
				vertexColors[rect.i2].g = npositions [rect.i2].z/Gravel.zTileCount;
				vertexColors[rect.i3].g = npositions [rect.i3].z/Gravel.zTileCount;
				
				vertexColors[rect.i0].a = height1;
				vertexColors[rect.i1].a = height2;
				vertexColors[rect.i2].a = height3;
				vertexColors[rect.i3].a = height4;
				
				// Tiles in the last two z rows never get stones. Otherwise the average corner
				// noise decides, and four random points inside the tile's unit square are added.
				if(k < zTileCount - borderOverlap)
				{
					float averageHeight = (vertexColors[rect.i0].a + vertexColors[rect.i1].a + vertexColors[rect.i2].a + vertexColors[rect.i3].a) / 4;
					
					if(prototype.ShouldStoneBeAdded(averageHeight))
					{
						for(int i = 0; i < numStonesObjects; i++)
						{
							smallStonePositions.Add(new Vector3(i2 + Random.value, 0, k + Random.value));
						}
					}
				}
				
				// Tiles are appended in z-major order, six indices each.
				t1 = modules[i2, k].t1;
				t2 = modules[i2, k].t2;
				xBuf[xBufOffset] = t1.i1;
				xBufOffset++;
				xBuf[xBufOffset] = t1.i2;
				xBufOffset++;
				xBuf[xBufOffset] = t1.i3;
				xBufOffset++;
				xBuf[xBufOffset] = t2.i1;
				xBufOffset++;
				xBuf[xBufOffset] = t2.i2;
				xBufOffset++;
				xBuf[xBufOffset] = t2.i3;
				xBufOffset++;
			}
		}
		
		// The left skirt occupies indices 1456 to 1481, a copy of column x = 0 moved to x = -2.
		// The right skirt occupies 1482 to 1507, a copy of column x = 55 moved to x = 57.
		int backTileIndexBegin = xyWidth;
		xBufOffset = xQuadIndexSize;
		
		int ii;
		for(ii = 0; ii < yWidth; ii++)
		{
			ii1 = backTileIndexBegin + ii;
			ii2 = ii * xWidth;

			npositions[ii1] = npositions[ii2];
			npositions[ii1].x -= borderOverlapSize;
			
			// UVs grow linearly with x, so 2 * uv(0) - uv(2) equals uv(-2). On the right side, 2 *
			// uv(55) - uv(53) equals uv(57).
			uv1[ii1] = uv1[ii2] * borderOverlapSize - uv1[ii2+borderOverlapSize];
			uv2[ii1] = uv2[ii2] * borderOverlapSize - uv2[ii2+borderOverlapSize];
			
			// filling stone holes, otherwise light tracing will fail
			vertexColors[ii1] = vertexColors[ii2+borderOverlapSize];
			
			// From the second row on, each side adds one quad joining the skirt to the edge column
			// between rows ii-1 and ii.
			if(ii > 0)
			{
				xBuf[xBufOffset++] = ii1;
				xBuf[xBufOffset++] = ii2;
				xBuf[xBufOffset++] = ii1 - 1;
				xBuf[xBufOffset++] = ii2;
				xBuf[xBufOffset++] = ii2 - xWidth;
				xBuf[xBufOffset++] = ii1 - 1;
			}
			
			ii1 = backTileIndexBegin + yWidth + ii;
			ii2 = xWidth - 1 + ii * xWidth;

			npositions[ii1] = npositions[ii2];
			npositions[ii1].x += borderOverlapSize;
			
			uv1[ii1] = uv1[ii2] * borderOverlapSize - uv1[ii2-borderOverlapSize];
			uv2[ii1] = uv2[ii2] * borderOverlapSize - uv2[ii2-borderOverlapSize];
			
			// filling stone holes, otherwise light tracing will fail
			vertexColors[ii1] = vertexColors[ii2-borderOverlapSize];
			
			if(ii > 0)
			{
				xBuf[xBufOffset++] = ii2;
				xBuf[xBufOffset++] = ii1;
				xBuf[xBufOffset++] = ii2 - xWidth;
				xBuf[xBufOffset++] = ii1;
				xBuf[xBufOffset++] = ii1 - 1;
				xBuf[xBufOffset++] = ii2 - xWidth;
			}
		}
		
		// COLORS FOR DENOISING BG SHADER
		float maxBorderAlpha = 0.9f;
		
		Mesh xGridmesh = new Mesh();

		xGridmesh.vertices = npositions;
		xGridmesh.triangles = xBuf;

		xGridmesh.uv = uv1;
		xGridmesh.uv2 = uv2;
		xGridmesh.colors = vertexColors;

		scr.mesh = xGridmesh;
		
		// The strip has 60 base vertices along z = 0 and 60 raised copies above them. Its 59 quads
		// need 354 indices.
		int bgVertexCountOneSide = xWidth + 2 + 2;
		int bgTriCountOneSide = (bgVertexCountOneSide - 1) * 6;
		
		Vector3[] bgVerts = new Vector3[bgVertexCountOneSide * 2];
		Vector2[] bguv1 = new Vector2[bgVertexCountOneSide * 2];
		Vector2[] bguv2 = new Vector2[bgVertexCountOneSide * 2];
		Color[] bgVertColors = new Color[bgVertexCountOneSide * 2];
		int[] bgTriangles = new int[bgTriCountOneSide];
		
		xBufOffset = 0;
		
		int ownIndex;
		int oppIndex;
		int moveupI;
		float moveup;
		float randBgOffsetY = Random.value;
		for(ii = 0; ii < bgVertexCountOneSide; ii++)
		{
			// Base order along x: grid (0,0) pushed out to x = -4, then the left skirt at -2, grid
			// row 0 from 0 to 55, the right skirt at 57, and grid (55,0) pushed to 59. Each
			// oppIndex is the neighbour one step into the grid, used for extrapolation.
			if(ii == 0)
			{
				ownIndex = 0;
				oppIndex = xWidth;
			}else if(ii == 1)
			{
				ownIndex = backTileIndexBegin;
				oppIndex = ownIndex + 1;
			}else if(ii == bgVertexCountOneSide - 1)
			{
				ownIndex = bgVertexCountOneSide - 1 - 4;
				oppIndex = ownIndex + xWidth;
			}else if(ii == bgVertexCountOneSide - 2)
			{
				ownIndex = backTileIndexBegin + yWidth;
				oppIndex = ownIndex + 1;
			}else{
				ownIndex = ii - borderOverlapSize;
				oppIndex = ownIndex + xWidth;
			}
			
			bgVerts[ii] = npositions[ownIndex];
			bguv1[ii] = uv1[ownIndex];
			bguv2[ii] = uv2[ownIndex];
			bgVertColors[ii] = vertexColors[ownIndex];
			// COLORS FOR DENOISING BG SHADER
			bgVertColors[ii].b = 1;
			
			moveupI = ii + bgVertexCountOneSide;
			
			bgVerts[moveupI] = bgVerts[ii];
			// The raised height wobbles between 0.5 and 0.7, with a random phase.
			moveup = 0.6f + Mathf.Sin(randBgOffsetY + ii * 0.25f) * 0.1f;
			bgVerts[moveupI].y += moveup;
			// UVs continue outward from the neighbour by the rise, so the texture keeps flowing up
			// the strip instead of stretching.
			bguv1[moveupI] = uv1[ownIndex] + (uv1[ownIndex] - uv1[oppIndex])*moveup;
			bguv2[moveupI] = uv2[ownIndex] + (uv2[ownIndex] - uv2[oppIndex])*moveup;
			bgVertColors[moveupI] = vertexColors[oppIndex];
			bgVertColors[moveupI].b = 0;
			
			if(ii == 0)
			{
				bgVerts[ii].x -= borderOverlapSize * 2;
				bgVerts[moveupI].x -= borderOverlapSize * 2;
				
				bgVertColors[ii].b = 0;
			}else if(ii == bgVertexCountOneSide - 1)
			{
				bgVerts[ii].x += borderOverlapSize * 2;
				bgVerts[moveupI].x += borderOverlapSize * 2;
				
				bgVertColors[ii].b = 0;
			}
			
			// buildup triangles
			if(ii > 0)
			{
                // The final quad uses the other diagonal and reversed winding from the rest of the
                // strip.
                if(ii == bgVertexCountOneSide - 1) {
                    bgTriangles[xBufOffset++] = ii + bgVertexCountOneSide;
					bgTriangles[xBufOffset++] = ii - 1;
					bgTriangles[xBufOffset++] = ii;
					
					bgTriangles[xBufOffset++] = ii - 1;
					bgTriangles[xBufOffset++] = ii + bgVertexCountOneSide;
					bgTriangles[xBufOffset++] = ii - 1 + bgVertexCountOneSide;				
                } else {
					bgTriangles[xBufOffset++] = ii - 1;
					bgTriangles[xBufOffset++] = ii;
					bgTriangles[xBufOffset++] = ii - 1 + bgVertexCountOneSide;
					
					bgTriangles[xBufOffset++] = ii - 1 + bgVertexCountOneSide;
					bgTriangles[xBufOffset++] = ii;
					bgTriangles[xBufOffset++] = ii + bgVertexCountOneSide;
				}
			}
		}
		
		bgMesh = new Mesh();

		bgMesh.vertices = bgVerts;
		bgMesh.triangles = bgTriangles;

		bgMesh.uv = bguv1;
		bgMesh.uv2 = bguv2;
		bgMesh.colors = bgVertColors;
		
		// MIRROR BACK GRAVEL
		int mirrLeftI = xWidth;
		int mirRightI = 2;
		int mirrFrontI = yWidth * 2;
		int mirrBackI = 1;
		
		int mirrReservedVerts = (mirrLeftI + mirRightI + mirrFrontI + mirrBackI) * 2;
		int triInMirr = (mirrLeftI - 1 + mirRightI + mirrFrontI - 1 + mirrBackI) * 6;
		
		Vector3[] mirrorVerts = new Vector3[mirrReservedVerts];
		Vector2[] mirrorUv1 = new Vector2[mirrReservedVerts];
		Vector2[] mirrorUv2 = new Vector2[mirrReservedVerts];
		Color[] mirrVertColors = new Color[mirrReservedVerts];
		int[] mirrorTriangles = new int[triInMirr];
		
		xBufOffset = 0;
		
		int bottomAdd = xWidth * (yWidth - 2);
		
		int ownI;
		int oppI;
		
		int backStartI;
		int rightStrI;
		int frontStartI;
		
		int leftTipI;
		int rightTipI;
		
		for(ii = 0; ii < mirrLeftI; ii++)
		{
			// Row z = 24 is moved to z = 26, reflecting it about the last row at z = 25. The
			// reflected row gets blend 0 and the edge row gets 0.9.
			mirrorVerts[ii] = npositions[bottomAdd + ii];
			mirrorVerts[ii + xWidth] = npositions[bottomAdd + ii + xWidth];
			
			mirrorUv1[ii] = uv1[bottomAdd + ii];
			mirrorUv2[ii] = uv2[bottomAdd + ii];
			mirrVertColors[ii] = vertexColors[bottomAdd + ii];
			
			mirrorUv1[ii + xWidth] = uv1[bottomAdd + ii + xWidth];
			mirrorUv2[ii + xWidth] = uv2[bottomAdd + ii + xWidth];
			mirrVertColors[ii + xWidth] = vertexColors[bottomAdd + ii + xWidth];
			
			// COLORS FOR DENOISING BG SHADER
			mirrVertColors[ii].b = 0;
			mirrVertColors[ii + xWidth].b = maxBorderAlpha;
			
			mirrorVerts[ii].z += borderOverlapSize;
		
			if(ii > 0)
			{				
				mirrorTriangles[xBufOffset++] = ii-1;
				mirrorTriangles[xBufOffset++] = ii;
				mirrorTriangles[xBufOffset++] = ii-1+xWidth;
				
				mirrorTriangles[xBufOffset++] = ii-1+xWidth;
				mirrorTriangles[xBufOffset++] = ii;
				mirrorTriangles[xBufOffset++] = ii+xWidth;
			}
		}
		
		rightStrI = mirrLeftI * 2;
		
		leftTipI = xyWidth + yWidth - 2;
		rightTipI = leftTipI + 1;
		
		frontStartI = leftTipI + yWidth;
		backStartI = frontStartI + 1;
		
		// These extend the rear band over both skirts: skirt vertices at z = 24 are reflected to z
		// = 26, just like the grid row.
		mirrorVerts[rightStrI] = npositions[leftTipI];
		mirrorVerts[rightStrI + 1] = npositions[rightTipI];
		mirrorVerts[rightStrI + 2] = npositions[frontStartI];
		mirrorVerts[rightStrI + 3] = npositions[backStartI];
		
		mirrorUv1[rightStrI] = uv1[leftTipI];
		mirrorUv2[rightStrI] = uv2[leftTipI];
		mirrorUv1[rightStrI + 1] = uv1[rightTipI];
		mirrorUv2[rightStrI + 1] = uv2[rightTipI];
		mirrorUv1[rightStrI + 2] = uv1[frontStartI];
		mirrorUv2[rightStrI + 2] = uv2[frontStartI];
		mirrorUv1[rightStrI + 3] = uv1[backStartI];
		mirrorUv2[rightStrI + 3] = uv2[backStartI];
		
		mirrVertColors[rightStrI] = vertexColors[leftTipI];
		mirrVertColors[rightStrI + 1] = vertexColors[rightTipI];
		mirrVertColors[rightStrI + 2] = vertexColors[frontStartI];
		mirrVertColors[rightStrI + 3] = vertexColors[backStartI];
		// COLORS FOR DENOISING BG SHADER
		mirrVertColors[rightStrI].b = 0;
		mirrVertColors[rightStrI + 1].b = maxBorderAlpha;
		mirrVertColors[rightStrI + 2].b = 0;
		mirrVertColors[rightStrI + 3].b = maxBorderAlpha;
		
		mirrorVerts[rightStrI].z += borderOverlapSize;
		mirrorVerts[rightStrI + 2].z += borderOverlapSize;
		
		// Two triangles join the band's left end to the left skirt, and two more join its right
		// end to the right skirt.
		mirrorTriangles[xBufOffset++] = xWidth;
		mirrorTriangles[xBufOffset++] = rightStrI + 1;
		mirrorTriangles[xBufOffset++] = rightStrI;
		
		mirrorTriangles[xBufOffset++] = 0;
		mirrorTriangles[xBufOffset++] = xWidth;
		mirrorTriangles[xBufOffset++] = rightStrI;
		
		mirrorTriangles[xBufOffset++] = xWidth + xWidth - 1;
		mirrorTriangles[xBufOffset++] = rightStrI + 2;
		mirrorTriangles[xBufOffset++] = rightStrI + 3;
		
		mirrorTriangles[xBufOffset++] = xWidth + xWidth - 1;
		mirrorTriangles[xBufOffset++] = xWidth - 1;
		mirrorTriangles[xBufOffset++] = rightStrI + 2;
		
		int rightStartIOffset = (mirrLeftI + mirRightI) * 2;
		for(ii = 0; ii < mirrFrontI / 2; ii++)
		{
			rightStrI = rightStartIOffset + ii * 4;
			
			// For row ii, the flap pairs the left skirt vertex with grid column 0 moved to x = -4,
			// which reflects it about x = -2. It also pairs the right skirt vertex with column 55
			// moved to x = 59.
			leftTipI = xyWidth + ii;
			ownI = ii * xWidth;
			oppI = xyWidth + ii + yWidth;
			rightTipI = (ii + 1) * xWidth - 1;
			
			mirrorVerts[rightStrI] = npositions[leftTipI];
			mirrorVerts[rightStrI + 1] = npositions[ownI];
			mirrorVerts[rightStrI + 2] = npositions[oppI];
			mirrorVerts[rightStrI + 3] = npositions[rightTipI];
			
			mirrorUv1[rightStrI] = uv1[leftTipI];
			mirrorUv2[rightStrI] = uv2[leftTipI];
			mirrVertColors[rightStrI] = vertexColors[leftTipI];
			
			mirrorUv1[rightStrI + 1] = uv1[ownI];
			mirrorUv2[rightStrI + 1] = uv2[ownI];
			mirrVertColors[rightStrI + 1] = vertexColors[ownI];
			
			mirrorUv1[rightStrI + 2] = uv1[oppI];
			mirrorUv2[rightStrI + 2] = uv2[oppI];
			mirrVertColors[rightStrI + 2] = vertexColors[oppI];
			
			mirrorUv1[rightStrI + 3] = uv1[rightTipI];
			mirrorUv2[rightStrI + 3] = uv2[rightTipI];
			mirrVertColors[rightStrI + 3] = vertexColors[rightTipI];
			
			mirrVertColors[rightStrI].b = maxBorderAlpha;
			mirrVertColors[rightStrI + 1].b = 0;
			
			mirrorVerts[rightStrI + 1].x -= borderOverlapSize * 2;
			
			mirrVertColors[rightStrI + 2].b = maxBorderAlpha;
			mirrVertColors[rightStrI + 3].b = 0;
			
			mirrorVerts[rightStrI + 3].x += borderOverlapSize * 2;
			
			// From the second row on, each side adds a flap quad joining this row's pair to the
			// previous one.
			if(ii > 0)
			{
				mirrorTriangles[xBufOffset++] = rightStrI;
				mirrorTriangles[xBufOffset++] = rightStrI - 4;
				mirrorTriangles[xBufOffset++] = rightStrI + 1;
				
				mirrorTriangles[xBufOffset++] = rightStrI - 3;
				mirrorTriangles[xBufOffset++] = rightStrI + 1;
				mirrorTriangles[xBufOffset++] = rightStrI - 4;
				
				mirrorTriangles[xBufOffset++] = rightStrI - 2;
				mirrorTriangles[xBufOffset++] = rightStrI + 2;
				mirrorTriangles[xBufOffset++] = rightStrI + 3;
				
				mirrorTriangles[xBufOffset++] = rightStrI + 3;
				mirrorTriangles[xBufOffset++] = rightStrI - 1;
				mirrorTriangles[xBufOffset++] = rightStrI - 2;
			}
		}
		
		// BACK
		ownI = (mirrLeftI + mirRightI + mirrFrontI) * 2;
		rightStrI = ownI;
		
		bottomAdd = (yWidth - 2) * xWidth;

		// Grid (0,24) moved to (-4, 26) fills the rear-left corner between the band's reflected
		// end and the last flap. Index 217 is that flap's reflected column-0 vertex.
		mirrorVerts[rightStrI] = npositions[bottomAdd];
		mirrorUv1[rightStrI] = uv1[bottomAdd];
		mirrorUv2[rightStrI] = uv2[bottomAdd];
		mirrVertColors[rightStrI] = vertexColors[bottomAdd];
		
		mirrVertColors[rightStrI].b = 0;
		
		mirrorVerts[rightStrI].x -= borderOverlapSize * 2;
		mirrorVerts[rightStrI].z += borderOverlapSize;
		
		mirrorTriangles[xBufOffset++] = rightStrI;
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2 + 1;
		mirrorTriangles[xBufOffset++] = rightStartIOffset + yWidth * 4 - 3;
		
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2 + 1;
		mirrorTriangles[xBufOffset++] = rightStrI;
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2;
		
		rightStrI++;
		
		// Grid (55,24) moved to (59, 26) fills the rear-right corner in the same way. Index 219 is
		// the last flap's reflected column-55 vertex.
		bottomAdd = (yWidth - 1) * xWidth - 1;
		
		mirrorVerts[rightStrI] = npositions[bottomAdd];
		mirrorUv1[rightStrI] = uv1[bottomAdd];
		mirrorUv2[rightStrI] = uv2[bottomAdd];
		mirrVertColors[rightStrI] = vertexColors[bottomAdd];
		
		mirrVertColors[rightStrI].b = 0;
		
		mirrorVerts[rightStrI].x += borderOverlapSize * 2;
		mirrorVerts[rightStrI].z += borderOverlapSize;
		
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2 + 3;
		mirrorTriangles[xBufOffset++] = rightStrI;
		mirrorTriangles[xBufOffset++] = rightStartIOffset + yWidth * 4 - 1;
		
		mirrorTriangles[xBufOffset++] = rightStrI;
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2 + 3;
		mirrorTriangles[xBufOffset++] = mirrLeftI * 2 + 2;
		
		grMirrMesh = new Mesh();

		grMirrMesh.vertices = mirrorVerts;
		grMirrMesh.triangles = mirrorTriangles;

		grMirrMesh.uv = mirrorUv1;
		grMirrMesh.uv2 = mirrorUv2;
		grMirrMesh.colors = mirrVertColors;
		// MIRROR BACK GRAVEL
		
		return scr;
	}
	
	/// <summary>
	/// Delegates to the terrain, so it only works after GetGravel has assigned it.
	/// </summary>
	public float GetHeightAtPosition(Vector3 position)
	{
		return terrain.GetHeightAtPosition(position);
	}
	
	public float GetColorAtPosition(Vector3 position)
	{
		return terrain.GetColorAtPosition(position);
	}

	/// <summary>
	/// Receives the computed object-shadow texture, reads its pixels and then destroys it. For each
	/// of the 512 by 512 texels it takes the terrain normal at that floor point, lights it with a
	/// fixed direction (0,3,1) normalized, squares the result and scales it by 180. It then darkens
	/// by the shadow alpha. The bytes are uploaded and set as _Shadow on the ground, background and
	/// stone materials.
	/// </summary>
	private void LightmapUpdated(Texture2D objShadows) {
		Color32[] objMap = objShadows.GetPixels32();
		DestroyImmediate(objShadows);

		Texture2D fakeMap = new Texture2D(lightMapSize, lightMapSize, TextureFormat.Alpha8, false, true);

		byte[] fakeShadows = new byte[lightMapSize * lightMapSize];

		float shd;
		Vector3 p;
		// Converts texel steps to floor units: about 0.107 in x and 0.049 in z.
		float dx = 55f / (float)lightMapSize;
		float dy = 25f / (float)lightMapSize;

		byte max = 180;

		Vector3 lightPos = new Vector3(0, 3, 1);
		lightPos.Normalize();

		int i;

		for(int index = 0; index < lightMapSize; ++index) {
			for(int iy = 0; iy < lightMapSize; ++iy) {
				// iy walks x and index walks z, so objMap must hold at least 512 * 512 pixels in
				// the same order.
				i = iy + index * lightMapSize;

				p = new Vector3(iy * dx, 0, index * dy);

				shd = Mathf.Clamp01(Vector3.Dot(lightPos, terrain.GetNormalAtPosition(p)));
				// For a flat normal the dot product is about 0.949, which squared gives 0.9, or
				// 162. A shadow alpha of 255 then scales that by (255 - 72.9) / 255, about 0.71,
				// which gives about 115. The result never exceeds 180, so the byte cast cannot
				// overflow.
				fakeShadows[i] = (byte)(shd*shd * (float)max * ((255f - (float)objMap[i].a/3.5f) / 255f));
			}
		}

		fakeMap.LoadRawTextureData(fakeShadows);
		fakeMap.Apply();

		lightmapTexture = fakeMap;

		myMeshRenderer.sharedMaterial.SetTexture("_Shadow", lightmapTexture);
		bgSmoothMaterial.SetTexture("_Shadow", lightmapTexture);
		RefreshLightMapStones();
	}
	
	public void UpdateLightMap()
	{
		// LightmapUpdated is passed as the callback that receives the generated texture. The 55 by
		// 25 floor size matches the tile counts.
		ShadowMapGenerator.StartComputeShadowMapTex(lightMapSize, new Vector3(55, 25, 25), LightmapUpdated);
	}

	/// <summary>
	/// The result depends on winding: edges p2-p1 and p3-p1 crossed. With the grid's ordering, flat
	/// ground gives (0, 1, 0).
	/// </summary>
	private static Vector3 calculateNormal(Vector3 p1, Vector3 p2, Vector3 p3)
	{
		Vector3 buf = Vector3.Cross((p2-p1),(p3-p1));
		buf.Normalize();
		
		return buf;
	}

	private static float PerlinNoise(float x, float y)
	{
		// Offsets by the seeded start values in [0,1] and scales by noiseMult. At noiseMult =
		// 1/55, walking 55 units in x moves one unit through the noise.
		float t1 = Mathf.PerlinNoise((noiseStartX + x) * noiseMult, (noiseStartY + y) * noiseMult);
			
		return t1;
	}

	private static Vector2 GetTerrainUV(float x, float y, int tilesX, int tilesY)
	{
		// The texture repeats every tilesX by tilesY floor units. For example, x = 11 with tilesX
		// = 5 gives u = 2.2.
		Vector2 uv = new Vector2(x / tilesX, y / tilesY);
		
		return uv;
	}
	
	public void SetEnvColor(Color color)
	{
		// Setting the color on bgSmoothMaterial also covers the mirror, which shares that
		// material.
		myMeshRenderer.sharedMaterial.SetColor("_EnvColor", color);

		SetStonesEnvColor(color);
		dirtMaterial.SetColor("_EnvColor", color);
		bgSmoothMaterial.SetColor("_EnvColor", color);
	}
	
	public void ShowMirror(bool show)
	{
		// The mirror object exists from creation and is only toggled here, never rebuilt.
		mirroredGravel.SetActive(show);
	}
}

}
