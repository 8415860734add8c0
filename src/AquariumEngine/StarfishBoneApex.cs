/*
 * Adds no members; it behaves exactly like StarfishBone but has a type of its own.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class StarfishBoneApex : StarfishBone
	{
	}
}
