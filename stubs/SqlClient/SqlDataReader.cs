// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a forward-only reader. It reads either
// SQLite's own reader (values typed by the column's declared T-SQL type: DATETIME/DATE -> DateTime, DECIMAL/NUMERIC/
// MONEY -> decimal, INT -> int, BIT -> bool) or the result sets a batch or procedure collected.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Microsoft.Data.SqlClient
{
    public class SqlDataReader : DbDataReader
    {
        private static readonly Regex DataIso = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{1,3})?$");
        private readonly DbDataReader wew;
        private readonly bool zSqlite;
        private readonly SqlConnection doZamkniecia;
        private readonly int zmienione;

        internal SqlDataReader(DbDataReader wew, bool zSqlite, SqlConnection doZamkniecia, int zmienione)
        {
            (this.wew, this.zSqlite, this.doZamkniecia, this.zmienione) = (wew, zSqlite, doZamkniecia, zmienione);
        }

        public override int Depth => 0;
        public override int FieldCount => wew.FieldCount;
        public override bool HasRows => wew.HasRows;
        public override bool IsClosed => wew.IsClosed;
        public override int RecordsAffected => zSqlite ? wew.RecordsAffected : zmienione;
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

        public override Type GetFieldType(int ordinal)
        {
            Type t = wew.GetFieldType(ordinal) ?? typeof(object);
            return zSqlite && t == typeof(long) && JestInt(ordinal) ? typeof(int) : t;
        }

        public override object GetValue(int ordinal)
        {
            if (!zSqlite) return wew.GetValue(ordinal);
            object v;
            try { v = wew.GetValue(ordinal); }
            catch (FormatException) { v = wew.GetString(ordinal); } // e.g. a DATETIME column holding text that is no date
            if (v is long l && l >= int.MinValue && l <= int.MaxValue && JestInt(ordinal)) return (int)l;
            if (v is string s && DataIso.IsMatch(s) && string.IsNullOrEmpty(wew.GetDataTypeName(ordinal)))
                return DateTime.ParseExact(s, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFF" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            return v;
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override bool IsDBNull(int ordinal) { return wew.IsDBNull(ordinal); }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Wartosc(ordinal), CultureInfo.InvariantCulture); }
        public override string GetString(int ordinal) { return Convert.ToString(Wartosc(ordinal), CultureInfo.InvariantCulture); }

        public override Guid GetGuid(int ordinal)
        {
            object v = Wartosc(ordinal);
            return v is Guid g ? g : v is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var dane = (byte[])Wartosc(ordinal);
            if (buffer == null) return dane.Length;
            int n = (int)Math.Max(0, Math.Min(length, dane.Length - dataOffset));
            Array.Copy(dane, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string tekst = GetString(ordinal);
            if (buffer == null) return tekst.Length;
            int n = (int)Math.Max(0, Math.Min(length, tekst.Length - dataOffset));
            tekst.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        // As SqlClient: a typed getter on NULL throws.
        private object Wartosc(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is DBNull) throw new SqlNullValueException();
            return v;
        }

        // SQLite gives 64-bit integers; an INT/INTEGER column or an expression (no declared type) gives int, as SQL Server.
        private bool JestInt(int ordinal)
        {
            string t = wew.GetDataTypeName(ordinal) ?? "";
            return t.Length == 0 || t.StartsWith("INT", StringComparison.OrdinalIgnoreCase);
        }
    }

    public sealed class SqlDataAdapter : DbDataAdapter
    {
        public SqlDataAdapter() { }
        public SqlDataAdapter(SqlCommand selectCommand) { SelectCommand = selectCommand; }
        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) : this(new SqlCommand(selectCommandText, selectConnection)) { }
        public SqlDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new SqlConnection(selectConnectionString)) { }

        public new SqlCommand SelectCommand
        {
            get { return (SqlCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }
    }
}
