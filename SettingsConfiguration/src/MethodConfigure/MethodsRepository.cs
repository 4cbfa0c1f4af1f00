using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.Properties;
using System.Collections.ObjectModel;

namespace SettingsConfiguration.MethodConfigure
{
    /// <summary>
    /// Inserts and deletes are held in two lists until CommitChanges. The lookups merge those lists
    /// with the database rows, so callers see pending changes before they are saved.
    /// </summary>
    public class MethodsRepository : IDisposable
    {
        #region fields
        private readonly string conn;
        private SettingsDB _dataContext;
        private List<Methods> _newMethods = new List<Methods>();
        private List<Methods> _deletedMethods = new List<Methods>();
        #endregion

        #region constructors
        public MethodsRepository()
        {
            conn = StringsStorage.SettingsDBConnectionString;
            GetNewDataContext();
        }

        public MethodsRepository(string connectionString)
        {
            conn = connectionString;
            GetNewDataContext();
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            
            Dispose(true);
        }

        #endregion

        #region public members
        #region manage dataabase and methods creation/deletion/adaption
        /// <summary>
        /// Tworzy n owy obiekt konteksu bazy danych
        /// </summary>
        private void GetNewDataContext()
        {
            // The old context is disposed before it is replaced, so its connection is not left
            // open.
            if (_dataContext != null) _dataContext.Dispose();
            _dataContext = new SettingsDB(conn);
        }
        /// <summary>
        /// Tworzy nową metodę wymazywania dysku. 
        /// </summary>
        /// <param name="name">nazwa metody</param>
        /// <returns>nowa metoda wymazywania</returns>
        public Methods CreateNewCustomMethod(string name)
        {
            Methods method = new DataModel.Methods();
            // A custom method starts with an empty description and is not stored until
            // CommitChanges.
            method.IsCustom = true;
            method.Name = name;
            method.Desciption = "";
            _newMethods.Add(method);
            return method;
        }

        /// <summary>
        /// Resetuje bazę danych i zmiany i w przypadku powrotu do ekranu wymazywania
        /// resetuje zmiany w poszczególnych kontrolkach
        /// </summary>
        public void RollbackChanges()
        {
            // A fresh context reloads everything from the database, so edits to loaded methods are
            // discarded along with the pending lists. Methods returned earlier are not tracked by
            // the new context.
            _newMethods.Clear();
            _deletedMethods.Clear();
            _dataContext.Connection.Close();
            _dataContext.Dispose();
            GetNewDataContext();
        }

        /// <summary>
        /// Zatwierdza zmiany dokonane za pomocą funkcji MethodsRepository.
        /// </summary>
        public void CommitChanges()
        {
            // The passes of deleted methods go first. The next submit stores inserts and deletions,
            // so the loop below reads the table with the new methods already in it.
            foreach (var method in _deletedMethods)
                AssignWipeStepsToCustomMethod(method, new ObservableCollection<WipeStep>());
            _dataContext.Methods.InsertAllOnSubmit(_newMethods);
            _dataContext.Methods.DeleteAllOnSubmit(_deletedMethods);
            _dataContext.SubmitChanges();
            foreach (var method in _dataContext.Methods)
            {
                // Only methods flagged as changed get their wipe steps rewritten. Those writes go
                // out in the second submit.
                if (method.HaveChanges)
                    AssignWipeStepsToCustomMethod(method, method.WipeSteps);
            }
            _dataContext.SubmitChanges();
            // The pending lists are cleared only after both submits return. If SubmitChanges
            // throws, they are kept and can be committed again.
            _newMethods.Clear();
            _deletedMethods.Clear();
        }
        /// <summary>
        /// Tworzy nową metodę nie customową
        /// </summary>
        /// <param name="name">Nazwa metody</param>
        /// <param name="description">Opis metody</param>
        /// <returns></returns>
        public Methods CreateNewNonCustomMethod(string name, string description)
        {
            Methods method = new DataModel.Methods();
            method.Name = name;
            method.IsCustom = false;
            method.Desciption = description;
            _newMethods.Add(method);
            return method;
        }

        /// <summary>
        /// Zmienia nazwe metody customowej
        /// </summary>
        /// <param name="method">Metoda do zmiany</param>
        /// <param name="name">nowa nazwa</param>
        public void RenameCustomMethod(Methods method, string name)
        {
            // A null method is ignored.
            if (method != null)
                method.Name = name;
        }
        /// <summary>
        /// Tworzy nowy obiekt w bazie danych określający sekwencje wymazywania danej customowej metody.
        /// </summary>
        /// <param name="method">Metoda customowa</param>
        /// <param name="wipeSteps">Obiekt sekwencji wymazywania danyc h do zapisu w bazie</param>
        public void AssignWipeStepsToCustomMethod(Methods method, ObservableCollection<WipeStep> wipeSteps)
        {
            if (method != null)
                method.AssignWipeStep(wipeSteps, _dataContext);
        }

        /// <summary>
        /// Pobiera metode wymazywania dysku z bazy o wskazanym ID
        /// </summary>
        /// <param name="id">ID metody</param>
        /// <returns>Metoda z bazy danych. Jeśli nie znaleziono zwraca null</returns>
        public Methods GetMethodByID(int id)
        {
            // Pending new methods are searched along with the database rows, and methods queued
            // for deletion are left out.
            return GetAllMethods().FirstOrDefault(u => u.ID == id);
        }

        public Methods GetMethodByName(string name)
        {
            return GetAllMethods().FirstOrDefault(u => u.Name.ToLower() == name.ToLower());
        }
        /// <summary>
        /// Pobiera wszystkie metody wymazywania dysku z bazy danych
        /// </summary>
        /// <returns>IEnumerable z metodami</returns>
        public IEnumerable<Methods> GetAllMethods()
        {
            // AsEnumerable loads every stored method, then merges pending inserts and removes
            // pending deletions in memory.
            return _dataContext.Methods.AsEnumerable<Methods>().Union(_newMethods).Except(_deletedMethods);
        }

        /// <summary>
        /// Usuwa wskazaną metode wymazywania z bazy danych
        /// </summary>
        /// <param name="method"></param>
        public void DeleteCustomMethod(Methods method)
        {
            // A method that was never committed is just dropped from the pending inserts.
            // Otherwise it is queued for deletion on the next commit.
            if (_newMethods.Contains(method))
                _newMethods.Remove(method);
            else
                _deletedMethods.Add(method);
        }
        #endregion
        #endregion
        #region destructors
        ~MethodsRepository()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both paths dispose the context. Only the finalizer path checks it for null first.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dataContext.Dispose();
            }
            else
            {
                if (_dataContext != null)
                    _dataContext.Dispose();
            }
            // Stops the finalizer from running after Dispose has already released the context.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
