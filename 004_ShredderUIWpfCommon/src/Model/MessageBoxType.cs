namespace ShredderUIWpf.Common.Model
{
    [System.Runtime.InteropServices.Guid("707C7D37-3943-4242-80A2-0220F6DABEE6")]
    public enum MessageBoxType
    {
        /// <summary>
        /// Selects the dialog's severity; callers pass it straight through to the dialog
        /// constructor.
        /// </summary>
        Info,
        Warning,
        Alert
    }
}
