// Stand-in for System.Data.SqlServerCe.SqlCeCommand (SQL Server Compact 3.5): runs on SQLite the
// commands that LINQ to SQL sends in SQL Server Compact mode, rewriting what SQLite reads otherwise.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeCommand : DbCommand
	{
		private static readonly Regex Identity = new Regex(@"(\[\w+\]) Int NOT NULL IDENTITY", RegexOptions.IgnoreCase);
		private static readonly Regex PrimaryKey = new Regex(@",\s*CONSTRAINT \[\w+\] PRIMARY KEY \(([^)]*)\)", RegexOptions.IgnoreCase);
		private static readonly Regex AddForeignKey = new Regex(@"^\s*ALTER TABLE .* FOREIGN KEY", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex Top = new Regex(@"SELECT TOP \(([^)]+)\)", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

		private readonly SqliteCommand _inner = new SqliteCommand();
		private SqlCeConnection _connection;
		private SqlCeTransaction _transaction;
		private string _commandText;

		public override string CommandText
		{
			get { return _commandText; }
			set
			{
				_commandText = value;
				_inner.CommandText = value == null ? null : Rewrite(value);
			}
		}

		public override int CommandTimeout
		{
			get { return _inner.CommandTimeout; }
			set { _inner.CommandTimeout = value; }
		}

		public override CommandType CommandType
		{
			get { return _inner.CommandType; }
			set { _inner.CommandType = value; }
		}

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource
		{
			get { return _inner.UpdatedRowSource; }
			set { _inner.UpdatedRowSource = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return _connection; }
			set
			{
				_connection = (SqlCeConnection)value;
				_inner.Connection = _connection == null ? null : _connection.Inner;
			}
		}

		protected override DbTransaction DbTransaction
		{
			get { return _transaction; }
			set
			{
				_transaction = (SqlCeTransaction)value;
				_inner.Transaction = _transaction == null ? null : _transaction.Inner;
			}
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return _inner.Parameters; }
		}

		public override void Cancel()
		{
			_inner.Cancel();
		}

		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return _inner.CreateParameter();
		}

		public override int ExecuteNonQuery()
		{
			// SQLite cannot add a constraint to a table; the foreign keys are left out.
			if (AddForeignKey.IsMatch(_commandText))
				return 0;
			return _inner.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			return _inner.ExecuteScalar();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new SqlCeDataReader(_inner.ExecuteReader(behavior));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_inner.Dispose();
			base.Dispose(disposing);
		}

		private static string Rewrite(string text)
		{
			// An identity column becomes SQLite's row id; the primary key it was part of stays as a
			// unique constraint when it has other columns too.
			Match identity = Identity.Match(text);
			if (identity.Success)
			{
				string column = identity.Groups[1].Value;
				text = Identity.Replace(text, "$1 INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
				text = PrimaryKey.Replace(text, m => m.Groups[1].Value.Trim() == column ? "" : ", UNIQUE (" + m.Groups[1].Value + ")");
			}
			text = text.Replace("CONVERT(Int,@@IDENTITY)", "last_insert_rowid()");
			// TOP (n) becomes LIMIT n at the end of its own SELECT; the innermost is rewritten first.
			for (Match top = Top.Match(text); top.Success; top = Top.Match(text))
			{
				int end = EndOfSelect(text, top.Index);
				text = text.Substring(0, end) + " LIMIT " + top.Groups[1].Value + text.Substring(end);
				text = text.Remove(top.Index + "SELECT".Length, top.Length - "SELECT".Length);
			}
			return text;
		}

		/// <summary>
		/// The index of the parenthesis that closes the subquery holding the SELECT at start, or the
		/// text's end.
		/// </summary>
		private static int EndOfSelect(string text, int start)
		{
			int depth = 0;
			for (int i = start; i < text.Length; i++)
			{
				if (text[i] == '(')
					depth++;
				else if (text[i] == ')' && --depth < 0)
					return i;
			}
			return text.Length;
		}
	}
}
