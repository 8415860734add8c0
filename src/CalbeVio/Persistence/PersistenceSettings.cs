using System;
using System.Collections.Generic;
using CalbeVio.Analytics;
using CalbeVio.Logging;
using CalbeVio.Persistence.OwnType;

namespace CalbeVio.Persistence
{
	/// <summary>
	/// Holds the passwords and own types shared by the file system, PlayerPrefs and byte-array
	/// handlers. Init registers it with each handler once.
	/// </summary>
	public class PersistenceSettings
	{
		protected bool Initialized;

		public PersistenceSettings(AnalyticsHandler analyticsHandler = null,
			string passwordFileSystem = "", List<OwnTypeData> ownTypes = null, string passwordPlayerPrefs = ""
			)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}

			AnalyticsHandler = analyticsHandler;
			PasswordFileSystem = passwordFileSystem;
			// A null list becomes an empty one, so InjectOwnTypes can iterate without checking.
			OwnTypes = ownTypes ?? new List<OwnTypeData>(0);
			PasswordPlayerPrefs = passwordPlayerPrefs;
		}


		/// <summary>
		/// A null or empty password turns encryption off for that handler.
		/// </summary>
		public bool UseEncryptionFileSystem
		{
			get { return !string.IsNullOrEmpty(PasswordFileSystem); }
		}

		public bool UseEncryptionPlayerPrefs
		{
			get { return !string.IsNullOrEmpty(PasswordPlayerPrefs); }
		}

		public List<OwnTypeData> OwnTypes
		{
			get;
			private set;
		}

		public string PasswordFileSystem
		{
			get;
			private set;
		}

		public string PasswordPlayerPrefs
		{
			get;
			private set;
		}

		public AnalyticsHandler AnalyticsHandler
		{
			get;
			private set;
		}
		
		// Unity might wipe registrations made in static constructors
		// due to their appstart juggling. This applies here.
		// This method will be called directly AFTER Unitys
		// internal initialization. Don't call before Awake of first scene
		public void InjectOwnTypes()
		{
			var typesAll = ES2TypeManager.types;
			// Nothing is registered while the type table is missing. The file system handler's
			// Start calls this again later.
			if (typesAll == null)
			{
				return;
			}

			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InjectOwnTypes: " + OwnTypes.Count);
			}

			foreach (var ownTypeData in OwnTypes)
			{
				var type = typeof(OwnType.OwnType<>);
				// The generic argument is the runtime type of each entry, so every OwnTypeData
				// subclass gets its own OwnType wrapper.
				var typeParams = type.MakeGenericType(ownTypeData.GetType());
				var instance = Activator.CreateInstance(typeParams);

				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Info(this, "InjectOwnTypes: " + instance.GetType());
				}

				// Assigning by key replaces an earlier entry for the same type, where Add would
				// throw.
				typesAll[instance.GetType()] = (ES2Type) instance;
			}
		}

		public void Init()
		{
			// The guard turns repeated Init calls into no-ops, so handlers are not registered
			// twice.
			if (!Initialized)
			{
				Initialized = true;

				// ORDER MATTERS! Otherwise settings might not be correctly registered, as filesystem is first init in player prefs etc.
				GetPersistenceFileSystem().RegisterSettings(this);
				GetPersistencePlayerPrefs().RegisterSettings(this);
				GetPersistenceByteArray().RegisterSettings(this);
				// The file system's own registration waits for its Start, after the first scene's Awake loads.
				GetPersistenceFileSystem().InjectOwnTypes();
			}
		}

		public PersistenceHandlerFileSystem GetPersistenceFileSystem()
		{
			return PersistenceHandlerFileSystem.Instance;
		}

		public PersistenceHandlerPlayerPrefs GetPersistencePlayerPrefs()
		{
			return PersistenceHandlerPlayerPrefs.Instance;
		}

		public PersistenceHandlerByteArray GetPersistenceByteArray()
		{
			return PersistenceHandlerByteArray.Instance;
		}
	}
}
