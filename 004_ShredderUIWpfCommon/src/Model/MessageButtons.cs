namespace ShredderUIWpf.Common.Model
{
    public enum MessageButtons
    {
        /// <summary>
        /// Button layouts the dialog can show; the result values come from MessageBoxResult.
        /// </summary>
        OkOnly,
        YesNo,
        Ok_IgnoreFilesCancel
    }
}
