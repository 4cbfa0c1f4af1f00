// Stand-in for System.Data.SqlServerCe.SqlCeTransaction (SQL Server Compact 3.5): a SQLite
// transaction that names the SqlCeConnection it belongs to.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeTransaction : DbTransaction
	{
		private readonly SqlCeConnection _connection;

		internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
		{
			_connection = connection;
			Inner = inner;
		}

		internal SqliteTransaction Inner { get; private set; }

		protected override DbConnection DbConnection
		{
			get { return _connection; }
		}

		public override IsolationLevel IsolationLevel
		{
			get { return Inner.IsolationLevel; }
		}

		/// <summary>
		/// This stub has only the plain Commit: SQL Server Compact's Commit(CommitMode) overload is
		/// not offered.
		/// </summary>
		public override void Commit()
		{
			Inner.Commit();
		}

		public override void Rollback()
		{
			Inner.Rollback();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
