// Stands in for Prism 4's ModuleCatalog (Microsoft.Practices.Prism.Modularity): the module types
// in the order they were added, which is the order they are initialised in.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
	public class ModuleCatalog : IModuleCatalog
	{
		internal readonly List<Type> ModuleTypes = new List<Type>();

		public void AddModule(Type moduleType)
		{
			ModuleTypes.Add(moduleType);
		}
	}
}
