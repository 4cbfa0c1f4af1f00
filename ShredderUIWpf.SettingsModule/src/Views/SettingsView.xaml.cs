using System.Windows;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.SettingsModule.Model;

namespace ShredderUIWpf.SettingsModule.Views
{
	/// <summary>
	/// Edits the general options in ISettingsService: OK submits them, any other close rolls them
	/// back.
	/// </summary>
	public partial class SettingsView
	{
		private readonly ISettingsService _settingsService;

		public SettingsView(ISettingsService settingsService)
		{
			InitializeComponent();
			_settingsService = settingsService;
			DataContext = settingsService;
		}

		/// <summary>
		/// Modal: returns when the dialog closes. General is the only page.
		/// </summary>
		public void InitDialog(SettingsViews page)
		{
			if (ShowDialog() == true)
				_settingsService.SubmitChanges();
			else
				_settingsService.RollbackChanges();
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
