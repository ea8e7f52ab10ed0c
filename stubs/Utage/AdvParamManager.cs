// Stands in for Utage's AdvParamManager as a plain name -> value table.
using System.Collections.Generic;

namespace Utage
{
	public class AdvParamManager
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public object GetParameter(string name)
		{
			object value;
			if (name != null && values.TryGetValue(name, out value)) return value;
			return null;
		}

		public bool TrySetParameter(string name, object value)
		{
			if (name == null) return false;
			values[name] = value;
			return true;
		}
	}
}
