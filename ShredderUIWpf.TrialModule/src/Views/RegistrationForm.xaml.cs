using System.Windows;
using log4net;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.TrialModule.ProtectedObects;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.TrialModule.Views
{
	/// <summary>
	/// The gate before a wipe in the trial version: Cancel aborts the wipe, Shred Now runs it as a
	/// trial run (the engine counts it and stops it past the allowance), and Activate asks for a
	/// key, which the engine checks; the wipe then runs only if the key was accepted.
	/// </summary>
	public partial class RegistrationForm : Window
	{
		private readonly ILog _log = LogManager.GetLogger(typeof(RegistrationForm));

		public RegistrationForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Before shredding files or wiping free space; false aborts the wipe.
		/// </summary>
		public bool InitRegDialog()
		{
			return Ask("This is the trial version. The number of wipes it can run is limited.");
		}

		/// <summary>
		/// Before wiping whole disks; false aborts the wipe.
		/// </summary>
		public bool InitRegEntireDialog()
		{
			return Ask("This is the trial version. The number of disk wipes it can run is limited.");
		}

		private bool Ask(string message)
		{
			var answer = MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.CancelActivateShredNow, "Trial version", message);
			_log.InfoFormat("Trial gate answered: {0}", answer);
			// The dialog's buttons: Activate gives Yes, Shred Now gives No, Cancel gives Cancel.
			if (answer == MessageBoxResult.No)
				return true;
			if (answer != MessageBoxResult.Yes)
				return false;
			return ShowDialog() == true;
		}

		private void Activate_Click(object sender, RoutedEventArgs e)
		{
			if (LicenseActivation.Activate(KeyTextBox.Text))
			{
				DialogResult = true;
				return;
			}
			_log.Info("Activation refused");
			MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.Ok, "Activation", "The licence key was not accepted.");
			KeyTextBox.Focus();
		}
	}
}
