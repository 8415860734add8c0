/*
 * Key-value persistence backend. Each value is addressed by a fileId plus a tagId, and scalars,
 * lists, nested string lists and OwnTypeData subclasses each get Save and Load methods that return
 * a PersistenceResult. The batch calls move several PersistentItem objects under one fileId.
 * StartSave, EndSave and StartLoad bracket a session, and Features tells the caller which of those
 * calls a backend needs.
 */
using System.Collections.Generic;

namespace CalbeVio.Persistence
{
	public interface IPersistenceHandler
	{
		PersistenceResult SaveInt(string fileId, string tagId, int value);
		PersistenceResult SaveFloat(string fileId, string tagId, float value);
		PersistenceResult SaveString(string fileId, string tagId, string value);
		PersistenceResult SaveBool(string fileId, string tagId, bool value);
		PersistenceResult SaveOwnType<T>(string fileId, string tagId, T value) where T : OwnType.OwnTypeData, new();

		PersistenceResult SaveStrings(string fileId, string tagId, List<string> values);
		PersistenceResult SaveStringsList(string fileId, string tagId, List<List<string>> values);
		PersistenceResult SaveInts(string fileId, string tagId, List<int> values);
		PersistenceResult SaveFloats(string fileId, string tagId, List<float> values);
		PersistenceResult SaveBools(string fileId, string tagId, List<bool> values);
		PersistenceResult SaveOwnTypes<T>(string fileId, string tagId, List<T> value) where T : OwnType.OwnTypeData, new();

		/// <summary>
		/// Loads return the value through an out parameter, and each scalar load has a defaultValue
		/// with a compile-time default, so callers may omit it.
		/// </summary>
		PersistenceResult LoadInt(string fileId, string tagId, out int result, int defaultValue = 0);
		PersistenceResult LoadBool(string fileId, string tagId, out bool result, bool defaultValue = false);
		PersistenceResult LoadFloat(string fileId, string tagId, out float result, float defaultValue = 0);
		PersistenceResult LoadString(string fileId, string tagId, out string result, string defaultValue = "");
		/// <summary>
		/// The null default compiles only because the OwnTypeData constraint makes T a reference
		/// type; new() lets an implementation construct T.
		/// </summary>
		PersistenceResult LoadOwnType<T>(string fileId, string tagId, out T result, T defaultValue = null) where T : OwnType.OwnTypeData, new();

		PersistenceResult LoadOwnTypes<T>(string fileId, string tagId, out List<T> result, List<T> defaultValue = null) where T: OwnType.OwnTypeData, new();
		/// <summary>
		/// Each list type has two overloads, and a call with no default argument resolves to the
		/// shorter one.
		/// </summary>
		PersistenceResult LoadStrings(string fileId, string tagId, out List<string> result);
		PersistenceResult LoadStrings(string fileId, string tagId, out List<string> result, List<string> defaultValue);
		PersistenceResult LoadStringsList(string fileId, string tagId, out List<List<string>> result);
		PersistenceResult LoadStringsList(string fileId, string tagId, out List<List<string>> result, List<List<string>> defaultValue);
		PersistenceResult LoadInts(string fileId, string tagId, out List<int> result);
		PersistenceResult LoadInts(string fileId, string tagId, out List<int> result, List<int> defaultValue);
		PersistenceResult LoadFloats(string fileId, string tagId, out List<float> result);
		PersistenceResult LoadFloats(string fileId, string tagId, out List<float> result, List<float> defaultValue);
		PersistenceResult LoadBools(string fileId, string tagId, out List<bool> result);
		PersistenceResult LoadBools(string fileId, string tagId, out List<bool> result, List<bool> defaultValue);

		/// <summary>
		/// tagId is optional and is null when omitted; check the Exists and Delete flags in
		/// Features before calling these during a save or load session.
		/// </summary>
		bool Exists(string fileId, string tagId = null);
		void Delete(string fileId, string tagId = null);

		PersistenceResult SaveBatch(string fileId, List<PersistentItem> items);
		PersistenceResult LoadBatch(string fileId, List<PersistentItem> items);

		/// <summary>
		/// Whether these session calls are required, and whether EndSave writes, is given by the
		/// StartSaveRequired, EndSaveRequired, StartLoadRequired and EndSavePerformsWrite flags.
		/// </summary>
		bool StartSave();
		bool EndSave();
		bool StartLoad();

		bool DeleteAll();

		PersistenceFeatures Features { get;	}
	}
}
