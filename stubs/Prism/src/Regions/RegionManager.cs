// Stands in for Prism 4's RegionManager (Microsoft.Practices.Prism.Regions): the attached
// RegionName makes a region of a ContentControl or an ItemsControl of the shell.
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
	public class RegionManager : IRegionManager
	{
		public static readonly DependencyProperty RegionNameProperty =
			DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager));

		readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

		public static string GetRegionName(DependencyObject element)
		{
			return (string)element.GetValue(RegionNameProperty);
		}

		public static void SetRegionName(DependencyObject element, string value)
		{
			element.SetValue(RegionNameProperty, value);
		}

		public IDictionary<string, IRegion> Regions
		{
			get { return regions; }
		}

		/// <summary>
		/// Makes a region of the element and of each element below it in the logical tree that has
		/// a RegionName. A name given twice throws.
		/// </summary>
		internal void AddRegions(DependencyObject element)
		{
			string name = GetRegionName(element);
			if (name != null)
			{
				regions.Add(name, new Region(name, element));
			}
			foreach (object child in LogicalTreeHelper.GetChildren(element))
			{
				DependencyObject childElement = child as DependencyObject;
				if (childElement != null)
				{
					AddRegions(childElement);
				}
			}
		}
	}
}
