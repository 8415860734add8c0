using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Social.GameCenter;
using CalbeVio.Social.GameCircle;
using CalbeVio.Social.GooglePlayGames;
using CalbeVio.Social.EditorDummy;
using CalbeVio.Social.Facebook;

namespace CalbeVio.Social
{
	/// <summary>
	/// Social settings.
	/// </summary>
	public class SocialSettings
	{
		#region Members
		/// <summary>
		/// True if initialized, otherwise false.
		/// </summary>
		protected bool Initialized = false;

		/// <summary>
		/// Last suggested default social.
		/// </summary>
		private ISocialSingleton[] LastSocialDefaultInternal;
		#endregion Members

		#region Propertys
		/// <summary>
		/// Gets the game center settings.
		/// </summary>
		/// <value>The game center settings.</value>
		public GameCenterSettings GameCenterSettings {get; protected set;}

		/// <summary>
		/// Gets the game circle settings.
		/// </summary>
		/// <value>The game circle settings.</value>
		public GameCircleSettings GameCircleSettings {get; protected set;}

		/// <summary>
		/// Gets the google play games settings.
		/// </summary>
		/// <value>The google play games platform settings.</value>
		public GooglePlayGamesSettings GooglePlayGamesSettings {get; protected set;}

		/// <summary>
		/// Gets the editor social settings.
		/// </summary>
		/// <value>The editor social settings.</value>
		public EditorSocialSettings EditorSocialSettings {get; protected set;}

		/// <summary>
		/// Gets the facebook settings.
		/// </summary>
		/// <value>The facebook social settings.</value>
		public FacebookSettings FacebookSettings {get; protected set;}

		/// <summary>
		/// Gets the social feature mapping.
		/// </summary>
		/// <value>The social mapping.</value>
		protected Dictionary<SocialFeatures, ISocialSingleton[]> SocialMapping {get; set;}
		#endregion Propertys

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SocialSettings"/> class.
		/// </summary>
		/// <param name="gameCenterSettings">Socialial settings for the Game Center platform.</param>
		/// <param name="gameCircleSettings">Socialial settings for the Game Circle platform.</param>
		/// <param name="googlePlayGamesSettings">Socialial settings for the Google Play Games platform.</param>
		/// <param name="editorSocialSettings">Socialial settings for the editor.</param>
		/// <param name="facebookSettings">Socialial settings for the Facebook.</param>
		/// <param name="socialMapping">A specific mapping of social features to social singleton(s).</param>
		public SocialSettings
		(
			GameCenterSettings gameCenterSettings, GameCircleSettings gameCircleSettings, GooglePlayGamesSettings googlePlayGamesSettings, EditorSocialSettings editorSocialSettings, FacebookSettings facebookSettings,
            Dictionary<SocialFeatures, ISocialSingleton[]> socialMapping = null
		)
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "ctor");
			#endif // CALBEVIO_DEBUG

			GameCenterSettings = gameCenterSettings;
			GameCircleSettings = gameCircleSettings;
			GooglePlayGamesSettings = googlePlayGamesSettings;
			EditorSocialSettings = editorSocialSettings;
			FacebookSettings = facebookSettings;

			SocialMapping = socialMapping ?? new Dictionary<SocialFeatures, ISocialSingleton[]>(0);
		}
		#endregion Constructor

		#region Interface
		/// <summary>
		/// Init this social.
		/// </summary>
		public void Init()
		{
			if(!Initialized)
			{
				Initialized = true;

				HashSet<ISocialSingleton> socials = new HashSet<ISocialSingleton>();

				// Gather all social singletons
				foreach(ISocialSingleton[] socialSingleton in SocialMapping.Values)
				{
					if(socialSingleton != null)
					{
						foreach(ISocialSingleton social in socialSingleton)
						{
							socials.Add(social);
						}
					}
				}
				if(socials.Count != System.Enum.GetNames(typeof(SocialFeatures)).Length)
				{
					socials.Add(GetSocial());
				}

				// Register settings for all social singletons
				foreach(ISocialSingleton social in socials)
				{
					if(social != null)
					{
						social.RegisterSettings(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets the social singleton(s) that are dedidcated to a specific social feature.
		/// </summary>
		/// <returns>The social singleton(s) that are dedidcated to this feature.</returns>
		public ISocialSingleton[] GetSocials(SocialFeatures feature)
		{
			Init();

			ISocialSingleton[] singletons = null;
			SocialMapping.TryGetValue(feature, out singletons);

			if(singletons == null || singletons.Length == 0)
			{
				return GetSocialDefaultInternal();
			}
			return singletons;
		}

		/// <summary>
		/// Gets the social singleton with the maximum amount of supported social features.
		/// </summary>
		/// <returns>The social singleton with the maximum amount of supported social features.</returns>
		public ISocialSingleton GetSocial()
		{
			Init();

			ISocialSingleton[] singletons = GetSocialDefaultInternal();
			if(singletons == null || singletons.Length == 0)
			{
				return null;
			}
			return singletons[0];
		}
		#endregion Interface

		#region Helper
		/// <summary>
		/// Gets the social singleton(s) with the maximum amount of supported social features.
		/// </summary>
		/// <returns>The social singleton(s) with the maximum amount of supported social features.</returns>
		private ISocialSingleton[] GetSocialDefaultInternal()
		{
			if(LastSocialDefaultInternal == null)
			{
				LastSocialDefaultInternal = new ISocialSingleton[0];
			}
			return LastSocialDefaultInternal;
		}
		#endregion Helper
	}
}
