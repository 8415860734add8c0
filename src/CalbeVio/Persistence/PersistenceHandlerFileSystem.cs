/*
 * Registers the file-system persistence handler with its own feature set. On start it logs Unity's
 * persistent data path and registers custom types. Type registration is passed on to the shared
 * settings object, so it only happens once settings are present.
 */
using CalbeVio.Logging;
using CalbeVio.Persistence.Helper;
using UnityEngine;

namespace CalbeVio.Persistence
{
	// This Singleton can be called directly, but note that most operations will require you to set the
	// anonymous parameter first otherwise your operation will never be processed
	public class PersistenceHandlerFileSystem : PersistenceHandlerBase<PersistenceHandlerFileSystem>
	{

		#region Fields

		protected PersistenceHelperFileSystem Helper;

		#endregion

		public PersistenceHandlerFileSystem()
		{
			Helper = new PersistenceHelperFileSystem();
		}


		protected override PersistenceHelperBase PersistenceHelper
		{
			get { return Helper; }
		}

		protected override void	InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}

			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "PersistentDataPath: " + Application.persistentDataPath);
			}

			InjectOwnTypes();
		}

		public override PersistenceFeatures Features
		{
			get
			{
				// Unlike the byte-array and PlayerPrefs handlers, delete and exists work at all
				// times, and delete-all is not declared.
				return PersistenceFeatures.DeleteSupportedAllTimes |
				       PersistenceFeatures.DeleteSupportedWhileSaving |
				       PersistenceFeatures.DeleteSupportedWhileLoading |
				       PersistenceFeatures.ExistsSupportedAllTimes |
				       PersistenceFeatures.ExistsSupportedWhileSaving |
				       PersistenceFeatures.ExistsSupportedWhileLoading;
			}
		}


		public void InjectOwnTypes()
		{
			// Nothing is registered while no settings are set, so call this again after
			// RegisterSettings to inject the types.
			if (Settings != null)
			{
				Settings.InjectOwnTypes();
			}
		}
	}
}
