using UnityEngine;

namespace AquariumEngine
{	
	public class Terrain
	{
		public TModule[,] modules;

		public Mesh mesh;
		
		public Terrain ()
		{
		}

		/// <summary>
		/// returns the normal at the given position
		/// </summary>		
		public Vector3 GetNormalAtPosition(Vector3 position)
		{
			// Each module covers one world unit in x and z; the grid is 55 by 25 cells, which
			// gives the indices 0..54 and 0..24.
			int x = Mathf.FloorToInt(position.x);
			int y = Mathf.FloorToInt(position.z);

			x = Mathf.Clamp(x, 0, 54);
			y = Mathf.Clamp(y, 0, 24);
			// normalize values to float [0,1]x[0,1]
			Vector2 pos2d;
			// Positions outside the grid are clamped to the nearest edge cell, with the offset
			// clamped to [0,1].
			pos2d.x = Mathf.Clamp01(position.x - x);
			pos2d.y = Mathf.Clamp01(position.z - y);

			return modules[x,y].getNormal(pos2d);
		}

		/// <summary>
		/// returns the height at the given 2D position in the XZ plane
		/// </summary>		
		public float GetHeightAtPosition(Vector3 position)
		{
			int x = Mathf.FloorToInt(position.x);
			int y = Mathf.FloorToInt(position.z);

			x = Mathf.Clamp(x, 0, 54);
			y = Mathf.Clamp(y, 0, 24);
			// normalize values to float [0,1]x[0,1]
			Vector2 pos2d;
			pos2d.x = Mathf.Clamp01(position.x - x);
			pos2d.y = Mathf.Clamp01(position.z - y);

			return modules[x,y].getHeight(pos2d);
		}

		/// <summary>
		/// returns the color (from ShadowTexture) at the given 2D position in the XZ plane
		/// the color value will be between b/2-1 and b-1 where b is the (currently unknown)
		/// shadow texture brightness.
		/// </summary>		
		public float GetColorAtPosition(Vector3 position)
		{
			int x = Mathf.FloorToInt(position.x);
			int y = Mathf.FloorToInt(position.z);

			x = Mathf.Clamp(x, 0, 54);
			y = Mathf.Clamp(y, 0, 24);
			// normalize values to float [0,1]x[0,1]
			Vector2 pos2d;
			pos2d.x = Mathf.Clamp01(position.x - x);
			pos2d.y = Mathf.Clamp01(position.z - y);

			return modules[x,y].getColor(pos2d);
		}

		/// <summary>
		/// must be in [0,w] x [0,h] x [0,height]
		/// </summary>		
		public float GetMaxHeightAtPosition(Vector3 position)
		{			
			return GetMaxHeightAtPosition(position.x, position.z);
		}

		
		public float GetMaxHeightAtPosition(float x, float z)
		{
			int ix = Mathf.FloorToInt(x);
			int iz = Mathf.FloorToInt(z);

			ix = Mathf.Clamp(ix, 0, 54);
			iz = Mathf.Clamp(iz, 0, 24);

			return modules[ix,iz].maxHeight;	
		}		

		/// <summary>
		/// Walks the integer cells along the longer axis and fails if any cell's maximum height
		/// reaches the straight line from src to trg. Using the cell maximum is conservative: a
		/// line that only grazes a cell counts as blocked.
		/// </summary>
		public bool IsVisible( Vector3 src, Vector3 trg)
		{			
			int srcxf = Mathf.FloorToInt(src.x);
			int srczf = Mathf.FloorToInt(src.z);
			int trgxf = Mathf.FloorToInt(trg.x);
			int trgzf = Mathf.FloorToInt(trg.z);

			int dx = trgxf - srcxf;
			int dz = trgzf - srczf;

			if (Mathf.Abs(dx)> Mathf.Abs(dz))
			{
				// d is the cross-axis step per cell and h is the height step per cell. For dx=4
				// and dz=2, d=0.5.
				float d = (float)dz / (float)Mathf.Abs(dx);
				float h = (trg.y - src.y) / (float)Mathf.Abs(dx);

				if(dx>0)
				{
					// The loop includes both end cells, so terrain at the source or target cell
					// can also block.
					for (int i=0; i<=dx; ++i)
		            {
		                // check if terrain is higher than line at this point
		                if ( GetMaxHeightAtPosition(srcxf+i , srczf+Mathf.RoundToInt(d*i)) >= src.y+h*i)
		                return false;
		            }
				}
				else
				{
					// i runs negative here, so the signs are mirrored to step away from the
					// source.
					for (int i=0; i>=dx; --i)
		            {
		                // check if terrain is higher than line at this point
		                if ( GetMaxHeightAtPosition(srcxf+i , srczf-Mathf.RoundToInt(d*i)) >= src.y-h*i)
		                return false;
		            }
				}
			 }
			 else
			 {
				// When dx and dz are both 0, this divides by zero; the loop then checks only the
				// source cell against src.y.
				float d = (float)dx / Mathf.Abs((float)dz);
				float h = (trg.y - src.y) / (float)Mathf.Abs(dz);

				if(dz>0)
				{
					for (int i=0; i<=dz; ++i)
		            {
		                // check if terrain is higher than line at this point
		                if ( GetMaxHeightAtPosition(srcxf+Mathf.RoundToInt(d*i) , srczf+i) >= src.y+h*i)
		                return false;
		            }
				}
				else
				{
					for (int i=0; i>=dz; --i)
		            {
		                // check if terrain is higher than line at this point
		                if ( GetMaxHeightAtPosition(srcxf-Mathf.RoundToInt(d*i) , srczf+i) >= src.y-h*i)
		                return false;
		            }
				}
			 }
            return true;			
		}

		/// <summary>
		/// checks if the given position is on top of the aquarium
		/// </summary>		
		public bool isInsideArea(Vector3 pos, int offset=0)
		{
			return (pos.x > offset &&
					pos.x < 55 -offset &&
					pos.z > offset &&
					pos.z < 25 -offset);
		}
	}
}
