using System;
using UnityEngine;

namespace CalbeVio
{
	/// <summary>
	/// Small math helpers and a clock read once per frame.
	/// </summary>
	public static class BBHelper
	{
		public const long ticksPerMinute = TimeSpan.TicksPerMinute;

		private static long _systemTicks = DateTime.Now.Ticks;

		/// <summary>
		/// DateTime ticks as of the last Updatesystemticks, so every reader in a frame sees the same
		/// time.
		/// </summary>
		public static long GetSystemTicks()
		{
			return _systemTicks;
		}

		public static void Updatesystemticks()
		{
			_systemTicks = DateTime.Now.Ticks;
		}

		/// <summary>
		/// Euler x (pitch, positive down) and y (yaw) in [0, 360) of a rotation whose forward points
		/// against dir: a camera at the end of dir looks back along it.
		/// </summary>
		public static void getAngles(Vector3 dir, out float x, out float y)
		{
			x = Mathf.Repeat(Mathf.Atan2(dir.y, Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z)) * Mathf.Rad2Deg, 360f);
			y = Mathf.Repeat(Mathf.Atan2(-dir.x, -dir.z) * Mathf.Rad2Deg, 360f);
		}

		/// <summary>
		/// Turns a point of the ground plane, stored as (x, z), by angle degrees about Y as a
		/// Transform with that euler y does.
		/// </summary>
		public static Vector2 RotateAroundY(Vector2 v, float angle)
		{
			float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
			float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
			return new Vector2(v.x * cos + v.y * sin, v.y * cos - v.x * sin);
		}

		public static Vector3 ClampVector3(Vector3 v, Vector3 min, Vector3 max)
		{
			return new Vector3(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y), Mathf.Clamp(v.z, min.z, max.z));
		}

		/// <summary>
		/// True when the two directions point toward each other (more than 90 degrees apart).
		/// </summary>
		public static bool FacingEachOther(Vector3 a, Vector3 b)
		{
			return Vector3.Dot(a, b) < 0f;
		}

		public static float LengthVector3XZ(Vector3 v)
		{
			return Mathf.Sqrt(QLengthVector3XZ(v));
		}

		public static float QLengthVector3XZ(Vector3 v)
		{
			return v.x * v.x + v.z * v.z;
		}

		public static float QLengthVector3XY(Vector3 v)
		{
			return v.x * v.x + v.y * v.y;
		}

		public static void SetStaticRecursively(GameObject go, bool isStatic)
		{
			go.isStatic = isStatic;
			for (int i = 0; i < go.transform.childCount; i++)
			{
				SetStaticRecursively(go.transform.GetChild(i).gameObject, isStatic);
			}
		}
	}
}
