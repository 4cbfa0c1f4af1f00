/*
 * Builds the settings database location each time it is read, by joining the application data
 * folder with the database file name.
 */
using System;
using System.IO;
namespace SettingsConfiguration
{
    public class StringsStorage
    {
        public static string SettingsDBConnectionString
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                _settingsDBfile);
            }
        }
        private static string _settingsDBfile = "SettingsDB.sdf";
    }
}
