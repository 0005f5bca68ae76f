// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a forward-only reader over the result sets
// that a command collected (Wsad.cs: values and column types as SQL Server gives them).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;

namespace Microsoft.Data.SqlClient
{
    public class SqlDataReader : DbDataReader
    {
        private readonly DataTableReader wew;
        private readonly SqlConnection doZamkniecia;
        private readonly int zmienione;

        internal SqlDataReader(DataTableReader wew, SqlConnection doZamkniecia, int zmienione)
        {
            (this.wew, this.doZamkniecia, this.zmienione) = (wew, doZamkniecia, zmienione);
        }

        public override int Depth => 0;
        public override int FieldCount => wew.FieldCount;
        public override bool HasRows => wew.HasRows;
        public override bool IsClosed => wew.IsClosed;
        public override int RecordsAffected => zmienione;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read() { return wew.Read(); }
        public override bool NextResult() { return wew.NextResult(); }

        public override void Close() { wew.Close(); doZamkniecia?.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }

        public override string GetName(int ordinal) { return wew.GetName(ordinal); }
        public override string GetDataTypeName(int ordinal) { return wew.GetDataTypeName(ordinal); }
        public override DataTable GetSchemaTable() { return wew.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < FieldCount; i++) if (GetName(i) == name) return i;
            for (int i = 0; i < FieldCount; i++) if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        public override Type GetFieldType(int ordinal) { return wew.GetFieldType(ordinal); }
        public override object GetValue(int ordinal) { return wew.GetValue(ordinal); }
        public override int GetValues(object[] values) { return wew.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return wew.IsDBNull(ordinal); }

        // As SqlClient: a typed getter on NULL throws.
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Unlike SqlClient, which throws InvalidCastException when the column is not of the
        /// getter's type, this GetString and the GetInt32 above convert any non-NULL value: a long
        /// 7 gives "7", and a text "7" gives 7.
        /// </summary>
        public override string GetString(int ordinal) { return Convert.ToString(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        /// <summary>
        /// These pass straight to DataTableReader, so on NULL they throw InvalidCastException
        /// rather than SqlClient's SqlNullValueException.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return wew.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return wew.GetByte(ordinal); }
        public override char GetChar(int ordinal) { return wew.GetChar(ordinal); }
        public override short GetInt16(int ordinal) { return wew.GetInt16(ordinal); }
        public override long GetInt64(int ordinal) { return wew.GetInt64(ordinal); }
        public override float GetFloat(int ordinal) { return wew.GetFloat(ordinal); }
        public override double GetDouble(int ordinal) { return wew.GetDouble(ordinal); }
        public override decimal GetDecimal(int ordinal) { return wew.GetDecimal(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return wew.GetDateTime(ordinal); }
        public override Guid GetGuid(int ordinal) { return wew.GetGuid(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return wew.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return wew.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }

        private object Wartosc(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is DBNull) throw new SqlNullValueException();
            return v;
        }
    }

    public sealed class SqlDataAdapter : DbDataAdapter
    {
        public SqlDataAdapter(SqlCommand selectCommand) { SelectCommand = selectCommand; }
        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) : this(new SqlCommand(selectCommandText, selectConnection)) { }

        public new SqlCommand SelectCommand
        {
            get { return (SqlCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }
    }
}
