/*
 * A social user's id, name and Texture image.
 */
using UnityEngine;

namespace CalbeVio.Social
{
	public interface ISocialUser
	{
		string id { get; }
		string userName { get; }
		Texture image { get; }
	}
}
