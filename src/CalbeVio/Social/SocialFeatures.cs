/*
 * Capabilities that a social backend reports through GetSupportedFeatures.
 */
namespace CalbeVio.Social
{
    public enum SocialFeatures
    {
        Logout,
        Achievements,
        LoadAchievements,
        Leaderboards,
        Friends,
        UserImages,
        ScreenshotPosting,
        MessagePosting
    }
}
