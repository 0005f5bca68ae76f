/*
 * Keeps the rows of dbo.ImportSchematy in one static cache and answers lookups by id, default
 * group or kind. Each lookup filters that cache with DataTable.Select, ordered by Isc_Id. The
 * cache is filled on the first lookup, and Odswiez replaces it whole. Each schema row also carries
 * SQL text: CzytajElementy runs the item query with @Id, and updateAfterError runs the post query
 * to write one import result back. Both of these use Erp.remoteConn when it is not null, otherwise
 * Erp.conn.
 */
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Schematy importu: wiersze tabeli dbo.ImportSchematy bazy ERP (Erp.conn).
    /// </summary>
    public class dsSchematyImportu : ZbiorTypowany
    {
        /// <summary>Grupa schematu: schemat domyślny danej operacji.</summary>
        public enum SchematDomyslny { Brak = 0, Dokumenty = 1, Mechanizmy = 2, Korekty_na_Zamowienia = 3, Plany = 4, EDI = 5 }

        /// <summary>Rodzaj schematu: co importuje i którą metodą zapisuje (kolumna Isc_Rodzaj).</summary>
        public enum RodzajSchematu
        {
            Dokumenty = 1, ZadaniaCrm = 2, RejestrVat = 3, Kasa = 4, Dekrety = 5, RejestryVatKsiegowe = 6,
            Zalaczniki = 7, Cechy = 8, ImportDelegacji = 9, PracownicyUmowy = 10, PracownicyDodatki = 11, KorektyZamowien = 12
        }

        /// <summary>
        /// Loaded with every column of dbo.ImportSchematy; the ImportSchematRow properties read
        /// those columns.
        /// </summary>
        public ImportSchematDataTable ImportSchemat { get; } = new ImportSchematDataTable();

        /// <summary>
        /// Shared by all callers and null until the first lookup or Odswiez. It is swapped as a
        /// whole object and never edited row by row.
        /// </summary>
        static dsSchematyImportu schematy;

        /// <summary>
        /// Returns null rather than an empty array, so callers can use ?[0] to get null when
        /// nothing matches. An empty filter string selects every row.
        /// </summary>
        static ImportSchematRow[] wybierz(string warunek, SqlConnection conn = null)
        {
            // The conn argument is used only for this first load. Once the cache exists, later
            // calls ignore whatever connection they pass.
            if (schematy == null) Odswiez(conn);
            ImportSchematRow[] rows = (ImportSchematRow[])schematy.ImportSchemat.Select(warunek, "Isc_Id");
            return rows.Length == 0 ? null : rows;
        }

        /// <summary>Wczytuje schematy z bazy ERP od nowa (arg: połączenie lub null = Erp.conn).</summary>
        public static void Odswiez(object arg)
        {
            // Any argument that is not a SqlConnection, including null, falls back to Erp.conn.
            // PolaczSql is called first if that connection is missing or not open.
            SqlConnection conn = arg as SqlConnection;
            if (conn == null)
            {
                if (Erp.conn == null || Erp.conn.State != ConnectionState.Open) Erp.ERP.PolaczSql();
                conn = Erp.conn;
            }
            // The new set is filled completely before it replaces the cache, so a failing query
            // leaves the previous schemas in place.
            var ds = new dsSchematyImportu();
            using (var da = new SqlDataAdapter("SELECT * FROM dbo.ImportSchematy", conn))
                da.Fill(ds.ImportSchemat);
            schematy = ds;
        }

        /// <summary>
        /// Logs at level 4 when no schema has this id and returns null. Duplicate ids return the
        /// first row.
        /// </summary>
        public static ImportSchematRow getSchemat(int id)
        {
            ImportSchematRow[] rows = wybierz("Isc_Id = " + id);
            if (rows == null) Log.LogAdd("Nie znaleziono schematu o id " + id, 4);
            return rows?[0];
        }

        /// <summary>
        /// Returns the lowest-Isc_Id schema in the group, or null when the group is empty.
        /// </summary>
        public static ImportSchematRow getSchemat(SchematDomyslny s) => wybierz("Isc_Domyslny = " + (int)s)?[0];
        public static ImportSchematRow getSchemat(SchematDomyslny s, RodzajSchematu r, SqlConnection conn)
            => wybierz("Isc_Domyslny = " + (int)s + " AND Isc_Rodzaj = " + (int)r, conn)?[0];
        /// <summary>
        /// Never returns null: an empty cache gives an empty array.
        /// </summary>
        public static ImportSchematRow[] getSchematy() => wybierz("") ?? new ImportSchematRow[0];
        /// <summary>
        /// Unlike getSchematy(), this returns null when the group has no schemas.
        /// </summary>
        public static ImportSchematRow[] getSchematy(SchematDomyslny s, SqlConnection conn) => wybierz("Isc_Domyslny = " + (int)s, conn);
        public static ImportSchematRow getSchematPlany() => getSchemat(SchematDomyslny.Plany);
        public static ImportSchematRow getSchematDomyslny() => getSchemat(SchematDomyslny.Dokumenty);
        public static ImportSchematRow getSchematEDI() => getSchemat(SchematDomyslny.EDI);
        public static ImportSchematRow getSchematKorektaZamowien() => getSchemat(optimaEdi.Properties.Settings.Default.ZamowieniaKorektySchemat);

        /// <summary>
        /// Zapisuje wynik importu wiersza w bazie źródłowej zapytaniem schematu Isc_PostQuery
        /// (parametry @Id, @ErpId, @Numer, @Status, @Blad).
        /// </summary>
        public static void updateAfterError(int id, ImportResoult res, ImportSchematRow schemat)
        {
            if (string.IsNullOrWhiteSpace(schemat.Isc_PostQuery)) return;
            using (var cmd = new SqlCommand(schemat.Isc_PostQuery, Erp.remoteConn ?? Erp.conn))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.Parameters.AddWithValue("@ErpId", res == null ? 0 : res.Id);
                // The cast to object lets ?? combine the string with a fallback, so the parameter
                // is never null, which AddWithValue would otherwise leave unset.
                cmd.Parameters.AddWithValue("@Numer", (object)res?.Numer ?? "");
                cmd.Parameters.AddWithValue("@Status", res == null ? 1 : res.ErrStatus);
                // Example: a result with ErrStatus 0 and ErrMsg null sends Blad "", whereas no
                // result at all sends "brak wyniku".
                cmd.Parameters.AddWithValue("@Blad", (object)res?.ErrMsg ?? (res == null ? "brak wyniku" : ""));
                cmd.ExecuteNonQuery();
            }
        }

        public class ImportSchematDataTable : TabelaTypowana<ImportSchematRow> { }

        /// <summary>
        /// Typed row of one schema. The ImpNag and ImpElem pairs are each a query plus an optional
        /// condition, combined by Zapytanie.
        /// </summary>
        public class ImportSchematRow : WierszTypowany
        {
            internal ImportSchematRow(DataRowBuilder rb) : base(rb) { }
            public int Isc_Id { get => Pole<int>(); set => Ustaw(value); }
            public string Isc_Name { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm1 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm2 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm3 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_PreQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Serwer { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_DB { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_User { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Passwd { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpNagQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpNagCond { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpElemQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpElemCond { get => Pole<string>(); set => Ustaw(value); }
            public int Isc_ImpRodzaj { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpTyp { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpKnt { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpMag { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpDDF { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpDokCheckIn { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpFpId { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_Rodzaj { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_Domyslny { get => Pole<int>(); set => Ustaw(value); }
            public string Isc_PostQuery { get => Pole<string>(); set => Ustaw(value); }

            /// <summary>Pozycje obiektu źródła: Isc_ImpElemQuery (+ " where " + Isc_ImpElemCond) z parametrem @Id na bazie integracyjnej.</summary>
            public DataTable CzytajElementy(object id)
            {
                var tabela = new DataTable();
                if (string.IsNullOrWhiteSpace(Isc_ImpElemQuery)) return tabela;
                using (var da = new SqlDataAdapter(Zapytanie(Isc_ImpElemQuery, Isc_ImpElemCond), Erp.remoteConn ?? Erp.conn))
                {
                    da.SelectCommand.Parameters.AddWithValue("@Id", id);
                    da.Fill(tabela);
                }
                return tabela;
            }
        }

        /// <summary>Zapytanie schematu z warunkiem: zapytanie + " where " + warunek (bez warunku, gdy pusty).</summary>
        public static string Zapytanie(string zapytanie, string warunek)
            => zapytanie + (string.IsNullOrWhiteSpace(warunek) ? "" : " where " + warunek);

        /// <summary>Wynik zapisu jednego obiektu w ERP (ErrStatus 0 = bez błędu).</summary>
        public class ImportResoult
        {
            public ImportResoult() { }
            /// <summary>
            /// Sets only id, number and type; the error fields keep their defaults.
            /// </summary>
            public ImportResoult(int id, string numer, int type = 0) { Id = id; Numer = numer; Type = type; }
            public int Id { get; set; }
            public string Numer { get; set; }
            public int Type { get; set; }
            public int ErrStatus { get; set; }
            public string ErrMsg { get; set; }
            public decimal OldValue { get; set; }
            public decimal NewValue { get; set; }
        }
    }
}
