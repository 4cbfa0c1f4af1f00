// Stands in for Prism 4's regions with their adapters (Microsoft.Practices.Prism.Regions): a
// ContentControl shows its one active view (the first one added until another is activated); an
// ItemsControl shows all its views, so activating or deactivating changes nothing there.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
	internal class Region : IRegion
	{
		readonly string name;
		readonly ContentControl single;
		readonly ItemsControl all;
		readonly List<object> views = new List<object>();
		readonly Dictionary<string, object> namedViews = new Dictionary<string, object>();

		public Region(string name, DependencyObject host)
		{
			this.name = name;
			single = host as ContentControl;
			all = host as ItemsControl;
			if (single == null && all == null)
			{
				throw new InvalidOperationException("Region " + name + " must be a ContentControl or an ItemsControl.");
			}
		}

		public void Add(object view)
		{
			Add(view, null);
		}

		public void Add(object view, string viewName)
		{
			if (viewName != null)
			{
				namedViews.Add(viewName, view);
			}
			views.Add(view);
			if (all != null)
			{
				all.Items.Add(view);
			}
			else if (single.Content == null)
			{
				single.Content = view;
			}
		}

		public IEnumerable<object> Views
		{
			get { return views; }
		}

		public void Activate(object view)
		{
			if (!views.Contains(view))
			{
				throw new ArgumentException("The view is not in region " + name + ".");
			}
			if (single != null)
			{
				single.Content = view;
			}
		}

		public void Deactivate(object view)
		{
			if (single != null && single.Content == view)
			{
				single.Content = null;
			}
		}

		public object GetView(string viewName)
		{
			object view;
			namedViews.TryGetValue(viewName, out view);
			return view;
		}
	}
}
