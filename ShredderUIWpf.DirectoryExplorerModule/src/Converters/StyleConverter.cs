/*
 * Chooses a style for the explorer view from its view model's dynamic column width: the view's
 * "hiddenStyle" resource when the width is zero or less, otherwise "visibleStyle".
 */
using System;
using System.Windows;
using System.Windows.Data;
using ShredderUIWpf.DirectoryExplorerModule.Views;

namespace ShredderUIWpf.DirectoryExplorerModule.Converters
{
    public class StyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var view = value as DirectoryExplorerView;
            var vm = view.DataContext as ViewModels.DirectoryExplorerViewModel;
            // TryFindResource returns null rather than throwing when neither key is found.
            return view.TryFindResource(vm.WidthOfDynamicColumn <= 0 ? "hiddenStyle" : "visibleStyle");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
