/*
 * Reads, creates, edits and deletes preset rows through one data context that the manager opens
 * when constructed and owns until disposal. Add, edit and delete each submit to the database at
 * once. Edits and deletes act on entities, so they should come from this same manager's lookups. A
 * method passed in is swapped for this context's own copy before it is assigned. Names match
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SettingsConfiguration.DataModel;
namespace SettingsConfiguration.PresetsConfigure
{
    public class PresetsManager : IDisposable
    {
        private readonly SettingsDB _dataContext;

        public PresetsManager()
        {
            _dataContext = new SettingsDB(StringsStorage.SettingsDBConnectionString);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public Presets GetPresetByName(string name)
        {
            // Both sides are lowered, so "Daily" and "DAILY" match; the first match is returned,
            // or null when none exists.
            return _dataContext.Presets.FirstOrDefault(u => u.Name.ToLower() == name.ToLower());
        }

        public Presets GetPresetByID(int id)
        {
            return _dataContext.Presets.FirstOrDefault(u => u.ID == id);
        }

        public Presets AddNewPreset(string name, string folders, Methods method)
        {
            var p = new Presets();
            p.Name = name;
            p.Methods = OwnMethod(method);
            p.Folders = folders;
            // The new preset is submitted straight away rather than batched with other changes.
            _dataContext.Presets.InsertOnSubmit(p);
            _dataContext.SubmitChanges();
            return p;
        }


        /// <summary>
        /// The preset should come from this manager, since SubmitChanges writes only entities that
        /// its own context tracks.
        /// </summary>
        public void EditPreset(Presets preset, string name, string folders, Methods method)
        {
            preset.Name = name;
            preset.Methods = OwnMethod(method);
            preset.Folders = folders;
            _dataContext.SubmitChanges();
        }

        /// <summary>
        /// The method as this manager's context holds it; one from another context would be
        /// inserted again.
        /// </summary>
        private Methods OwnMethod(Methods method)
        {
            return method == null ? null : _dataContext.Methods.Single(u => u.ID == method.ID);
        }

        public IEnumerable<Presets> GetAllPresets()
        {
            // ToList materialises the rows, so enumerating the result later does not run a fresh
            // query.
            return _dataContext.Presets.ToList();
        }

        public void DeletePreset(Presets preset)
        {
            // A null preset is ignored and nothing is submitted.
            if (preset != null)
            {
                _dataContext.Presets.DeleteOnSubmit(preset);
                _dataContext.SubmitChanges();
            }
        }

        #region IDisposable

        ~PresetsManager()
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
    }
}
