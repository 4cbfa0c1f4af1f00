/*
 * Exposes typed wipe and general options backed by SettingsCore.SettingsManager, all stored in the
 * General group. Getters read the stored string by name and convert it, falling back to a default;
 * setters store value.ToString(). SubmitChanges and RollbackChanges call the manager's commit or
 * rollback and then raise the matching event.
 */
using System;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
	public class SettingsService : ISettingsService
	{
		#region Members
	    SettingsCore.SettingsManager _settingsManager;

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check even when
        /// nothing is subscribed.
        /// </summary>
        public event EventHandler SubmitChangesEvent = delegate { };
        public event EventHandler RollbackChangesEvent = delegate { };

        #endregion

	    public SettingsService()
	    {
            _settingsManager = new SettingsCore.SettingsManager();
	    }

        public bool FormatDiskAfterFullWipe
        {
            // Every boolean option defaults to true when it is missing or cannot be parsed. The
            // stored text is what bool.ToString writes, True or False, which Convert.ChangeType
            // reads back.
            get { return GetSettingOrDefault(SettingsStringsStorage.FormatDiskAfterFullWipeSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.FormatDiskAfterFullWipeSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public void SubmitChanges()
        {
            _settingsManager.CommitChanges();
            // The event fires only after CommitChanges returns.
            SubmitChangesEvent(this, EventArgs.Empty);
        }
        public void RollbackChanges()
        {
            _settingsManager.RollbackChanges();
            RollbackChangesEvent(this, EventArgs.Empty);
        }

        public bool UnlockFiles
        {
            get { return GetSettingOrDefault(SettingsStringsStorage.UnlockFilesSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.UnlockFilesSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public bool WipeNames
        {
            get { return GetSettingOrDefault(SettingsStringsStorage.WipeNamesSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.WipeNamesSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public bool DeleteAfterWipe
        {
            get { return GetSettingOrDefault(SettingsStringsStorage.DeleteAfterWipeSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.DeleteAfterWipeSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public bool WipeFolders
        {
            get { return GetSettingOrDefault(SettingsStringsStorage.WipeFoldersSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.WipeFoldersSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public bool ZeroAfterWipe
        {
            get { return GetSettingOrDefault(SettingsStringsStorage.ZeroAfterWipeSetting, SettingsStringsStorage.GeneralGroup, true); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.ZeroAfterWipeSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        public int RepeatCount
        {
            // Defaults to 1 when the value is missing or cannot be parsed.
            get { return GetSettingOrDefault(SettingsStringsStorage.RepeatCountSetting, SettingsStringsStorage.GeneralGroup, 1); }
            set { _settingsManager.SetValueByName(SettingsStringsStorage.RepeatCountSetting, SettingsStringsStorage.GeneralGroup, value.ToString()); }
        }

        /// <summary>
        /// Converts the stored string with Convert.ChangeType, so "False" becomes false for a bool
        /// and "3" becomes 3 for an int. A missing setting, or text that fails to convert such as
        /// "abc" for an int, returns defVal, and no exception reaches the caller.
        /// </summary>
        private T GetSettingOrDefault<T>(string settingName, string groupName, T defVal)
        {
            string strVal;
            if (_settingsManager.TryGetValueByName(settingName, groupName, out strVal))
            {
                try
                {
                    return (T)Convert.ChangeType(strVal, typeof(T));
                }
                catch
                {
                    return defVal;
                }
            }
            return defVal;
        }
	}
}
