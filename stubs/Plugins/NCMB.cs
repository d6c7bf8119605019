// Stand-in for the NCMB (nifcloud mobile backend) Unity SDK: the cloud backend is a server that
// can't be had here, so SaveAsync keeps what was saved in memory, one list a class name.
using System.Collections.Generic;

namespace NCMB {
	public class NCMBObject {
		// 保存された内容（クラス名ごと）
		public static Dictionary<string, List<Dictionary<string, object>>> saved = new Dictionary<string, List<Dictionary<string, object>>>();

		string className;
		Dictionary<string, object> fields = new Dictionary<string, object>();

		public NCMBObject(string className) {
			this.className = className;
		}

		public object this[string key] {
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		public void SaveAsync() {
			if(!saved.ContainsKey(className)) saved[className] = new List<Dictionary<string, object>>();
			// Synchronous here; the SDK's SaveAsync returns before the server has the object.
			saved[className].Add(new Dictionary<string, object>(fields));
		}
	}
}
