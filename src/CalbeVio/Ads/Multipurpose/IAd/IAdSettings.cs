/*
 * Declares an empty settings type with no members or behavior.
 */
using CalbeVio.Target;

namespace CalbeVio.Ads.Multipurpose.IAd
{
    public class IAdSettings
    {
    }
}
