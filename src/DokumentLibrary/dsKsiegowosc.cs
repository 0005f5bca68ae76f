/*
 * Reads accounting documents from a remote source database described by an import schema and hands
 * them to derived classes for writing into the ERP. Each import method takes the first schema of
 * its kind, draws a new session number, lets the derived class settle resent documents, then
 * refills the header and element tables from the source. Headers whose ids already appear in the
 * import log for that kind are dropped, whatever the state of the log row. The log is written by
 * dodajImportDoLoga and marked withdrawn by wycofajLoga. The static bledy list outlives instances,
 * so failures stay excluded for the rest of the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>
    /// Import księgowy: dekrety (schemat rodzaju Dekrety) i rejestry VAT (RejestryVatKsiegowe) z bazy źródłowej do ERP.
    /// Wiersze źródła trafiają do DekNag/DekElem albo VatNag/VatElem; każdy dokument wysłany do ERP ma wiersz
    /// w dzienniku importu dbo.ImpElem (bazy ERP), więc nie jest wysyłany drugi raz. Zapis w ERP robi klasa pochodna.
    /// </summary>
    public abstract class dsKsiegowosc : ZbiorTypowany
    {
        /// <summary>
        /// The class is abstract; saving and deleting in the ERP come from derived classes.
        /// </summary>
        protected dsKsiegowosc() { }

        /// <summary>Rodzaj dokumentów w dzienniku importu (ImE_Rodzaj); Dekret i Dekrety to ta sama wartość.</summary>
        public enum RodzajImportu { Dekret = 0, Dekrety = 0, RejestryVat = 1 }
        /// <summary>Stan wiersza dziennika importu (ImE_Stan).</summary>
        public enum StanImportu { Nowy = 0, Pominiety = 1, Wycofany = 2 }

        /// <summary>Id (DeN_DeNId) i opisy dekretów, których zapis się nie udał; pomijane w następnych porcjach.</summary>
        public static ArrayList bledy = new ArrayList();
        public static ArrayList bledyNumery = new ArrayList();
        /// <summary>Przerwanie importu dekretów.</summary>
        public static bool Przeriwj;

        /// <summary>Odczyt źródła się nie udał: nic nie jest wysyłane.</summary>
        public bool Bledne;
        /// <summary>Data ostatniego dekretu zaksięgowanego "na czysto" w ERP; dekrety z datą do niej nie są wysyłane.</summary>
        public DateTime ostatnieKsiegowanie;
        public string DefaultRejestrVAT;

        // tables
        public VatNagDataTable VatNag { get; } = new VatNagDataTable();
        /// <summary>
        /// DekNag/DekElem and VatNag/VatElem are cleared and refilled by wczytajZrodlo on each
        /// import, and Konta by pobierzKonta; ImportElem is not filled in this class.
        /// </summary>
        public VatElemDataTable VatElem { get; } = new VatElemDataTable();
        public KontaDataTable Konta { get; } = new KontaDataTable();
        public DekNagDataTable DekNag { get; } = new DekNagDataTable();
        public DekElemDataTable DekElem { get; } = new DekElemDataTable();
        public ImportElemDataTable ImportElem { get; } = new ImportElemDataTable();

        /// <summary>Wczytuje do Konta plan kont ERP (CDN.Konta) spełniający warunek SQL.</summary>
        public void pobierzKonta(string where)
        {
            // If Erp.conn is null or not open, Erp.ERP.PolaczSql is called before the query.
            polacz();
            // Clearing first means each call leaves only the accounts matching the latest
            // condition, instead of adding them to earlier results.
            Konta.Clear();
            // The condition is inserted verbatim after "where", so an empty string leaves a bare
            // where that SQL Server rejects. The column aliases match the KontaRow property names.
            using (var da = new SqlDataAdapter("select Acc_AccId as Id, Acc_ParId as Nadrzedne, Acc_Numer as Numer, Acc_Nazwa as Nazwa from CDN.Konta where " + where, Erp.conn))
                da.Fill(Konta);
        }

        /// <summary>Importuje wszystkie dekrety schematu dekretów.</summary>
        public void importujDekrety() { importujDekrety(false); }

        /// <summary>
        /// Importuje dekrety schematu dekretów (Isc_Parm1: paczka, dekretów na jeden zapis sesji, puste = każdy osobno;
        /// Isc_Parm2: tylko ten dziennik; Isc_Parm3: tylko ta kategoria). porcja: najwyżej jedna paczka.
        /// Zwraca liczbę dekretów do wysłania (wczytanych, bez tych z bledy).
        /// </summary>
        public int importujDekrety(bool porcja)
        {
            // A missing schema is logged in schematKsiegowy; the method then returns 0 without
            // drawing a session number.
            var schemat = schematKsiegowy(dsSchematyImportu.RodzajSchematu.Dekrety);
            if (schemat == null) return 0;
            int impSesja = nowaSesjaImportu();
            // Resent documents are settled by the derived class first, under the same session
            // number that new log rows will get.
            SprawdzZmienioneZapisy(RodzajImportu.Dekret, impSesja);
            wczytajZrodlo(schemat, DekNag, DekElem, RodzajImportu.Dekret, "DeN_DeNId");
            // This query only counts entries with DeN_Bufor = 0. Over an empty set, max returns
            // DBNull, which becomes DateTime.MinValue.
            object data = new SqlCommand("select max(DeN_DataOpe) from CDN.DekretyNag where DeN_Bufor = 0", Erp.conn).ExecuteScalar();
            ostatnieKsiegowanie = data == null || data == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(data, CultureInfo.InvariantCulture);
            // A non-numeric or empty Isc_Parm1 gives 0.
            int paczka = liczba(schemat.Isc_Parm1);
            // bledy is static, so a dekret that failed earlier in the process stays out of the
            // count. For example, 10 loaded headers with 2 ids in bledy give 8.
            int doWyslania = DekNag.Rows.Cast<DekNagRow>().Count(r => !bledy.Contains(r.DeN_DeNId));
            Log.LogAdd("Dekrety do importu: " + doWyslania + ", sesja importu " + impSesja, 3);
            if (doWyslania > 0)
                saveDekToOptima(impSesja, paczka, paczka == 0, porcja ? paczka : 0, schemat.Isc_Parm3, schemat.Isc_Parm2, DateTime.MinValue, DateTime.MaxValue, true);
            return doWyslania;
        }

        /// <summary>Importuje rejestry VAT schematu rejestrów VAT księgowych (Isc_Parm1: rejestr domyślny, Isc_Parm2: porcja).</summary>
        public void importujRejestryVat()
        {
            var schemat = schematKsiegowy(dsSchematyImportu.RodzajSchematu.RejestryVatKsiegowe);
            if (schemat == null) return;
            int impSesja = nowaSesjaImportu();
            SprawdzZmienioneZapisy(RodzajImportu.RejestryVat, impSesja);
            // The same source load as for dekrets, keyed by VaN_VaNID instead of DeN_DeNId.
            wczytajZrodlo(schemat, VatNag, VatElem, RodzajImportu.RejestryVat, "VaN_VaNID");
            // The count is taken after already-logged headers have been removed; no bledy filter
            // applies to VAT.
            Log.LogAdd("Rejestry VAT do importu: " + VatNag.Count + ", sesja importu " + impSesja, 3);
            // The save is skipped when the source read failed, but it still runs when no rows
            // remain. Isc_Parm1, the default register, is read by the derived class from schemat.
            if (!Bledne)
                saveVatToOptima(impSesja, liczba(schemat.Isc_Parm2), true, schemat);
        }

        /// <summary>Dopisuje dokument do dziennika importu; zwraca id wiersza (ImE_Id).</summary>
        public int dodajImportDoLoga(RodzajImportu r, int dokId, int optimaId, int impSesja, StanImportu stan)
        {
            // SCOPE_IDENTITY returns the identity produced by this insert. Erp.conn must already
            // be open, because ExecuteScalar does not open it. Once this row exists, wczytajZrodlo
            // skips the document for this kind.
            var cmd = new SqlCommand("insert into dbo.ImpElem (ImE_ImpId, ImE_Rodzaj, ImE_DokId, ImE_OptimaId, ImE_Stan) values (@imp, @r, @dok, @erp, @stan); select SCOPE_IDENTITY()", Erp.conn);
            cmd.Parameters.AddWithValue("@imp", impSesja);
            cmd.Parameters.AddWithValue("@r", (int)r);
            cmd.Parameters.AddWithValue("@dok", dokId);
            cmd.Parameters.AddWithValue("@erp", optimaId);
            cmd.Parameters.AddWithValue("@stan", (int)stan);
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>Symbol dziennika ERP dla symbolu ze źródła (dbo.MapDziennikow); bez mapowania ten sam symbol.</summary>
        public string getMapDziennik(string dziennik, RodzajImportu r)
        {
            var cmd = new SqlCommand("select MaD_Symbol from dbo.MapDziennikow where MaD_Rodzaj = @r and MaD_Zrodlo = @d", Erp.conn);
            cmd.Parameters.AddWithValue("@r", (int)r);
            cmd.Parameters.AddWithValue("@d", dziennik ?? "");
            object symbol = cmd.ExecuteScalar();
            // For example, a source "BANK" mapped to "BK" returns "BK", while an unmapped "KASA"
            // returns "KASA". A null symbol is looked up as "" and, if unmapped, returned as null.
            // With several matching rows, the first one returned wins.
            return symbol == null || symbol == DBNull.Value ? dziennik : symbol.ToString();
        }

        /// <summary>Wycofuje wiersz dziennika poprzedniego importu dokumentu wysłanego ponownie.</summary>
        public void wycofajLoga(ImportElemRow row)
        {
            // The log row is kept and only its state changes, so wczytajZrodlo, which filters by
            // kind alone, still treats the document as already imported.
            var cmd = new SqlCommand("update dbo.ImpElem set ImE_Stan = @stan where ImE_Id = @id", Erp.conn);
            cmd.Parameters.AddWithValue("@stan", (int)StanImportu.Wycofany);
            cmd.Parameters.AddWithValue("@id", row.ImE_Id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Dokumenty wysłane ponownie (widoki dbo.Powtorka*NagImpView): zastąpić w ERP albo pominąć.</summary>
        public abstract void SprawdzZmienioneZapisy(RodzajImportu r, int impSes);
        public abstract void saveVatToOptima(int impSesja, int porcja = 0, bool SessionAferEach = true, dsSchematyImportu.ImportSchematRow schemat = null);
        /// <summary>
        /// importujDekrety passes paczka, the session mode, the row limit, and the two schema
        /// filters; the date range and rozliczaj are always open and true in that call.
        /// </summary>
        public abstract void saveDekToOptima(int impSesja, int paczka, bool sesjaPoKazdymZapisije, int ile, string rodzaj, string rejestr, DateTime odDek, DateTime doDek, bool rozliczaj);
        public abstract void usunVatOptima(int Id);
        public abstract void usunDekretOptima(int Id);

        /// <summary>Pierwszy schemat danego rodzaju.</summary>
        static dsSchematyImportu.ImportSchematRow schematKsiegowy(dsSchematyImportu.RodzajSchematu rodzaj)
        {
            // Both import methods call this first, which leaves Erp.conn open for the commands
            // they then run on it directly.
            polacz();
            // When several schemas share the kind, the first in getSchematy order is used and the
            // others are ignored.
            var schemat = dsSchematyImportu.getSchematy().FirstOrDefault(s => s.Isc_Rodzaj == (int)rodzaj);
            if (schemat == null) Log.LogAdd("Brak schematu importu rodzaju " + rodzaj, 4);
            return schemat;
        }

        static void polacz()
        {
            if (Erp.conn == null || Erp.conn.State != ConnectionState.Open) Erp.ERP.PolaczSql();
        }

        /// <summary>
        /// The session number is one above the highest in the log across all kinds; an empty log
        /// gives 0 + 1 = 1, and a highest value of 7 gives 8.
        /// </summary>
        static int nowaSesjaImportu()
            => Convert.ToInt32(new SqlCommand("select isnull(max(ImE_ImpId), 0) + 1 from dbo.ImpElem", Erp.conn).ExecuteScalar());

        /// <summary>
        /// "12" gives 12, while "", "abc" or null give 0.
        /// </summary>
        static int liczba(string tekst) => int.TryParse(tekst, out int n) ? n : 0;

        /// <summary>
        /// Nagłówki (Isc_ImpNagQuery where Isc_ImpNagCond) i pozycje (Isc_ImpElemQuery where Isc_ImpElemCond) z bazy
        /// źródłowej, bez dokumentów, które już są w dzienniku importu.
        /// </summary>
        void wczytajZrodlo(dsSchematyImportu.ImportSchematRow schemat, DataTable nag, DataTable elem, RodzajImportu r, string klucz)
        {
            // Reset before reading, so a failure leaves the tables empty or partly filled, never
            // holding rows from an earlier run.
            Bledne = false;
            nag.Clear();
            elem.Clear();
            try
            {
                // The remote connection is chosen per schema; headers and elements are read
                // through it, while the log is read from the ERP database through Erp.conn.
                Erp.PolaczRemoteSql(schemat);
                using (var da = new SqlDataAdapter(dsSchematyImportu.Zapytanie(schemat.Isc_ImpNagQuery, schemat.Isc_ImpNagCond), Erp.remoteConn))
                    da.Fill(nag);
                // An empty element query leaves elem empty.
                if (!string.IsNullOrWhiteSpace(schemat.Isc_ImpElemQuery))
                    using (var da = new SqlDataAdapter(dsSchematyImportu.Zapytanie(schemat.Isc_ImpElemQuery, schemat.Isc_ImpElemCond), Erp.remoteConn))
                        da.Fill(elem);
                // Every logged document of this kind counts, whatever its ImE_Stan.
                var cmd = new SqlCommand("select ImE_DokId from dbo.ImpElem where ImE_Rodzaj = @r", Erp.conn);
                cmd.Parameters.AddWithValue("@r", (int)r);
                var byly = new HashSet<int>();
                using (var czytnik = cmd.ExecuteReader())
                    while (czytnik.Read()) byly.Add(Convert.ToInt32(czytnik[0]));
                // Select() returns an array copy, so rows can be deleted inside the loop. Only
                // headers are filtered; element rows of skipped documents stay in elem. A null key
                // makes Convert.ToInt32 throw, which leads into the catch below.
                foreach (DataRow row in nag.Select())
                    if (byly.Contains(Convert.ToInt32(row[klucz]))) row.Delete();
                // Deleted rows stay in Rows until AcceptChanges. Reading typed fields from them
                // would throw, and counts would include them; for example, 5 headers read with 2
                // already logged leave 3.
                nag.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Bledne stops the VAT save; the error is logged with the schema id.
                Bledne = true;
                Log.LogAdd("Błąd odczytu źródła schematu " + schemat.Isc_Id + ": " + ex.Message, 4);
            }
        }


        // ---- typed rows / tables
        public class VatNagRow : WierszTypowany
        {
            internal VatNagRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// VaN_VaNID is the key wczytajZrodlo compares against the import log.
            /// </summary>
            public int VaN_VaNID { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_IdentKsieg { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Typ { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KntNip { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntKod { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_Rejestr { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_DeklRokMies { get => Pole<int>(); set => Ustaw(value); }
            public DateTime VaN_DataWys { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataZap { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataOpe { get => Pole<DateTime>(); set => Ustaw(value); }
            public int VaN_RozliczacVat7 { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_RozliczacVatUE { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Rolnik { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Finalny { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Fiskalna { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Export { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Detal { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Korekta { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KorektaDo { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_KorektaVAT { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_FPNazwa { get => Pole<string>(); set => Ustaw(value); }
            public DateTime VaN_TerminPlatn { get => Pole<DateTime>(); set => Ustaw(value); }
        }
        public class VatNagDataTable : TabelaTypowana<VatNagRow> { }

        public class VatElemRow : WierszTypowany
        {
            internal VatElemRow(DataRowBuilder rb) : base(rb) { }
            public int VaT_VaNID { get => Pole<int>(); set => Ustaw(value); }
            public int VaT_RodzajZakupu { get => Pole<int>(); set => Ustaw(value); }
            public string VaT_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public string VaT_KatOpis { get => Pole<string>(); set => Ustaw(value); }
            public int VaT_Flaga { get => Pole<int>(); set => Ustaw(value); }
            public decimal VaT_Stawka { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_Netto { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_VAT { get => Pole<decimal>(); set => Ustaw(value); }
            public int VaT_Odliczenia { get => Pole<int>(); set => Ustaw(value); }
            public decimal VaT_WartoscZak { get => Pole<decimal>(); set => Ustaw(value); }
        }
        public class VatElemDataTable : TabelaTypowana<VatElemRow> { }

        public class KontaRow : WierszTypowany
        {
            internal KontaRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// The Konta columns come from the aliases in pobierzKonta.
            /// </summary>
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public int Nadrzedne { get => Pole<int>(); set => Ustaw(value); }
            public string Numer { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
        }
        public class KontaDataTable : TabelaTypowana<KontaRow> { }

        public class DekNagRow : WierszTypowany
        {
            internal DekNagRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// DeN_DeNId is the key checked against the import log and against bledy.
            /// </summary>
            public int DeN_DeNId { get => Pole<int>(); set => Ustaw(value); }
            public int DeN_OObId { get => Pole<int>(); set => Ustaw(value); }
            public string DeN_Dziennik { get => Pole<string>(); set => Ustaw(value); }
            public DateTime DeN_DataDok { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime DeN_DataOpe { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime DeN_DataWys { get => Pole<DateTime>(); set => Ustaw(value); }
            public string DeN_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string DeN_IdentKsieg { get => Pole<string>(); set => Ustaw(value); }
            public string DeN_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public int DeN_Storno { get => Pole<int>(); set => Ustaw(value); }
        }
        public class DekNagDataTable : TabelaTypowana<DekNagRow> { }

        public class DekElemRow : WierszTypowany
        {
            internal DekElemRow(DataRowBuilder rb) : base(rb) { }
            public int DeE_DeNId { get => Pole<int>(); set => Ustaw(value); }
            public string DeE_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_KontoWn { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_KontoMa { get => Pole<string>(); set => Ustaw(value); }
            public decimal DeE_Kwota { get => Pole<decimal>(); set => Ustaw(value); }
            public string DeE_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_Waluta { get => Pole<string>(); set => Ustaw(value); }
            public decimal DeE_KwotaWal { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal DeE_KursWal { get => Pole<decimal>(); set => Ustaw(value); }
            public int DeE_Rozrachunki { get => Pole<int>(); set => Ustaw(value); }
        }
        public class DekElemDataTable : TabelaTypowana<DekElemRow> { }

        public class ImportElemRow : WierszTypowany
        {
            internal ImportElemRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// ImE_Id identifies the log row that wycofajLoga marks as withdrawn.
            /// </summary>
            public int ImE_Id { get => Pole<int>(); set => Ustaw(value); }
            public string IdentyfikatorKsiegowy { get => Pole<string>(); set => Ustaw(value); }
            public DateTime ImE_TSImport { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime ImE_TSOptima { get => Pole<DateTime>(); set => Ustaw(value); }
            public int NewDokId { get => Pole<int>(); set => Ustaw(value); }
            public int ImE_OptimaId { get => Pole<int>(); set => Ustaw(value); }
        }
        public class ImportElemDataTable : TabelaTypowana<ImportElemRow> { }
    }
}
