using UnityEngine;

namespace AquariumEngine
{	
	/// <summary>
	/// One grid cell of the gravel floor, stored as bilinear interpolation data over the cell's
	/// four corners.
	/// </summary>
	public class TModule
	{
		public float maxHeight{ get; private set; }
		
		public byte type{ get; private set; }
		
		// Heights
		private float h_0, h_1, hd_0_2, hd_1_3;
		// normals
		private Vector3 n_0, n_1, nd_0_2, nd_1_3;
		// colors
		private float c_0, c_1, cd_0_2, cd_1_3;
		
		// private constructor
		private TModule(){}
		
		/// <summary>
		/// returns a valid TModule with the given arguments
		/// </summary>		
		public static TModule getTModule(float h0, float h1, float h2, float h3, 
		                                 Vector3 n0, Vector3 n1, Vector3 n2, Vector3 n3,
		                                 float c0, float c1, float c2, float c3,
		                                 byte type)
		{
			TModule TM = new TModule();
			// init Heights as interpolation
			TM.h_0 = h0;
			TM.h_1 = h1;
			// Corner 0 is paired with corner 2 and corner 1 with corner 3 along x, so the stored
			// values are differences along x.
			TM.hd_0_2 = h2-TM.h_0;
			TM.hd_1_3 = h3-TM.h_1;
			
			// init normals as interpolation
			TM.n_0 = n0;
			TM.n_1 = n1;
			TM.nd_0_2 = n2-TM.n_0;
			TM.nd_1_3 = n3-TM.n_1;
			
			// The highest corner bounds the whole cell, because bilinear interpolation never
			// leaves the range of its corners.
			TM.maxHeight = Mathf.Max(h0, Mathf.Max(h1, Mathf.Max(h2, h3)));
			
			// init colors as interpolation
			TM.c_0 = c0;
			TM.c_1 = c1;
			TM.cd_0_2 = c2-TM.c_0;
			TM.cd_1_3 = c3-TM.c_1;
			
			TM.type = type;
			
			return TM;
		}

		/// <summary>
		/// returns the height of this Terrainmodule at the given pos
		/// </summary>
		/// <param name="pos">
		/// A Vector2 inside [0,1]x[0,1]
		/// </param>
		/// <returns></returns>
		public float getHeight(Vector2 pos)
		{
			float h0 = (h_0 + pos.x * hd_0_2);
			float h1 = (h_1 + pos.x * hd_1_3);
			// Blends along x first, then along y. Example: with h_0=0, h_1=2 and no x slope,
			// pos.y=0.5 gives 1.
			return h1 * pos.y + h0 * (1.0f - pos.y);			
		}
		
		/// <summary>
		/// returns the color of this Terrainmodule at the given pos
		/// </summary>
		/// <param name="pos">
		/// A Vector2 inside [0,1]x[0,1]
		/// </param>
		/// <returns></returns>
		public float getColor(Vector2 pos)
		{
			float c0 = (c_0 + pos.x * cd_0_2);
			float c1 = (c_1 + pos.x * cd_1_3);
			return c1 * pos.y + c0 * (1.0f - pos.y);	
		}
		
		/// <summary>
		/// returns the normal of this Terrainmodule at the given pos
		/// </summary>
		/// <param name="pos">
		/// A Vector2 inside [0,1]x[0,1]
		/// </param>
		/// <returns></returns>
		public Vector3 getNormal(Vector2 pos)
		{
			Vector3 n0 = (n_0 + pos.x * nd_0_2);
			Vector3 n1 = (n_1 + pos.x * nd_1_3);
			// The blended normal is not renormalized, so between corners its length can be less
			// than 1.
			return n1 * pos.y + n0 * (1.0f - pos.y);	
		}
	}

	public class TModuleCreator
	{
		public Triangle t1, t2;
		public MyRect rect;
		public byte type;

		public TModuleCreator()
		{
		}

		
	}	
}
