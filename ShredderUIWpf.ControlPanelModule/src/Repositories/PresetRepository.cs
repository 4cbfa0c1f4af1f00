/*
 * Exposes the preset rows of the SettingsDB handed to the constructor as a sequence; the database
 * reference is the repository's only state.
 */
using System.Collections.Generic;
using System.Linq;
using SettingsConfiguration.DataModel;

namespace ShredderUIWpf.ControlPanelModule.Repositories
{
    public class PresetRepository:IPresetRepository
    {
        #region fields
        private SettingsDB _settingsDB;
        #endregion fields
        #region constructor
        public PresetRepository(SettingsDB settingsDB)
        {
            _settingsDB = settingsDB;
        }

        #endregion constructor
        #region private methods

        #endregion private methods
        public IEnumerable<Presets> GetPresets()
        {
            // AsEnumerable only changes the static type, so LINQ operators a caller chains
            // afterwards run as in-memory Enumerable operators.
            return _settingsDB.Presets.AsEnumerable();
        }
    }
}
