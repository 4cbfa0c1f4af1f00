// Stands in for the ViewModelLocator that the program's XAML names under the region XML namespace
// (not part of Prism 4): AutoWireViewModel gives a view its view model, built by the container,
// unless the view's constructor has set DataContext already.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/practices/2009/xaml/region", "Microsoft.Practices.Prism.Regions")]

namespace Microsoft.Practices.Prism.Regions
{
	public static class ViewModelLocator
	{
		public static readonly DependencyProperty AutoWireViewModelProperty =
			DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
				new PropertyMetadata(false, OnAutoWireViewModelChanged));

		/// <summary>Builds a view model of the given type; the bootstrapper sets it to its container.</summary>
		internal static Func<Type, object> CreateViewModel;

		public static bool GetAutoWireViewModel(DependencyObject view)
		{
			return (bool)view.GetValue(AutoWireViewModelProperty);
		}

		public static void SetAutoWireViewModel(DependencyObject view, bool value)
		{
			view.SetValue(AutoWireViewModelProperty, value);
		}

		/// <summary>
		/// The attribute is set inside InitializeComponent, before the rest of the view's
		/// constructor, so the view is looked at only once it is built. Views.XView gets the
		/// ViewModels.XViewModel of its assembly, if there is one.
		/// </summary>
		static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement view = d as FrameworkElement;
			if (view == null || !(bool)e.NewValue)
			{
				return;
			}
			view.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
			{
				if (view.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue)
				{
					return;
				}
				Type viewType = view.GetType();
				Type viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");
				if (viewModelType != null)
				{
					view.DataContext = CreateViewModel(viewModelType);
				}
			}));
		}
	}
}
