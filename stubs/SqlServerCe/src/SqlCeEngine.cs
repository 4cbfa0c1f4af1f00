// Stand-in for System.Data.SqlServerCe.SqlCeEngine (SQL Server Compact 3.5): CreateDatabase makes
// the empty database file that DataContext.CreateDatabase then fills with tables.
using System.IO;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeEngine : IDisposable
	{
		private readonly string _path;

		public SqlCeEngine(string connectionString)
		{
			_path = new SqlCeConnection(connectionString).Database;
		}

		public void CreateDatabase()
		{
			// An empty file is an empty SQLite database.
			string folder = Path.GetDirectoryName(Path.GetFullPath(_path));
			Directory.CreateDirectory(folder);
			using (new FileStream(_path, FileMode.CreateNew)) { }
		}

		public void Dispose()
		{
		}
	}
}
