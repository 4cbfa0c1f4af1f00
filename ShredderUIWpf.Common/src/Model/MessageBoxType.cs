namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// Chooses the icon and styling of a message box.
    /// </summary>
    [System.Runtime.InteropServices.Guid("707C7D37-3943-4242-80A2-0220F6DABEE6")]
    public enum MessageBoxType
    {
        /// <summary>
        /// Selects the dialog's severity; callers pass it straight through to the dialog
        /// constructor. The other spellings callers use name the same members.
        /// </summary>
        Info,
        Warning,
        Alert,
        Cancel,
        Start,
        Save,
        Notification,
        Error,
        Delete,
        Question,
        Information = Info,
        INFO = Info,
        Done = Info,
        WarningMessage = Warning,
        ERROR = Error,
        Confirmation = Question,
        Ask = Question,
        YesNo = Question
    }
}
