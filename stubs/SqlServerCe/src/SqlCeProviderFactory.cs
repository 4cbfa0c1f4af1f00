// Stand-in for System.Data.SqlServerCe.SqlCeProviderFactory (SQL Server Compact 3.5): the factory
// that LINQ to SQL asks DbProviderFactories for under "System.Data.SqlServerCe.3.5".
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeProviderFactory : DbProviderFactory
	{
		public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

		public override DbConnection CreateConnection()
		{
			return new SqlCeConnection();
		}
	}
}
