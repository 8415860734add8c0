/*
 * One saveable unit, identified by TagId, that writes and loads itself through a string-keyed
 * dictionary or through ES2Writer and ES2Reader.
 */
using System.Collections.Generic;

namespace CalbeVio.Persistence
{
	public interface PersistentItem
	{
		string TagId { get; }
		void Write(Dictionary<string, object> dictionary);
		void Load(Dictionary<string,object> dictionary);
		void Write(ES2Writer writer);
		void Load(ES2Reader reader);
	}
}
