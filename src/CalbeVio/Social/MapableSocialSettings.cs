using System.Collections.Generic;

namespace CalbeVio.Social
{
    /// <summary>
    /// Mapable social settings.
    /// </summary>
    public class MapableSocialSettings
    {
    	private IDictionary<string, string> MappingAchievements;
    	private IDictionary<string, string> MappingLeaderboards;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapableSocialSettings"/> class.
        /// </summary>
        /// <param name="mappingAchievements">A mapping that translates uniform public achievement ids to platform specific ids.</param>
        /// <param name="mappingLeaderboards">A mapping that translates uniform public leaderboard ids to platform specific ids.</param>
        public MapableSocialSettings(IDictionary<string, string> mappingAchievements, IDictionary<string, string> mappingLeaderboards)
        {
            MappingAchievements = mappingAchievements;
            MappingLeaderboards = mappingLeaderboards;
        }

        /// <summary>
        /// Gets the platform specific achievement id for a public achievement id.
        /// If a valid mapping exists, the specific platform id is returned.
        /// If no valid mapping exists, the passed id is returned, which may be null.
        /// </summary>
        /// <returns>The achievement identifier.</returns>
        /// <param name="publicAchievementId">Public achievement identifier.</param>
        public string GetAchievementId(string publicAchievementId)
        {
            // A null mapping means identity: public ids pass through unchanged, null included.
            if(MappingAchievements == null)
            {
                return publicAchievementId;
            }
            else
            {
                // Once a mapping exists, an id missing from it throws KeyNotFoundException rather
                // than falling back to the public id, and a null id throws ArgumentNullException
                // for the usual Dictionary.
                return MappingAchievements[publicAchievementId];
            }
        }

        /// <summary>
        /// Gets the platform specific leaderboard id for a public leaderboard id.
        /// If a valid mapping exists, the specific platform id is returned.
        /// If no valid mapping exists, the passed id is returned, which may be null.
        /// </summary>
        /// <returns>The leaderboard identifier.</returns>
        /// <param name="publicLeaderboardId">Public leaderboard identifier.</param>
        public string GetLeaderboardId(string publicLeaderboardId)
        {
            if(MappingLeaderboards == null)
            {
                // A null mapping means identity: public ids pass through unchanged.
                return publicLeaderboardId;
            }
            else
            {
                // Same rule as for achievements: every public leaderboard id must be a key of the
                // mapping, or the lookup throws.
                return MappingLeaderboards[publicLeaderboardId];
            }
        }
    }
}
