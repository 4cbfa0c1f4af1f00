using System.Collections.Generic;
using System.Collections.ObjectModel;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;

namespace ShredderUIWpf.ControlPanelModule.Services
{
    /// <summary>
    /// Custom wipe methods with pending edits: created, deleted and changed methods stay pending
    /// until SubmitChanges, and RollbackChanges drops them.
    /// </summary>
    public interface ICustomMethodsService
    {
        IEnumerable<Methods> GetAllMethods();
        void DeleteMethod(Methods method);
        Methods CreateNewMethod(string name);
        void SubmitChanges();
        void RollbackChanges();
        void AssignWipeStep(Methods method, ObservableCollection<WipeStep> wipeSteps);
    }
}
