/*
 * Declares an empty Facebook utility class with no members or behaviour.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Social.Facebook
{
	public class FacebookUtil
	{ 
	}
}
