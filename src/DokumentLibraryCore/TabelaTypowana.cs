using System;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Zbiór danych z tabelami typowanymi: każda właściwość typu DataTable trafia do Tables.
    /// </summary>
    public class ZbiorTypowany : DataSet
    {
        public ZbiorTypowany()
        {
            foreach (PropertyInfo p in GetType().GetProperties())
                if (typeof(DataTable).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0 && p.GetValue(this) is DataTable t && !Tables.Contains(t.TableName))
                    Tables.Add(t);
        }
    }

    /// <summary>
    /// Tabela typowana: nazwa z nazwy klasy (bez "DataTable"), kolumny z właściwości wiersza.
    /// </summary>
    public class TabelaTypowana<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        public TabelaTypowana()
        {
            TableName = GetType().Name.Replace("DataTable", "");
            foreach (PropertyInfo p in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (p.CanWrite && p.GetIndexParameters().Length == 0)
                    Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
        }

        public int Count => Rows.Count;
        public TRow this[int i] => (TRow)Rows[i];
        public TRow NowyWiersz() => (TRow)NewRow();
        public void Dodaj(TRow row) => Rows.Add(row);

        /// <summary>
        /// Dodaje wiersz z wartościami kolumn źródła o tych samych nazwach (bez względu na wielkość liter).
        /// </summary>
        public TRow Wczytaj(DataRow zrodlo)
        {
            TRow row = NowyWiersz();
            foreach (DataColumn c in Columns)
                if (zrodlo.Table.Columns.Contains(c.ColumnName) && zrodlo[c.ColumnName] != DBNull.Value)
                    row[c] = Convert.ChangeType(zrodlo[c.ColumnName], c.DataType);
            Rows.Add(row);
            return row;
        }

        protected override Type GetRowType() => typeof(TRow);
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            => (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
        protected override DataTable CreateInstance() => (DataTable)Activator.CreateInstance(GetType());
    }

    /// <summary>
    /// Wiersz typowany: właściwości czytają i zapisują kolumnę o swojej nazwie, NULL czytany jako wartość domyślna.
    /// </summary>
    public class WierszTypowany : DataRow
    {
        protected WierszTypowany(DataRowBuilder rb) : base(rb) { }

        protected T Pole<T>([CallerMemberName] string kolumna = null)
        {
            object v = this[kolumna];
            if (v == DBNull.Value) return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
            return (T)v;
        }

        protected void Ustaw(object wartosc, [CallerMemberName] string kolumna = null)
        {
            this[kolumna] = wartosc ?? DBNull.Value;
        }
    }
}
