/*
 * Serializable grouping of an arm's bones: MoveDirection forwards a heading to every bone, and
 * SideMove eases each bone after the first toward a target yaw.
 */
using UnityEngine;

namespace AquariumEngine
{
	[System.Serializable]
	public class StarfishArm
	{
		public StarfishBoneRoot boneRoot;
		public StarfishBone[] bones;

		public void MoveDirection(float angle)
		{
			foreach(StarfishBone sb in bones)
			{
				sb.MoveDirection(angle);
			}
		}

		public void SideMove(float offset)
		{
			Vector3 eulerAngles;
			for(int i=1; i<bones.Length; ++i)
			{
				eulerAngles = bones[i].myTransform.localEulerAngles;
				// A bone moves only when offset lies further in offset's own direction, so bones
				// already past it stay put; LerpAngle closes 10% of the gap per call.
				if(offset > 0)
				{
					if(Mathf.DeltaAngle(eulerAngles.y, offset) > 0)
						eulerAngles.y = Mathf.LerpAngle(eulerAngles.y, offset, 0.1f);
				}
				else
				{
					if(Mathf.DeltaAngle(eulerAngles.y, offset) < 0)
						eulerAngles.y = Mathf.LerpAngle(eulerAngles.y, offset, 0.1f);
				}
				bones[i].myTransform.localEulerAngles = eulerAngles;
			}
		}
	}
}
