// Stands in for Prism 4's IRegion (Microsoft.Practices.Prism.Regions).
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
	public interface IRegion
	{
		void Add(object view);

		/// <summary>Adds a view that GetView finds by the name; a name may be given once.</summary>
		void Add(object view, string viewName);

		IEnumerable<object> Views { get; }

		void Activate(object view);

		void Deactivate(object view);

		/// <summary>The view added under the name, or null.</summary>
		object GetView(string viewName);
	}
}
