/*
 * Reads Behavior rows through one data context, built from the given connection string or the
 * stored default, and releases it in Dispose or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SettingsConfiguration.DataModel;

namespace SettingsConfiguration.FileSystemConfigure
{
	internal class BehaviorRepository : IDisposable
	{
		private readonly SettingsDB _dataContext;

		public BehaviorRepository()
		{
			_dataContext = new SettingsDB(StringsStorage.SettingsDBConnectionString);
		}
		public BehaviorRepository(string connectionString)
		{
			_dataContext = new SettingsDB(connectionString);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#region methods

		public Behavior GetBehaviorByID(int? behaviorID)
		{
			return
				_dataContext.Behavior.FirstOrDefault(u => u.ID == behaviorID);
		}

		/// <summary>
		/// Materializes the rows with ToList, unlike GetAllFileAttributes, which returns the set
		/// itself.
		/// </summary>
		public IEnumerable<Behavior> GetAllBehaviors()
		{
			return _dataContext.Behavior.ToList();
		}

		/// <summary>
		/// Loads every Behavior row and filters in memory, returning the first whose Behaviors
		/// equals action, or null when none does.
		/// </summary>
		public Behavior GetBehaviorByAction(Behaviors action)
		{
			return _dataContext.Behavior.AsEnumerable().FirstOrDefault(u => u.Behaviors == action);
		}

		#endregion

		#region IDisposable

		~BehaviorRepository()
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
