// Stands in for UnityEngine.Social: no social platform is signed in here, so there is no local user.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get { return null; } }
    }
}
