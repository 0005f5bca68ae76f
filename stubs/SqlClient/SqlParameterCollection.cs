// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): the parameters of a SqlCommand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlParameterCollection : DbParameterCollection
    {
        private readonly List<SqlParameter> lista = new List<SqlParameter>();

        internal SqlParameterCollection() { }

        /// <summary>
        /// SqlClient throws ArgumentException when the parameter already belongs to this or another
        /// collection; here it is simply added again, so one parameter object can sit in several
        /// commands.
        /// </summary>
        public SqlParameter Add(SqlParameter value)
        {
            lista.Add(value ?? throw new ArgumentNullException(nameof(value)));
            return value;
        }

        public SqlParameter Add(string parameterName, SqlDbType sqlDbType) { return Add(new SqlParameter(parameterName, sqlDbType)); }
        public SqlParameter Add(string parameterName, SqlDbType sqlDbType, int size) { return Add(new SqlParameter(parameterName, sqlDbType, size)); }
        public SqlParameter AddWithValue(string parameterName, object value) { return Add(new SqlParameter(parameterName, value)); }

        public override int Add(object value)
        {
            Add((SqlParameter)value);
            return lista.Count - 1;
        }

        public override void AddRange(Array values) { foreach (object p in values) Add((SqlParameter)p); }
        public override void Clear() { lista.Clear(); }
        public override bool Contains(object value) { return lista.Contains(value as SqlParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)lista).CopyTo(array, index); }
        public override int Count => lista.Count;
        public override IEnumerator GetEnumerator() { return lista.GetEnumerator(); }
        public override int IndexOf(object value) { return lista.IndexOf(value as SqlParameter); }

        // Names compare without the '@' and without case, as on SQL Server.
        public override int IndexOf(string parameterName)
        {
            string szukana = Nazwa(parameterName);
            return lista.FindIndex(p => string.Equals(Nazwa(p.ParameterName), szukana, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Insert accepts null here, where SqlClient throws ArgumentNullException.
        /// </summary>
        public override void Insert(int index, object value) { lista.Insert(index, (SqlParameter)value); }
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;
        /// <summary>
        /// Removing a parameter that is not in the collection does nothing here; SqlClient throws
        /// ArgumentException.
        /// </summary>
        public override void Remove(object value) { lista.Remove((SqlParameter)value); }
        public override void RemoveAt(int index) { lista.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { lista.RemoveAt(Indeks(parameterName)); }
        public override object SyncRoot => lista;

        protected override DbParameter GetParameter(int index) { return lista[index]; }
        protected override DbParameter GetParameter(string parameterName) { return lista[Indeks(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { lista[index] = (SqlParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { lista[Indeks(parameterName)] = (SqlParameter)value; }

        internal static string Nazwa(string parameterName) => (parameterName ?? "").TrimStart('@');

        private int Indeks(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("An SqlParameter with ParameterName '" + parameterName + "' is not contained by this SqlParameterCollection.");
            return i;
        }
    }
}
