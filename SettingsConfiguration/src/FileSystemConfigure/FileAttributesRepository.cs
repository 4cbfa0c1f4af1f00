/*
 * Stores attribute-flag rules and their links to behaviors through one data context, and each
 * write submits at once. Rules are found here by exact flag equality, whereas ActionsManager
 * matches them by any shared bit. A rule links to behaviors through FileAttributeBehavior rows,
 * and only the first link is read or updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using SettingsConfiguration.DataModel;

namespace SettingsConfiguration.FileSystemConfigure
{
	internal class FileAttributesRepository : IDisposable
	{
		private readonly SettingsDB _dataContext;

		public FileAttributesRepository()
		{
			_dataContext = new SettingsDB(StringsStorage.SettingsDBConnectionString);
		}
		public FileAttributesRepository(string connectionString)
		{
			_dataContext = new SettingsDB(connectionString);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#region methods

		/// <summary>
		/// Stores the flags as their int value and submits before returning the inserted entity.
		/// </summary>
		public FileAttribute AddNewFileAttribute(FileAttributes fileAttributes, string description)
		{
			FileAttribute newFileAttribute = new FileAttribute();
			newFileAttribute.Value = (int)fileAttributes;
			newFileAttribute.Description = description;

			_dataContext.FileAttribute.InsertOnSubmit(newFileAttribute);

			_dataContext.SubmitChanges();

			return newFileAttribute;
		}

		public IEnumerable<FileAttribute> GetAllFileAttributes()
		{
			// Returns the data context's FileAttribute set directly rather than a ToList result.
			return _dataContext.FileAttribute;
		}

		/// <summary>
		/// Repoints the first existing link to behaviorID, or inserts a new link when the attribute
		/// has none; in the update case an unknown behaviorID makes Single throw.
		/// </summary>
		public void SetBehaviorByFileAttribute(FileAttribute fileAttribute, int behaviorID)
		{
			var curBeh = fileAttribute.FileAttributeBehavior.FirstOrDefault();

			if (curBeh != null)
			{
				// Its Behavior is set, as its loaded reference locks BehaviorID.
				curBeh.Behavior = _dataContext.Behavior.Single(u => u.ID == behaviorID);
			}
			else
			{
				curBeh = new FileAttributeBehavior();

				curBeh.BehaviorID = behaviorID;
				curBeh.FileAttribute = fileAttribute;

				_dataContext.FileAttributeBehavior.InsertOnSubmit(curBeh);
			}

			_dataContext.SubmitChanges();
		}

		/// <summary>
		/// Throws when no row has exactly these flags; it never creates one.
		/// </summary>
		public void SetBehaviorByFileAttribute(FileAttributes fileAttributes, int behaviorID)
		{
			FileAttribute currentFileAttribute = GetFileAttributeByAttribute(fileAttributes);
			if (currentFileAttribute == null)
			{
				throw new Exception("Entity with FileAttributes is " + fileAttributes + " is not Exist");
			}

			SetBehaviorByFileAttribute(currentFileAttribute, behaviorID);
		}

		public FileAttribute GetFileAttributeByAttribute(FileAttributes fileAttributes)
		{
			// Compares in memory by equality, so a row for ReadOnly|Hidden does not answer a query
			// for ReadOnly.
			return
				_dataContext.FileAttribute.AsEnumerable().FirstOrDefault(u => u.Attribute == fileAttributes);
		}

		/// <summary>
		/// Returns the first link's behavior ID, or null when the attribute has no link.
		/// </summary>
		public int? GetBehaviorIDByFileAttribute(FileAttribute fileAttribute)
		{
			if (fileAttribute.FileAttributeBehavior.FirstOrDefault() != null)
			{
				return fileAttribute.FileAttributeBehavior.FirstOrDefault().Behavior.ID;
			}
			else
				return null;
		}
		public void DeleteFileAttribute(FileAttribute fileAttribute)
		{
			_dataContext.FileAttribute.DeleteOnSubmit(fileAttribute);
			_dataContext.SubmitChanges();
		}

		public int? GetBehaviorIDByFileAttribute(FileAttributes fileAttributes)
		{
			FileAttribute currentFileAttribute = GetFileAttributeByAttribute(fileAttributes);
			if (currentFileAttribute == null)
			{
				return null;
			}

			return GetBehaviorIDByFileAttribute(currentFileAttribute);
		}

		/// <summary>
		/// Deletes every link whose FileAttributeID matches and leaves the attribute row itself in
		/// place.
		/// </summary>
		public void RemoveFileAttributeBehavior(FileAttribute fileAttribute)
		{
			var fileAttributeBehaviors = _dataContext.FileAttributeBehavior.Where(u => u.FileAttributeID == fileAttribute.ID);
			_dataContext.FileAttributeBehavior.DeleteAllOnSubmit(fileAttributeBehaviors);

			_dataContext.SubmitChanges();
		}
		#endregion

		#region IDisposable

		~FileAttributesRepository()
		{
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dataContext.Dispose();
			}
			else if (_dataContext != null)
			{
				_dataContext.Dispose();
			}


			GC.SuppressFinalize(this);
		}

		#endregion

	}
}
