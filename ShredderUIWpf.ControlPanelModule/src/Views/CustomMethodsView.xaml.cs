/*
 * Code-behind for the custom methods dialog, which passes user gestures to CustomMethodsViewModel
 * commands. The constructor gives the view model a reference back to this window. InitDialog runs
 * the activation command and then opens the window modally, and closing it runs the deactivation
 * command. Each row's icons pass the WipeStep bound to that row. While a name is being edited,
 * clicks elsewhere are allowed through only if the name is valid.
 */
using System.Windows;
using System.Windows.Controls;
using SettingsConfiguration;
using ShredderUIWpf.ControlPanelModule.ViewModels;
using Image = System.Windows.Controls.Image;
using MethodConfigure = SettingsConfiguration.MethodConfigure;
using CustomMethodConfigure = SettingsConfiguration.CustomMethodConfigure;

namespace ShredderUIWpf.ControlPanelModule.Views
{
	public partial class CustomMethodsView
	{
		public CustomMethodsView(CustomMethodsViewModel customMethodsViewModel)
		{
			InitializeComponent();
			DataContext = customMethodsViewModel;
			customMethodsViewModel.View = this;
			Closed += CustomMethodsView_Closed;
		}

		private void CustomMethodsView_Closed(object sender, System.EventArgs e)
		{
			(DataContext as CustomMethodsViewModel).DeactivatedWindowCommand.Execute(this);
		}

		private void Cross_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			(DataContext as CustomMethodsViewModel).WipeStepCloseCommand.Execute((sender as Image).DataContext as MethodConfigure.WipeStep);
		}

		private void Up_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			(DataContext as CustomMethodsViewModel).WipeStepUpCommand.Execute((sender as Image).DataContext as MethodConfigure.WipeStep);
		}

		private void Down_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			(DataContext as CustomMethodsViewModel).WipeStepDownCommand.Execute((sender as Image).DataContext as MethodConfigure.WipeStep);
		}

		private void Grid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The preview event fires before the list changes its selection, so a first click on a
			// row only selects it. A click on the row that is already selected flips that bit.
			if ((sender as FrameworkElement).DataContext == PatternCollectionView.SelectedItem)
				(DataContext as CustomMethodsViewModel).PatternBitChangedCommand.Execute((sender as FrameworkElement).DataContext as CustomMethodConfigure.SmartBool);
		}

		internal void InitDialog()
		{
			(DataContext as CustomMethodsViewModel).ActivatedWindowCommand.Execute(this);

			// ShowDialog blocks until the window closes, so activation has to run before it.
			ShowDialog();
		}

		private void RenameButton_Click(object sender, RoutedEventArgs e)
		{
			// SetCurrentValue keeps the box's binding to IsRenaming, so it hides again after the rename.
			NameTextEdit.SetCurrentValue(VisibilityProperty, Visibility.Visible);
			NameTextEdit.Focus();
		}

		private void Window_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The last else belongs to the outer if, so when no rename is in progress, clicks pass
			// through untouched.
			if ((DataContext as CustomMethodsViewModel).IsRenaming)
				if (CancelButton.IsMouseOver)
				{
					// A click on Cancel goes through so the button still receives it, even when
					// the name is invalid.
					e.Handled = false;
				}
				else if (NameTextEdit.IsMouseOver)
					NameTextEdit.Focus();
				else if ((DataContext as CustomMethodsViewModel).ValidateCurrentMethodName())
					(DataContext as CustomMethodsViewModel).DisableRenameMethodCommand.Execute(this);
				else
				{
					NameTextEdit.Focus();
					// Marking the preview event handled keeps the click from reaching any other
					// control until the name validates.
					e.Handled = true;
				}
			else
				e.Handled = false;
		}

		private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// DragMove throws unless the left button is down, hence the check.
			if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
				DragMove();
		}
	}
}
