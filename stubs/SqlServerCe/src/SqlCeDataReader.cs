// Stand-in for System.Data.SqlServerCe.SqlCeDataReader (SQL Server Compact 3.5): LINQ to SQL's
// materializer reads rows through this type. The typed getters convert what SQLite holds.
using System.Collections;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeDataReader : DbDataReader
	{
		private readonly SqliteDataReader _inner;

		internal SqlCeDataReader(SqliteDataReader inner)
		{
			_inner = inner;
		}

		public override int Depth { get { return _inner.Depth; } }
		public override int FieldCount { get { return _inner.FieldCount; } }
		public override bool HasRows { get { return _inner.HasRows; } }
		public override bool IsClosed { get { return _inner.IsClosed; } }
		public override int RecordsAffected { get { return _inner.RecordsAffected; } }
		public override object this[int ordinal] { get { return _inner[ordinal]; } }
		public override object this[string name] { get { return _inner[name]; } }

		/// <summary>
		/// These getters convert whatever value SQLite holds, so GetInt32 on a text "12" column
		/// succeeds in this stub, where SQL Server Compact's reader throws InvalidCastException on
		/// a column of another type.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(_inner.GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(_inner.GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(_inner.GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return _inner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(_inner.GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(_inner.GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(_inner.GetValue(ordinal)); }
		public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(_inner.GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(_inner.GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(_inner.GetValue(ordinal)); }
		public override string GetString(int ordinal) { return _inner.GetString(ordinal); }
		public override object GetValue(int ordinal) { return _inner.GetValue(ordinal); }
		public override int GetValues(object[] values) { return _inner.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
		public override Type GetFieldType(int ordinal)
		{
			return IsIdentity(_inner.GetDataTypeName(ordinal)) ? typeof(int) : _inner.GetFieldType(ordinal);
		}

		public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
		public override IEnumerator GetEnumerator() { return _inner.GetEnumerator(); }

		/// <summary>
		/// LINQ to SQL buffers an open reader into a DataTable typed by this schema before it runs
		/// another command; the identity columns must then be Int, as in SQL Server Compact.
		/// </summary>
		public override DataTable GetSchemaTable()
		{
			DataTable schema = _inner.GetSchemaTable();
			foreach (DataRow column in schema.Rows)
				if (IsIdentity(column["DataTypeName"] as string))
					column["DataType"] = typeof(int);
			return schema;
		}

		/// <summary>
		/// Only the identity columns that SqlCeCommand rewrites are declared INTEGER.
		/// </summary>
		private static bool IsIdentity(string declaredType)
		{
			return string.Equals(declaredType, "INTEGER", StringComparison.OrdinalIgnoreCase);
		}
		public override bool NextResult() { return _inner.NextResult(); }
		public override bool Read() { return _inner.Read(); }
		public override void Close() { _inner.Close(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
