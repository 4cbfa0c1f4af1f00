using System;
using System.Collections.Generic;
using System.Linq;
using SettingsConfiguration.DataModel;

namespace SettingsConfiguration.FileSystemConfigure
{
    class FileTypesRepository : IDisposable
    {
        /// <summary>
        /// Every method reads and writes through this one context, so entities passed in should
        /// come from this repository, and changes are saved by its SubmitChanges calls.
        /// </summary>
        private readonly SettingsDB _dataContext;
        public FileTypesRepository()
        {
            _dataContext = new SettingsDB(StringsStorage.SettingsDBConnectionString);
        }

        public FileTypesRepository(string connectionString)
        {
            _dataContext = new SettingsDB(connectionString);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns the Behavior ID of the type's first link row, or null when the type has no link
        /// row.
        /// </summary>
        public int? GetBehaviorIDByFileType(FileType fileType)
        {
            if (fileType.FileTypesBehavior.FirstOrDefault() != null)
                return fileType.FileTypesBehavior.FirstOrDefault().Behavior.ID;
            return null;
        }

        public int? GetBehaviorIDByFileType(string fileType)
        {
            // An unknown type name gives null here rather than an exception.
            FileType fileTypeEntity = FindFileType(fileType);
            if (fileTypeEntity == null)
                return null;
            return GetBehaviorIDByFileType(fileTypeEntity);
        }

        public FileType FindFileType(string fileType)
        {
            // AsEnumerable loads every FileType row and compares in memory after ToLower on both
            // sides, so "PDF" finds "pdf"; the first match in load order wins.
            return _dataContext.FileType.AsEnumerable().FirstOrDefault(u => u.Type.ToLower() == fileType.ToLower());
        }

        public void SetBehaviorByFileType(FileType fileType, int behaviorID)
        {
            // An existing link is updated in place, so a type keeps at most the one row this
            // method reads back. Its Behavior is set, as its loaded reference locks BehaviorID.
            FileTypesBehavior fileTypesBehaviorEntity = fileType.FileTypesBehavior.FirstOrDefault();
            if (fileTypesBehaviorEntity != null)
                fileTypesBehaviorEntity.Behavior = _dataContext.Behavior.Single(u => u.ID == behaviorID);
            else
            {
                fileTypesBehaviorEntity = new FileTypesBehavior();
                // A new row has no loaded Behavior reference, so setting the foreign key directly
                // is enough.
                fileTypesBehaviorEntity.BehaviorID = behaviorID;
                fileTypesBehaviorEntity.FileType = fileType;
                _dataContext.FileTypesBehavior.InsertOnSubmit(fileTypesBehaviorEntity);
            }
            _dataContext.SubmitChanges();
        }

        public void SetBehaviorByFileType(string fileType, int behaviorID)
        {
            FileType fileTypeEntity = FindFileType(fileType);
            if (fileTypeEntity == null)
                throw new Exception("Entity with FileType is " + fileType + " is not Exist");
            SetBehaviorByFileType(fileTypeEntity, behaviorID);
        }

        public void RemoveFileTypeBehavior(FileType fileType)
        {
            // Every link row of the type is deleted, not just the first one read by the methods
            // above.
            var entryBehaviors = _dataContext.FileTypesBehavior.Where(u => u.FileTypeID == fileType.ID);
            _dataContext.FileTypesBehavior.DeleteAllOnSubmit(entryBehaviors);
            _dataContext.SubmitChanges();
        }

        public IEnumerable<FileType> GetAllFileTypes()
        {
            // Returns the table itself, so each enumeration queries the database and needs the
            // context still undisposed.
            return _dataContext.FileType;
        }

        public FileType AddNewFileType(string type)
        {
            FileType fileTypeEntity = new FileType();
            fileTypeEntity.Type = type;
            _dataContext.FileType.InsertOnSubmit(fileTypeEntity);
            _dataContext.SubmitChanges();
            return fileTypeEntity;
        }

        public void DeleteFileType(FileType fileType)
        {
            // The row is deleted when SubmitChanges runs on the next line.
            _dataContext.FileType.DeleteOnSubmit(fileType);
            _dataContext.SubmitChanges();
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~FileTypesRepository()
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
                // The null check covers a context that was never assigned because a constructor
                // threw.
                if (_dataContext != null)
                    _dataContext.Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
