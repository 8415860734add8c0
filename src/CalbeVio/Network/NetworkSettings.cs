/*
 * Holds the configuration the networking code is built from: application credentials,
 * remote-settings and notification options, and the choice of server and protocol. NetworkSettings
 * fills any missing sub-configuration with a default instance, so NetworkHandler.RegisterSettings
 * always gets non-null configurations for its handlers. The two configuration classes take
 * optional callbacks at construction. Because those events are protected, outside code can raise
 * them only through the Invoke methods, which do nothing when no callback was given. Init hands
 * the settings to the NetworkHandler singleton once.
 */
using CalbeVio.Network.Notification;
using CalbeVio.Singleton;
using System;
using System.Collections.Generic;

namespace CalbeVio.Network
{
    /// <summary>
    /// The three strings are set only here, as given, null included.
    /// </summary>
    public class ApplicationConfiguration
    {
        public ApplicationConfiguration(string appName, string appSecret, string globalSecret)
        {
            AppName = appName;
            AppSecret = appSecret;
            GlobalSecret = globalSecret;
        }

        public string AppName { get; private set; }
        public string AppSecret { get; private set; }
        public string GlobalSecret { get; private set; }
    }

    public class ExternalSettingsConfiguration
    {
        /// <summary>
        /// requeryIntervalInSeconds defaults to 86400, i.e. 24 hours; a null defaultSettings
        /// becomes an empty dictionary.
        /// </summary>
        public ExternalSettingsConfiguration(Dictionary<string, string> defaultSettings = null, Action<List<List<string>>> onPersistRequested = null, int requeryIntervalInSeconds = 86400)
        {
            RequeryIntervalInSeconds = requeryIntervalInSeconds;
            OnPersistRequested = onPersistRequested;

            DefaultSettings = null == defaultSettings ? new Dictionary<string, string>(0) : defaultSettings;
            // Settings is a separate list copied from the default keys at construction, so keys
            // added to DefaultSettings later don't appear in it.
            Settings = new List<string>(DefaultSettings.Keys);

        }

        public int RequeryIntervalInSeconds { get; private set; }
        public List<string> Settings { get; private set; }
        public Dictionary<string, string> DefaultSettings { get; private set; }

        protected event Action<List<List<string>>> OnPersistRequested;
        /// <summary>
        /// Raises the persist callback with the given state; without a callback the state is simply
        /// dropped.
        /// </summary>
        public void InvokePersistRequested(List<List<string>> state)
        {
            if (null != OnPersistRequested)
                OnPersistRequested(state);
        }
    }

    public class NotificationConfiguration
    {
        public NotificationConfiguration(Action<List<List<string>>> onPersistRequested = null, Action<NotificationClientState, NotificationFinishedStates> onNotificationEnteredFinishedState = null, List<NotificationTypes> priorities = null, int requeryIntervalInSeconds = 86400)
        {
            RequeryIntervalInSeconds = requeryIntervalInSeconds;
            OnPersistRequested = onPersistRequested;
            OnNotificationEnteredFinishedState = onNotificationEnteredFinishedState;
            // When no priorities are given, every NotificationTypes value is listed in the order
            // Enum.GetValues returns them, sorted by their numeric values.
            if (null == priorities)
            {
                priorities = new List<NotificationTypes>();
                foreach (NotificationTypes type in Enum.GetValues(typeof(NotificationTypes)))
                {
                    priorities.Add(type);
                }
            }

            Priorities = priorities;
        }

        public int RequeryIntervalInSeconds { get; private set; }
        public List<NotificationTypes> Priorities { get; protected set; }

        protected event Action<List<List<string>>> OnPersistRequested;
        public void InvokePersistRequested(List<List<string>> state)
        {
            if (null != OnPersistRequested)
                OnPersistRequested(state);
        }

        protected event Action<NotificationClientState, NotificationFinishedStates> OnNotificationEnteredFinishedState;
        /// <summary>
        /// Raises the finish callback with the client state and the outcome.
        /// InternalInstallAppNotification calls this before marking the state Finished.
        /// </summary>
        public void InvokeNotificationEnteredFinishedState(NotificationClientState notificationClientState, NotificationFinishedStates notificationFinishedState)
        {
            if (null != OnNotificationEnteredFinishedState)
                OnNotificationEnteredFinishedState(notificationClientState, notificationFinishedState);
        }
    }

    public class NetworkSettings
    {
        /// <summary>
        /// Guards Init so that a second call doesn't register the settings again.
        /// </summary>
        protected bool Initialized;

        /// <summary>
        /// Server defaults to Own and protocol to Http; applicationConfiguration gets no default
        /// and is stored as given, null included.
        /// </summary>
        public NetworkSettings(ApplicationConfiguration applicationConfiguration, ExternalSettingsConfiguration externalSettingsConfiguration = null, NotificationConfiguration notificationConfiguration = null,
            Servers server = Servers.Own, Protocols protocol = Protocols.Http)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "ctor");
            }

            ApplicationConfiguration = applicationConfiguration;

            ExternalSettingsConfiguration = null == externalSettingsConfiguration ? new ExternalSettingsConfiguration() : externalSettingsConfiguration;

            NotificationConfiguration = null == notificationConfiguration ? new NotificationConfiguration() : notificationConfiguration;

            Server = server;
            Protocol = protocol;
        }

        public Servers Server { get; private set; }

        public Protocols Protocol { get; private set; }

        public ApplicationConfiguration ApplicationConfiguration { get; private set; }

        public ExternalSettingsConfiguration ExternalSettingsConfiguration { get; private set; }

        public NotificationConfiguration NotificationConfiguration { get; private set; }

        /// <summary>
        /// Only the first call registers. Calling RegisterSettings directly bypasses this flag.
        /// </summary>
        public void Init()
        {
            if (!Initialized)
            {
                Initialized = true;
                GetNetwork().RegisterSettings(this);
            }
        }

        /// <summary>
        /// Always resolves through Singleton&lt;NetworkHandler&gt;.Instance rather than a stored
        /// reference.
        /// </summary>
        public NetworkHandler GetNetwork()
        {
            return Singleton<NetworkHandler>.Instance;
        }
    }
}
