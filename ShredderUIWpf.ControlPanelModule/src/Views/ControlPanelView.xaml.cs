/*
 * Code-behind for the control panel. The injected ControlPanelViewModel becomes the DataContext.
 * Opening and closing the methods combo box's drop-down run the view model's selection start and
 * end commands. The chapter toggle buttons act as a group, so checking one unchecks the others.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using ShredderUIWpf.ControlPanelModule.ViewModels;

namespace ShredderUIWpf.ControlPanelModule.Views
{
	public partial class ControlPanelView : UserControl
	{
		public ControlPanelView(ControlPanelViewModel controlPanelViewModel)
		{
			InitializeComponent();
			DataContext = controlPanelViewModel;
		}

		private void ComboBox_DropDownOpened(object sender, EventArgs e)
		{
			(DataContext as ControlPanelViewModel).MethodsSelectionStartCommand.Execute(true);
		}

		private void ComboBox_DropDownClosed(object sender, EventArgs e)
		{
			(DataContext as ControlPanelViewModel).MethodsSelectionEndCommand.Execute(true);
		}

		private void chapterToggleButtonChecked(object sender, System.Windows.RoutedEventArgs e)
		{
			foreach (var toggle in chapterToggleButtonsGroup.Children.OfType<System.Windows.Controls.Primitives.ToggleButton>())
				if (toggle != sender)
					toggle.IsChecked = false;
		}
	}
}
