using System.Collections.Generic;
using UnityEngine;

namespace AquariumEngine
{
	/// <summary>
	/// A swim path on a decoration: its child transforms, in order, are the points.
	/// </summary>
	public class BBPath : MonoBehaviour
	{
		public List<Vector3> GetPoints()
		{
			List<Vector3> points = new List<Vector3>();
			for (int i = 0; i < transform.childCount; i++)
			{
				points.Add(transform.GetChild(i).position);
			}
			return points;
		}
	}
}
