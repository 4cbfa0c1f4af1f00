namespace ShredderUIWpf.SettingsModule.Model
{
	/// <summary>
	/// The page the settings dialog opens on.
	/// </summary>
	public enum SettingsViews { General }
}
