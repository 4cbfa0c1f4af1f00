namespace ShredderUIWpf.Common.Model
{
	/// <summary>
	/// Chooses the icon and styling of a message box.
	/// </summary>
	public enum MessageBoxType { Cancel, Start, Save, Warning, Notification, Error, Delete }
}
