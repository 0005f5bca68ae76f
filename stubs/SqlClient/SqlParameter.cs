// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a command parameter. Its value is handed
// to SQLite as text, integer, real or blob (dates as 'yyyy-MM-dd HH:mm:ss.fff', decimals as double, bit as 0/1).
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlParameter : DbParameter
    {
        private string nazwa = "";
        private SqlDbType? typ;

        public SqlParameter() { }

        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            typ = dbType;
        }

        public SqlParameter(string parameterName, SqlDbType dbType, int size) : this(parameterName, dbType)
        {
            Size = size;
        }

        public override string ParameterName { get => nazwa; set => nazwa = value ?? ""; }
        public override object Value { get; set; }
        public override DbType DbType { get; set; }
        public override void ResetDbType() { }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        // The value as bound to SQLite; a SqlDbType given converts it the way SQL Server would.
        internal object WartoscSqlite()
        {
            return typ != null ? Wartosci.Zrzutuj(Value, typ.ToString()) : Wartosci.DoSqlite(Value);
        }
    }

    // Values between .NET and SQLite: what is bound, and how a declared T-SQL type converts a value.
    internal static class Wartosci
    {
        internal const string FormatDaty = "yyyy-MM-dd HH:mm:ss.fff";

        internal static object DoSqlite(object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is DateTime d) return d.ToString(FormatDaty, CultureInfo.InvariantCulture);
            if (v is DateTimeOffset o) return o.LocalDateTime.ToString(FormatDaty, CultureInfo.InvariantCulture);
            if (v is decimal m) return (double)m;
            if (v is bool b) return b ? 1L : 0L;
            if (v is Enum) return Convert.ToInt64(v, CultureInfo.InvariantCulture);
            if (v is Guid || v is char || v is TimeSpan) return v.ToString();
            return v;
        }

        // typ: a T-SQL type name ("varchar(50)", "int", "DateTime", ...) of a parameter or variable.
        internal static object Zrzutuj(object v, string typ)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            string t = (typ ?? "").ToUpperInvariant();
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (t.Contains("INT") || t.StartsWith("BIT"))
                    return v is string s0 ? (object)long.Parse(s0.Trim(), inv) : Convert.ToInt64(DoSqlite(v), inv);
                if (t.StartsWith("DEC") || t.StartsWith("NUM") || t.Contains("MONEY") || t.StartsWith("FLOAT") || t.StartsWith("REAL"))
                    return Convert.ToDouble(v, inv);
                if (t.Contains("CHAR") || t.Contains("TEXT"))
                    return v is string ? v : Convert.ToString(DoSqlite(v), inv);
                if (t.Contains("DATE") || t.Contains("TIME"))
                    return v is string s1 && DateTime.TryParse(s1, inv, DateTimeStyles.None, out DateTime d1) ? DoSqlite(d1) : DoSqlite(v);
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            return DoSqlite(v);
        }
    }
}
