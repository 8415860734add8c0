/*
 * Keeps persisted data in memory through a PersistenceHelperByteArray so it can be taken out or
 * put back as one byte array. The helper made in the constructor is the same one the base class
 * gets through PersistenceHelper, so saves and byte transfers share its data. Starting a save
 * clears that data. ExtractBytes and InjectBytes report failure by returning null or false rather
 * than throwing.
 */
using CalbeVio.Logging;
using CalbeVio.Persistence.Helper;

namespace CalbeVio.Persistence
{
	// This Singleton can be called directly, but note that most operations will require you to set the
	// anonymous parameter first otherwise your operation will never be processed
	public class PersistenceHandlerByteArray : PersistenceHandlerBase<PersistenceHandlerByteArray>
	{

		#region Fields

		protected PersistenceHelperByteArray Helper;

		#endregion

		public PersistenceHandlerByteArray()
		{
			Helper = new PersistenceHelperByteArray();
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
		}

		protected override bool StartSaveInternal()
		{
			// Clears earlier data so each save starts empty, matching the StartSaveClearsData
			// flag.
			return DeleteAll();
		}

		protected override bool DeleteAllInternal()
		{
			Helper.DeleteAllInternal();
			return true;
		}

		public override PersistenceFeatures Features
		{
			get
			{
				return PersistenceFeatures.DeleteAllSupported |
				       PersistenceFeatures.StartSaveClearsData |
				       PersistenceFeatures.EndSaveRequiresAdditionalPostAction |
				       PersistenceFeatures.StartLoadRequiresAdditionalPreAction |
				       PersistenceFeatures.DeleteSupportedWhileSaving |
				       PersistenceFeatures.DeleteSupportedWhileLoading |
				       PersistenceFeatures.ExistsSupportedWhileSaving |
				       PersistenceFeatures.ExistsSupportedWhileLoading;
			}
		}


		public byte[] ExtractBytes()
		{
			try
			{
				return Helper.ExtractBytesInternal();
			}
			catch (System.Exception e)
			{
				PersistenceHelper.LogError("Error extracting bytes", e);

				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "Error extracting bytes / " + e.Message);
				}

				// Any exception turns into null, so callers must check the result before using it.
				return null;
			}
		}


		public bool InjectBytes(byte[] bytes)
		{
			try
			{
				Helper.InjectBytesInternal(bytes);
				return true;
			}
			catch (System.Exception e)
			{
				// Builds the log text without touching a null array: a null array logs "null", and
				// an empty array logs "0".
				var lengthString = bytes != null ? bytes.Length.ToString() : "null";
				PersistenceHelper.LogError("Error injecting bytes with length " + lengthString, e);

				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "Error injecting bytes with length " + lengthString + "/" + e.Message);
				}

				return false;
			}
		}
	}
}
