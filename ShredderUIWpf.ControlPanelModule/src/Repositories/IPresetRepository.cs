using System.Collections.Generic;
using SettingsConfiguration.DataModel;

namespace ShredderUIWpf.ControlPanelModule.Repositories
{
    /// <summary>
    /// Read-only access to the stored presets.
    /// </summary>
    public interface IPresetRepository
    {
        IEnumerable<Presets> GetPresets();
    }
}
