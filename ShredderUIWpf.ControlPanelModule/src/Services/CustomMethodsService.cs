/*
 * Gives the view model a narrower interface over MethodsRepository. Reads are limited to custom
 * methods, while create, delete, step assignment, commit and rollback are forwarded unchanged.
 * Each instance creates its own repository in the constructor, and SubmitChanges and
 * RollbackChanges act on that repository. Pending edits and their commit or rollback therefore all
 * go through the same repository object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using System.Transactions;

namespace ShredderUIWpf.ControlPanelModule.Services
{
    public class CustomMethodsService : ICustomMethodsService
    {
        #region fields
        private MethodsRepository _methodsRepository;
        private TransactionScope _transaction;
        #endregion
        #region constructor
        public CustomMethodsService()
        {
            _methodsRepository = new MethodsRepository();
        }
        #endregion

        #region properties

        #endregion
        /// <summary>
        /// Only the custom methods: the editor and the method list must not offer stored
        /// non-custom rows as editable custom methods.
        /// </summary>
        public IEnumerable<Methods> GetAllMethods()
        {
            return _methodsRepository.GetAllMethods().Where(u => u.IsCustom);
        }
        public void DeleteMethod(Methods method)
        {
            _methodsRepository.DeleteCustomMethod(method);
        }

        public Methods CreateNewMethod(string name)
        {
            return _methodsRepository.CreateNewCustomMethod(name);
        }

        public void SubmitChanges()
        {
            _methodsRepository.CommitChanges();
        }

        public void RollbackChanges()
        {
            _methodsRepository.RollbackChanges();
        }

        /// <summary>
        /// The step collection itself is handed on to the repository, not a copy of it.
        /// </summary>
        public void AssignWipeStep(Methods method, ObservableCollection<WipeStep> wipeSteps)
        {
             _methodsRepository.AssignWipeStepsToCustomMethod(method, wipeSteps);
        }
    }
}
