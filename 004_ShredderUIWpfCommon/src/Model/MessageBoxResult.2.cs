namespace ShredderUIWpf.Common.Model
{
	/// <summary>
	/// Defined here and not taken from WPF, so callers must not mix it with the WPF type of the
	/// same name.
	/// </summary>
	public enum MessageBoxResult { Yes, No, Ok, Cancel }
}
