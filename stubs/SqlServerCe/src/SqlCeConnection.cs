// Stand-in for System.Data.SqlServerCe.SqlCeConnection (SQL Server Compact 3.5): a connection to a
// SQLite file. As with SQL Server Compact, opening a file that does not exist fails.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		private readonly SqliteConnection _inner = new SqliteConnection();
		private string _connectionString;
		private string _path;

		public SqlCeConnection()
		{
		}

		public SqlCeConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		internal SqliteConnection Inner
		{
			get { return _inner; }
		}

		public override string ConnectionString
		{
			get { return _connectionString; }
			set
			{
				_connectionString = value;
				var builder = new DbConnectionStringBuilder { ConnectionString = value };
				// Only Data Source is read: other keywords that SQL Server Compact applies, such
				// as Password, are dropped in this stub.
				_path = (string)builder["Data Source"];
				var sqlite = new SqliteConnectionStringBuilder { DataSource = _path, FailIfMissing = true };
				_inner.ConnectionString = sqlite.ConnectionString;
			}
		}

		/// <summary>
		/// The database file's path, as SQL Server Compact gives it.
		/// </summary>
		public override string Database
		{
			get { return _path; }
		}

		public override string DataSource
		{
			get { return _path; }
		}

		public override string ServerVersion
		{
			get { return _inner.ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return _inner.State; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		public override void Open()
		{
			_inner.Open();
		}

		public override void Close()
		{
			_inner.Close();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SqlCeTransaction(this, _inner.BeginTransaction(isolationLevel));
		}

		protected override DbCommand CreateDbCommand()
		{
			return new SqlCeCommand { Connection = this };
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
