namespace ShredderUIWpf.Common.Model
{
	/// <summary>
	/// Names each allowed set of buttons in a message box.
	/// </summary>
	public enum MessageButtons { YesNo, YesNoCancel, OkCancel, Ok, CancelActivateShredNow, CancelShredNow, CancelRegister, CancelActivate }
}
