using System;
using System.Text;
using CalbeVio.Logging;
using CalbeVio.Persistence.Helper;
using UnityEngine;

namespace CalbeVio.Persistence
{
	// This Singleton can be called directly, but note that most operations will require you to set the
	// anonymous parameter first otherwise your operation will never be processed
	public class PersistenceHandlerPlayerPrefs : PersistenceHandlerBase<PersistenceHandlerPlayerPrefs>
	{

		#region Fields

		protected PersistenceHelperByteArray HelperByteArray;
		/// <summary>
		/// The whole store lives under this single key as one Base64 string.
		/// </summary>
		private const string PREF_NAME = "data";

		#endregion

		public PersistenceHandlerPlayerPrefs()
		{
			HelperByteArray = new PersistenceHelperByteArray();
		}


		protected override PersistenceHelperBase PersistenceHelper
		{
			get { return HelperByteArray; }
		}

		/// <summary>
		/// XORs each byte in place with the repeating UTF-8 password bytes, so running it twice
		/// restores the input and one method both encrypts and decrypts. With a 3-byte key, the
		/// byte at index 4 uses key byte 4 % 3 = 1. keyLength cannot be zero inside the branch,
		/// because the flag needs a non-empty password.
		/// </summary>
		protected void EncryptDecryptInline(byte[] data)
		{
			if (Settings.UseEncryptionPlayerPrefs)
			{
				var utfE = new UTF8Encoding();
				var keyData = utfE.GetBytes(Settings.PasswordPlayerPrefs);
				var keyLength = keyData.Length;
				for (var i = 0; i < data.Length; i++)
				{
					data[i] = (byte) (data[i] ^ keyData[i % keyLength]);
				}
			}
		}

		protected override void	InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		/// <summary>
		/// A missing or empty pref clears the store and still counts as a successful load. Decode
		/// or inject errors are logged and return false.
		/// </summary>
		protected override bool StartLoadInternal()
		{
			try
			{
				// GetString returns an empty string when the key is missing, so a first run takes
				// the else branch.
				var stringData = PlayerPrefs.GetString(PREF_NAME);
				if (!string.IsNullOrEmpty(stringData))
				{
					var data = Convert.FromBase64String(stringData);
					// Decrypting must follow Base64 decoding, which is the reverse of the order
					// used in EndSaveInternal.
					EncryptDecryptInline(data);
					HelperByteArray.InjectBytesInternal(data);
				}
				else
				{
					HelperByteArray.DeleteAllInternal();
				}

				return true;
			}
			catch (Exception e)
			{
				PersistenceHelper.LogError("Error when starting load from playerprefs", e);

				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "Error loading from playerprefs / " + e.Message);
				}

				return false;
			}
		}

		protected override bool StartSaveInternal()
		{
			return DeleteAll();
		}

		protected override bool DeleteAllInternal()
		{
			// We don't want to modify the existing data yet, as someone might call save, then clear, then cancel. This should
			// just revert to the existing save, not to delete everything.
			// This is a difference to other persistence handlers, as those will delete everything on the fly. As we 
			// can't look into existing file systems or stuff, but still have to initially repopulate all, this checking
			// here is a little different.
			HelperByteArray.DeleteAllInternal();
			return true;
		}

		/// <summary>
		/// This is the only step that writes to PlayerPrefs. When extraction yields null, the
		/// stored pref stays unchanged and true is still returned.
		/// </summary>
		protected override bool EndSaveInternal()
		{
			try
			{
				var data = HelperByteArray.ExtractBytesInternal();
				if (data != null)
				{
					// The data is encrypted before encoding, because XOR output can be any byte
					// value and PlayerPrefs only stores strings.
					EncryptDecryptInline(data);
					var stringData = Convert.ToBase64String(data);
		
					if (Logging.Logging.IsDebugging)
					{
						Logging.Logging.Log(this, "EndSaveInternal. data length: " + stringData.Length);
					}
					PlayerPrefs.SetString(PREF_NAME, stringData);
				}
				else
				{
					PersistenceHelper.LogError("ending save led to null bytes", null);
					if (Logging.Logging.IsDebugging)
					{
						Logging.Logging.Log(this, "ending save led to null bytes");
					}
				}

				return true;
			}
			catch (Exception e)
			{
				PersistenceHelper.LogError("Error when ending save to playerprefs", e);

				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "Error when ending save to playerprefs / " + e.Message);
				}

				return false;
			}
		}

		public override PersistenceFeatures Features
		{
			get
			{
				return PersistenceFeatures.DeleteAllSupported |
				       PersistenceFeatures.StartLoadRequired |
				       PersistenceFeatures.StartSaveRequired |
				       PersistenceFeatures.EndSaveRequired |
				       PersistenceFeatures.StartSaveClearsData |
				       PersistenceFeatures.EndSavePerformsWrite |
				       PersistenceFeatures.DeleteSupportedWhileSaving |
				       PersistenceFeatures.DeleteSupportedWhileLoading |
				       PersistenceFeatures.ExistsSupportedWhileSaving |
				       PersistenceFeatures.ExistsSupportedWhileLoading;
			}
		}
	}
}
