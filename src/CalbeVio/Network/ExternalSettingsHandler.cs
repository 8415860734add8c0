using System;
using System.Collections.Generic;
using System.Globalization;

using CalbeVio.Network.Request;
using CalbeVio.Logging;

using UnityEngine;

namespace CalbeVio.Network
{
	/// <summary>
	/// External settings handler.
	/// Functionality for normalized access to properties of types string, int, double, and bool.
	/// </summary>
	public class ExternalSettingsHandler
	{
		public ExternalSettingsHandler(NetworkHandler networkHandler, ExternalSettingsConfiguration configuration)
		{
			this.NetworkHandler = networkHandler;
			this.Configuration = configuration;
			ExternalSettingsPersisted = new Dictionary<string, string>();
		}

		protected NetworkHandler NetworkHandler;
		protected ExternalSettingsConfiguration Configuration;
		protected Dictionary<string, string> ExternalSettingsPersisted;
		protected bool IsQuerying;
		protected DateTime LastQueryTime = new DateTime(0, DateTimeKind.Utc);

		/// <summary>
		/// Gets a string value for the provided key. If no value can be found using the provided key, the default value defined in the configuration will be returned. If the configuration does not contain an entry for the key, an empty string will be returned.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		public string GetString(string key)
		{
			string configDefaultValue;
			// Falls back to the configuration default, then to an empty string.
			if (! Configuration.DefaultSettings.TryGetValue(key, out configDefaultValue))
			{
				configDefaultValue = string.Empty;
			}
			return GetString(key, configDefaultValue);
		}

		/// <summary>
		/// Gets the value from the external configuration. Returns the default value if the key is not present.
		/// </summary>
		/// <returns>The value corresponding to the key from the configuraiton, or default if the key is not present.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		/// <param name="defaultVal">Identifier for the setting to load.</param>
		protected string GetString(string key, string defaultVal)
		{
			QueryServerIfRequired();
			string result;
			if (ExternalSettingsPersisted.TryGetValue(key, out result))
			{
				return result;
			}
			else
			{
				return defaultVal;
			}
		}

		/// <summary>
		/// Gets a int value for the provided key. If the value cannot be parsed, 0 will be returned.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		public int GetInt(string key)
		{
			string configDefaultValue;
			// Unlike GetString, the default here is taken from the persisted values, not the
			// configuration defaults.
			if (! ExternalSettingsPersisted.TryGetValue(key, out configDefaultValue))
			{
				configDefaultValue = "0";
			}
			return GetInt(key, configDefaultValue);
		}

		/// <summary>
		/// Gets the int from the configurations for the key. If no value is present, defaults to the provided value.
		/// </summary>
		/// <returns>The int corresponding to the key from the configuraiton, or default if the key is not present.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		/// <param name="defaultVal">Identifier for the setting to load.</param>
		protected int GetInt(string key, string defaultVal)
		{
			QueryServerIfRequired();
			// GetString already applies the configuration default, so defaultVal is used only when
			// that value is empty too.
			string value = GetString(key);
			if (string.IsNullOrEmpty(value))
			{
				value = defaultVal;
			}
			int result;
			if (int.TryParse(value, out result))
			{
				return result;
			}
			else
			{
				// An unparsable value gives 0 rather than defaultVal.
				return 0;
			}
		}

		/// <summary>
		/// Gets a double value for the provided key. If the value cannot be parsed, 0.0 will be returned.
		/// </summary>
		/// <returns>The double.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		public double GetDouble(string key)
		{
			string configDefaultValue;
			if (! ExternalSettingsPersisted.TryGetValue(key, out configDefaultValue))
			{
				configDefaultValue = "0";
			}
			return GetDouble(key, configDefaultValue);
		}

		/// <summary>
		/// Gets the double from the configurations for the key. If no value is present, defaults to the provided value.
		/// </summary>
		/// <returns>The double corresponding to the key from the configuraiton, or default if the key is not present.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		/// <param name="defaultVal">Identifier for the setting to load.</param>
		protected double GetDouble(string key, string defaultVal)
		{
			QueryServerIfRequired();
			string value = GetString(key);
			if (string.IsNullOrEmpty(value))
			{
				value = defaultVal;
			}
			double result;
			// Parsing uses the invariant culture, so "1.5" parses the same whatever the device's
			// decimal separator.
			if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			else
			{
				return 0.0D;
			}
		}

		/// <summary>
		/// Gets a boolean value for the provided key. If the value cannot be interpreted, false will be returned.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		public bool GetBool(string key)
		{
			string configDefaultValue;
			if (! ExternalSettingsPersisted.TryGetValue(key, out configDefaultValue))
			{
				configDefaultValue = Boolean.FalseString;
			}
			return GetBool(key, configDefaultValue);
		}

		/// <summary>
		/// Gets the boolean from the configurations for the key. If no value is present, defaults to the provided value.
		/// </summary>
		/// <returns>The boolean corresponding to the key from the configuraiton, or default if the key is not present.</returns>
		/// <param name="key">Identifier for the setting to load.</param>
		/// <param name="defaultVal">Identifier for the setting to load.</param>
		protected bool GetBool(string key, string defaultVal)
		{
			QueryServerIfRequired();
			string value = GetString(key);
			if (string.IsNullOrEmpty(value))
			{
				value = defaultVal;
			}
			bool result;
			// bool.TryParse already accepts "true"/"false" in any case; the extra branches add "1"
			// and "0".
			if (bool.TryParse(value, out result))
			{
				return result;
			}
			else if ("1".Equals(value) || "true".ToLower().Equals(value.ToLower()))
			{
				return true;
			}
			else if ("0".Equals(value) || "false".ToLower().Equals(value.ToLower()))
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Querys the server if there have been no requests for time defined in configuration. Otherwise uses persisted values.
		/// </summary>
		private void QueryServerIfRequired()
		{
			// Only one request is in flight at a time; a failed response clears the flag without
			// updating LastQueryTime, so the next read retries.
			if (IsQuerying)
			{
				return;
			}

			// Update only if the requery interval from the Configuration has passed.
			if (LastQueryTime.Ticks == 0 || DateTime.UtcNow.Subtract(LastQueryTime).TotalSeconds >= Configuration.RequeryIntervalInSeconds)
			{
				IsQuerying = true;
				NetworkHandler.ExecuteExternalSettingsRequest(
					response => {
						if (! response.HasError())
						{
							foreach (ExternalSettingsRequest.Response.Setting setting in response.Settings)
							{
								// Server values are merged into the existing ones; keys that are
								// missing from the response keep their old values.
								ExternalSettingsPersisted[setting.setting] = setting.value;
							}
							LastQueryTime = DateTime.UtcNow;
							SavePersistentState();
						}
						IsQuerying = false;
					},
					Configuration.Settings.ToArray()
				);
			}
		}

		/// <summary>
		/// Takes input to be able to not attempt querying after quitting the app, or to retrigger query after patch.
		/// </summary>
		/// <param name="state">a triplet containing a list of strings (keys), a list of strings (values) and the last query time in ticks</param>
		public void InjectPersistentState(List<List<string>> state)
		{
			ExternalSettingsPersisted.Clear();
			// Missing or null lists count as empty, and keys and values are paired only up to the
			// shorter list.
			List<string> keys = state == null || state.Count <= 0 ? new List<string>(0) : state[0];
			List<string> values = state == null || state.Count <= 1 ? new List<string>(0) : state[1];
			List<string> lastQueryInTicks = state == null || state.Count <= 2 ? new List<string>(0) : state[2];
			for (int i = 0; i < keys.Count && i < values.Count; i += 1)
			{
				// Add throws on a duplicate key in persisted state.
				ExternalSettingsPersisted.Add(keys[i], values[i]);
			}
			long lastQuery = 0;
			if (lastQueryInTicks.Count > 0 && ! long.TryParse(lastQueryInTicks[0], out lastQuery))
			{
				// An unparsable timestamp resets to zero, which forces a query right away.
				lastQuery = 0;
			}
			LastQueryTime = new DateTime(lastQuery, DateTimeKind.Utc);
			QueryServerIfRequired();
		}

		/// <summary>
		/// Converts the data to be savable.
		/// </summary>
		protected void SavePersistentState()
		{
			List<List<string>> state = new List<List<string>>(3);
			List<string> keys = new List<string>();
			List<string> values = new List<string>();
			List<string> lastQuery = new List<string>();
			foreach (string key in ExternalSettingsPersisted.Keys)
			{
				string value = ExternalSettingsPersisted[key];
				keys.Add(key);
				values.Add(value);
			}
			// Stored as UTC ticks so that InjectPersistentState can rebuild it exactly.
			lastQuery.Add(LastQueryTime.ToUniversalTime().Ticks.ToString());
			state.Add(keys);
			state.Add(values);
			state.Add(lastQuery);
			// Order must match InjectPersistentState: keys, values, then last query ticks.
			Configuration.InvokePersistRequested(state);
		}
	}
}
