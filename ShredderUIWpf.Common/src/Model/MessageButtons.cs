namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// Names each allowed set of buttons in a message box.
    /// </summary>
    public enum MessageButtons
    {
        /// <summary>
        /// Button layouts the dialog can show; the result values come from MessageBoxResult. Each
        /// other spelling callers use has the value of the panel it shows, so the dialog's
        /// triggers and keys find it.
        /// </summary>
        YesNo,
        YesNoCancel,
        OkCancel,
        Ok,
        CancelActivateShredNow,
        CancelShredNow,
        CancelRegister,
        CancelActivate,
        OK = Ok,
        OkOnly = Ok,
        Cancel = Ok,
        OKCancel = OkCancel,
        Yes = YesNo
    }
}
