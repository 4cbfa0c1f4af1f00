/*
 * Names for settings values and for the groups that hold them. Callers read these instead of
 * repeating the literals. The fields are not readonly, so any assignment changes the name every
 * later reader uses.
 */
namespace ShredderUIWpf.Common.Model
{
    public static class SettingsStringsStorage
    {
        /// <summary>
        /// Keys for individual settings values.
        /// </summary>
        public static string UnlockFilesSetting = "UnlockFiles";
        public static string WipeNamesSetting = "WipeNames";
        public static string DeleteAfterWipeSetting = "DeleteAfterWipe";
        public static string WipeFoldersSetting = "WipeFolders";
        public static string ZeroAfterWipeSetting = "ZeroAfterWipe";
        public static string RepeatCountSetting = "RepeatCount";
        public static string FormatDiskAfterFullWipeSetting = "FormatDiskAfterFullWipe";

        /// <summary>
        /// Names of setting groups; some contain spaces, such as "Automatic Shredding".
        /// </summary>
        public static string GeneralGroup = "General";
        public static string TipsGroup = "Tips";
        public static string AutomaticShreddingGroup = "Automatic Shredding";
        public static string NotificationsGroup = "Notifications";
        public static string SoundsGroup = "Sounds";
        public static string PrivacyGroup = "Privacy";
    }
}
