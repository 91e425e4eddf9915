/*
 * Keeps view models in a name-keyed registry: Register adds or replaces an entry and initializes
 * it when it implements IControlCommand, and both Resolve overloads return null for unknown names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalbeBex.Content.DockWindows.Interface;

namespace DalbeBex.Collections
{
	public class StoreViewModels
	{
		Dictionary<string, object> modelviews = new Dictionary<string, object>();

		public ReadOnlyDictionary<string, object> ModelViews => new ReadOnlyDictionary<string, object>(modelviews);

		public void Register(string name, object vm)
		{
			if (modelviews.ContainsKey(name)) { modelviews[name] = vm; }
			else modelviews.Add(name, vm);

			if (vm is IControlCommand icmd) { icmd.Initialize(); }
		}

		public void Unregister(string name)
		{
			if (modelviews.ContainsKey(name)) { modelviews.Remove(name); }
		}

		public T Resolve<T>(string name) where T : class
		{
			// The direct cast throws InvalidCastException when the stored object is not a T.
			if (modelviews.ContainsKey(name)) { return (T)modelviews[name]; }
			return null;
		}

		public object Resolve(string name)
		{
			if (modelviews.ContainsKey(name)) { return modelviews[name]; }
			return null;
		}
	}
}
