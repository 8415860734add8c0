using System;
using CalbeVio.Logging;
using CalbeVio.Infrastructure;
using CalbeVio.Singleton;
using UnityEngine;
using System.Collections.Generic;

namespace CalbeVio.Support
{
	/// <summary>
	/// Support handler.
	/// </summary>
	public class SupportHandler : Singleton.Singleton<SupportHandler>
	{
		#region Members
		/// <summary>
		/// The settings for this support handler.
		/// </summary>
		protected SupportSettings Settings;
		#endregion Members

		#region Propertys
		protected string Guid;
		protected int Case;
		#endregion Propertys

		#region Helper
		/// <summary>
		/// Creates a new guid for the current device.
		/// </summary>
		private void NewGuidAndCase()
		{
			Guid = System.Guid.NewGuid().ToString();
			Case = 1;

			LogState();
		}

		/// <summary>
		/// Logs the state.
		/// </summary>
		private void LogState()
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Log(this, "LogState: " + Guid + "/" + Case);
			#endif // CALBEVIO_DEBUG
		}

		/// <summary>
		/// Gets the short (app) version string (CFBundleShortVersionString) that was compiled with.
		/// </summary>
		/// <returns>The short version string (CFBundleShortVersionString).</returns>
		private string GetAppVersion()
		{
			return NativeCodeHelper.GetBundleVersion();
		}

		/// <summary>
		/// Gets the footer.
		/// </summary>
		/// <returns>The footer.</returns>
		private string GetFooter()
		{
			return string.Format("" + Environment.NewLine
				+ Environment.NewLine + "-----------------" + Environment.NewLine
				+ "Internal State 1: {0}" + Environment.NewLine // Unique ID (will be hashed together with case)
				+ "Internal State 2: {1}" + Environment.NewLine // Case
				+ "Internal State 3: {2}" + Environment.NewLine // App version
				+ "Internal State 4: {3}" + Environment.NewLine // Device model & OS
				+ "Internal State 5: {4}" + Environment.NewLine // Resolution & DPI
				+ "Internal State 6: {5}" + Environment.NewLine // Graphics settings
				+ "Internal State 7: {6}" // Game Specifics
				+ "", Guid,
				Case,
				GetAppVersion(),
				SystemInfo.deviceModel + "/" + SystemInfo.operatingSystem, // "iPhone2,2", "iPhone OS 7.1.2"
				Screen.width + "x" + Screen.height + "@" + Screen.dpi + "/" + // "1280x720@338.18" (96.0f for most PC displays)
				SystemInfo.graphicsDeviceVendor + ": " + SystemInfo.graphicsDeviceName + // "NVIDIA", "GeForce GTX 760"
				" (" + SystemInfo.graphicsDeviceVendorID + ": " + SystemInfo.graphicsDeviceID + ") ",
				SystemInfo.graphicsShaderLevel + "/" + SystemInfo.graphicsDeviceVersion + "/" // 35, "OpenGL 3.0 NVIDIA 340.76"
				+ SystemInfo.npotSupport + "/" + // True
				SystemInfo.supportedRenderTargetCount + "/" + // 8
				SystemInfo.supportsComputeShaders + "/" + // True
				SystemInfo.supportsAccelerometer + "/" + // False
				SystemInfo.supportsGyroscope + "/" + // False
				SystemInfo.supportsImageEffects + "/" + // True
				SystemInfo.supportsInstancing + "/" + // True
				SystemInfo.supportsRenderTextures + "/" + // True
				SystemInfo.supportsRenderToCubemap + "/" + // True
				SystemInfo.supportsShadows + "/" + // True
				SystemInfo.supportsSparseTextures + "/" + // True
				SystemInfo.supportsStencil + "/" + // True
				SystemInfo.systemMemorySize, // 16019
				Settings.OnGetInternalState()
			);
		}
		#endregion Helper

		#region MonoBehaviour
		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Start()
		{
			// Init the support code stuff
			InitOnStart();

			// If there are already settings set, register them
			if(Settings != null)
			{
				RegisterSettings(Settings);
			}
		}
		#endregion MonoBehaviour

		#region Init
		/// <summary>
		/// Initializes the support handler.
		/// </summary>
		protected void InitOnStart()
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "InitOnStart");
			#endif // CALBEVIO_DEBUG

			if(Guid == null)
			{
				NewGuidAndCase();
			}
		}

		/// <summary>
		/// Registers the settings for this support.
		/// </summary>
		/// <param name="settings">Settings to register.</param>
		public void RegisterSettings(SupportSettings settings)
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "RegisterSettings");
			#endif // CALBEVIO_DEBUG

			Settings = settings;

			if(Settings != null && Guid != null)
			{
				SavePersistentState();
			}
		}
		#endregion Init

		#region Public
		/// <summary>
		/// Escape the specified original.
		/// </summary> 
		/// <param name="original">Original.</param>
		private string Escape(string original)
		{
			return Uri.EscapeDataString(original);
		}

		/// <summary>
		/// Creates a support code wich the given resolution and the app
		/// UID + env. state (= status code) - Useful for in-case-of-support to provide the user with a valid support code to resolve that state.
		/// </summary>
		/// <returns>The support code.</returns>
		/// <param name="guid">App UID.</param>
		/// <param name="caseId">Case ID.</param>
		/// <param name="resolution">The registered resolution handler.</param>
		public string CreateSupportCode(string guid, int caseId, string resolution)
		{
			if(!Settings.RegisteredSupportResolutions.ContainsKey(resolution))
			{
				return "Cannot find support resolution of type " + resolution;
			}

			return Settings.RegisteredSupportResolutions[resolution].GetSupportCode(guid, caseId);
		}

		/// <summary>
		/// Starts a new support case. Opens the native mailer and fills the subject and message with the default values.
		/// </summary>
		/// <param name="message">The message to fill into the body, can start with '\n'.</param>
		public void OpenSupportCase(string message)
		{
			string subject = Escape(Settings.Subject);
			string body = Escape(message + GetFooter());
			Application.OpenURL("mailto:" + Settings.EMail + "?subject="+subject+"&body="+body);
		}

		/// <summary>
		/// Resolves a existing support case using the given code.
		/// </summary>
		/// <returns>The support code resolution.</returns>
		/// <param name="supportCode">Support code.</param>
		public ResolveSupportCaseResult ResolveSupportCase(string supportCode)
		{
			SupportResolution supportResolution = null;
			foreach (SupportResolution value in Settings.RegisteredSupportResolutions.Values)
			{
				string valSupportCode = value.GetSupportCode(Guid, Case);
				if (supportCode.Equals(valSupportCode))
				{
					supportResolution = value;
					break;
				}
			}

			if(supportResolution == null)
			{
				return ResolveSupportCaseResult.InvalidCode;
			}
			try
			{
				supportResolution.Code();
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				return ResolveSupportCaseResult.Error;
			}

			// Success, save updated state
			Case += 1;
			SavePersistentState();
			return ResolveSupportCaseResult.Resolved;
		}
		#endregion Public

		#region Persistance
		/// <summary>
		/// Requests a peristant state save to be done.
		/// </summary>
		protected void SavePersistentState()
		{
			List<List<string>> state = new List<List<string>>(8);

			List<string> integerState = new List<string>();
			integerState.Add(Guid);
			integerState.Add(Case.ToString());
			state.Add(integerState);

			Settings.InvokePersistRequested(state);
		}

		/// <summary>
        /// Injects the persistent state.
		/// </summary>
		/// <param name="state">State.</param>
		public void InjectPersistentState(List<List<string>> state)
		{
			List<string> integerState = (state == null) || (state.Count <= 0) ? new List<string>(0) : state[0];

			if(integerState.Count > 1)
			{
				Guid = integerState[0];
				if(!int.TryParse(integerState[1], out Case))
				{
					Case = 1;
				}
			}

			LogState();
		}
		#endregion Persistance
	}
}
