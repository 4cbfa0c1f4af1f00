/*
 * Reads and writes named string settings grouped under group names, matching names ignoring case.
 * New settings and groups wait in two pending lists, while changed values on existing rows wait as
 * tracked changes in the data context. CommitChanges writes both in one submit, and
 * RollbackChanges drops both by replacing the context. Lookups check the pending list before the
 * database, so uncommitted values are visible to this instance.
 */
using System;
using System.Linq;
using SettingsConfiguration.DataModel;
using SettingsConfiguration;
using System.Collections.Generic;

namespace SettingsCore
{
    public class SettingsManager : IDisposable
    {
        /// <summary>
        /// Kept so RollbackChanges can open a fresh context on the same database.
        /// </summary>
        private readonly string conn;
        private SettingsDB _dataContext;
        private List<NameValuePairs> _newSettings = new List<NameValuePairs>();
        private List<SettingsGroups> _newSettingsGroups = new List<SettingsGroups>();

        public SettingsManager()
        {
            conn = StringsStorage.SettingsDBConnectionString;
            GetNewDataContext();
        }

        public SettingsManager(string connectionString)
        {
            conn = connectionString;
            GetNewDataContext();
        }

        /// <summary>
        /// Returns false with a null result when neither the pending list nor the database holds
        /// the pair.
        /// </summary>
        public bool TryGetValueByName(string name, string groupName, out string result)
        {
            result = null;
            var obj = _newSettings.Find(u => u.Name.ToLower() == name.ToLower()
                && u.SettingsGroups.Name.ToLower() == groupName.ToLower());
            if (obj == null)
            {
                obj = _dataContext.NameValuePairs
                    .FirstOrDefault(u => u.Name.ToLower() == name.ToLower()
                        && u.SettingsGroups.Name.ToLower() == groupName.ToLower());
            }
            if (obj != null)
            {
                result = obj.Value;
            }
            return obj != null;
        }

        public void SetValueByName(string name, string groupName, string value)
        {

            var obj = _newSettings.Find(u => u.Name.ToLower() == name.ToLower()
             && u.SettingsGroups.Name.ToLower() == groupName.ToLower());
            if (obj == null)
            {
                obj = _dataContext.NameValuePairs
                 .FirstOrDefault(u => u.Name.ToLower() == name.ToLower()
                     && u.SettingsGroups.Name.ToLower() == groupName.ToLower());
            }
            if (obj == null)
            {
                // A missing pair is created under an existing or new group and kept pending until
                // CommitChanges.
                var group = GetGroupByNameOrCreate(groupName);

                obj = new NameValuePairs();
                obj.SettingsGroupID = group.ID;
                obj.Name = name;
                obj.Value = value;
                group.NameValuePairs.Add(obj);

                _newSettings.Add(obj);
            }
            else
            {
                // An existing pair is changed in place; the next CommitChanges writes the change,
                // and RollbackChanges loses it.
                obj.Value = value;
            }
        }

        private SettingsGroups GetGroupByNameOrCreate(string groupName)
        {
            // Pending groups and database groups both match ignoring case.
            var group = _newSettingsGroups.Find(g => g.Name.ToLower() == groupName.ToLower());
            if (group == null)
            {
                group = _dataContext.SettingsGroups
                    .FirstOrDefault(u => u.Name.ToLower() == groupName.ToLower());
            }
            if (group == null)
            {
                group = new SettingsGroups
                {
                    Name = groupName
                };
                // Two settings placed in a new group before committing share this one pending
                // group, instead of creating two.
                _newSettingsGroups.Add(group);
            }
            return group;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        ~SettingsManager()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dataContext.Dispose();
            }
            else
            {
                if (_dataContext != null)
                {
                    _dataContext.Dispose();
                }
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        private void GetNewDataContext()
        {
            _dataContext = new SettingsDB(conn);
        }

        public void RollbackChanges()
        {
            // Closing and disposing the old context drops its tracked changes; the new context
            // reads fresh from the database.
            _dataContext.Connection.Close();
            _dataContext.Dispose();
            _newSettings.Clear();
            _newSettingsGroups.Clear();
            GetNewDataContext();
        }

        public void CommitChanges()
        {
            // Groups are queued before pairs, and all go in one SubmitChanges; if that throws, the
            // clears below are skipped and the pending lists are kept.
            _dataContext.SettingsGroups.InsertAllOnSubmit(_newSettingsGroups);
            _dataContext.NameValuePairs.InsertAllOnSubmit(_newSettings);

            _dataContext.SubmitChanges();

            _newSettings.Clear();
            _newSettingsGroups.Clear();
        }
    }
}
