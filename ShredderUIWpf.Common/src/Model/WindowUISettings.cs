using System.Globalization;
using System.Windows;

namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// The main window's layout. What the user changes (the view, the explorer mode, the panel's
    /// side and the widths of the two main panes) is saved in the settings database at once, so it
    /// is there on the next run; the other sizes are fixed.
    /// </summary>
    public class WindowUISettings : IWindowUISettings
    {
        private const string WindowGroup = "Window";
        private static readonly GridLengthConverter GridLengthConverter = new GridLengthConverter();
        private readonly SettingsCore.SettingsManager _settingsManager = new SettingsCore.SettingsManager();

        public MainWindowViews SelectedView
        {
            get { return (MainWindowViews)ReadInt("SelectedView", 0); }
            set { Save("SelectedView", ((int)value).ToString(CultureInfo.InvariantCulture)); }
        }

        public GridExplorerVisibilityMode ExplorerMode
        {
            get { return (GridExplorerVisibilityMode)ReadInt("ExplorerMode", 0); }
            set { Save("ExplorerMode", ((int)value).ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// 0 puts the navigation panel on the right, 1 on the left.
        /// </summary>
        public int NavigationPanelPosition
        {
            get { return ReadInt("NavigationPanelPosition", 0); }
            set { Save("NavigationPanelPosition", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public GridLength ExplorerColumnDefinitionWidth
        {
            get { return ReadGridLength("ExplorerColumnDefinitionWidth"); }
            set { Save("ExplorerColumnDefinitionWidth", GridLengthConverter.ConvertToInvariantString(value)); }
        }

        public GridLength FilesShreddingColumnDefinitionWidth
        {
            get { return ReadGridLength("FilesShreddingColumnDefinitionWidth"); }
            set { Save("FilesShreddingColumnDefinitionWidth", GridLengthConverter.ConvertToInvariantString(value)); }
        }

        public GridLength NavigationColumnDefinitionWidth
        {
            get { return new GridLength(150); }
        }

        public double NavigationColumnDefinitionMinWidth
        {
            get { return 150; }
        }

        public GridLength ToolbarRowDefinitionHeight
        {
            get { return GridLength.Auto; }
        }

        public GridLength ExplorerColumnDefinitionMaxWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        public double ExplorerColumnDefinitionMinWidth
        {
            get { return 200; }
        }

        public GridLength FilesShreddingColumnDefinitionMaxWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        public double FilesShreddingColumnDefinitionMinWidth
        {
            get { return 200; }
        }

        private int ReadInt(string name, int defaultValue)
        {
            string value;
            int result;
            return _settingsManager.TryGetValueByName(name, WindowGroup, out value)
                && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        /// <summary>
        /// A pane's width defaults to one star, an equal share.
        /// </summary>
        private GridLength ReadGridLength(string name)
        {
            string value;
            return _settingsManager.TryGetValueByName(name, WindowGroup, out value)
                ? (GridLength)GridLengthConverter.ConvertFromInvariantString(value)
                : new GridLength(1, GridUnitType.Star);
        }

        private void Save(string name, string value)
        {
            _settingsManager.SetValueByName(name, WindowGroup, value);
            _settingsManager.CommitChanges();
        }
    }
}
