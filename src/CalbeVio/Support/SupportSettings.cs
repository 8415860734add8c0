using System;
using System.Runtime.CompilerServices;
using CalbeVio.Logging;
using System.Collections.Generic;

namespace CalbeVio.Support
{
	/// <summary>
	/// Support settings.
	/// </summary>
	public class SupportSettings
	{
		#region Members
		/// <summary>
		/// True if initialized, otherwise false.
		/// </summary>
		protected bool Initialized = false;

		/// <summary>
		/// Event to handle persist requests.
		/// </summary>
		protected event Action<List<List<string>>> OnPersistRequested;
		#endregion Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SupportSettings"/> class.
		/// </summary>
		/// <param name="eMail">E-Mail that support cases should mailed to.</param>
		/// <param name="subject">Subject that mails to support should use.</param>
		/// <param name="onGetInternalState">A callback that returns arbitrary sensitive insight data for support and debugging.</param>
		/// <param name="onPersistRequested">A callback to request the persisting of sensitive data provided by during onGetstring.</param>
		/// <param name="registeredSupportResolutions">Registered support resolutions that can be resolved by the user when contacted the support.</param>
		public SupportSettings(string eMail, string subject, Func<string> onGetInternalState, Action<List<List<string>>> onPersistRequested, List<SupportResolution> registeredSupportResolutions)
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "ctor");
			#endif // CALBEVIO_DEBUG

			EMail = eMail;
			Subject = subject;
			RegisteredSupportResolutions = new Dictionary<string, SupportResolution>();
			foreach(SupportResolution supportResolution in registeredSupportResolutions)
			{
				RegisteredSupportResolutions.Add(supportResolution.Name, supportResolution);
			}
			this.OnPersistRequested = onPersistRequested;
			if(onGetInternalState == null)
			{
				onGetInternalState = delegate() { return "none"; };
			}
			OnGetInternalState = onGetInternalState;
		}
		#endregion Constructor

		#region Interface
		public string EMail { get; protected set;}
		public string Subject { get; protected set;}
		public Func<string> OnGetInternalState {get; protected set;}

		/// <summary>
		/// The registered support resolutions by name (= custom ID that is send to support)
		/// </summary>
		public Dictionary<string, SupportResolution> RegisteredSupportResolutions {get; protected set;}

		/// <summary>
		/// Invokes the persist requested event.
		/// </summary>
		/// <param name="state">State.</param>
		public void InvokePersistRequested(List<List<string>> state)
		{
			if(OnPersistRequested != null)
			{
				OnPersistRequested(state);
			}
		}

		/// <summary>
		/// Initializes this support.
		/// </summary>
		public void Init()
		{
			if(!Initialized)
			{
				Initialized = true;
				GetSupport().RegisterSettings(this);
			}
		}

		/// <summary>
		/// Gets the support for this game.
		/// </summary>
		/// <returns>The support.</returns>
		public SupportHandler GetSupport()
		{
			return Singleton.Singleton<SupportHandler>.Instance;
		}
		#endregion Interface
	}
}
