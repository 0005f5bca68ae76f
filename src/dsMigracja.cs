/*
 * Migrates data from a source database into the ERP. Each import runs a user SQL query on
 * Erp.remoteConn into one of four typed tables, then turns every row, or for stock every batch of
 * rows, into ERP objects. Every row or batch goes through wykonaj in a new session, so a failure
 * is logged and left uncounted without stopping the rest. podsumuj then logs how many succeeded.
 * Contractors reuse the seller lookup of dsDokumentOpt, prices can first create missing items, and
 * stock arrives as PW documents.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsMigracja : ZbiorTypowany
    {
        public dsMigracja() { }

        private const int TypDokPW = 303;                   // przyjęcie wewnętrzne: stany magazynowe

        public KontrahenciDataTable Kontrahenci { get; } = new KontrahenciDataTable();
        public TowaryDataTable Towary { get; } = new TowaryDataTable();
        public CenyDataTable Ceny { get; } = new CenyDataTable();
        public StanyDataTable Stany { get; } = new StanyDataTable();

        /// <summary>Kontrahenci z zapytania (kolumny Kod, Nazwa, NIP, Ulica, KodPocztowy, Miasto): szukani i zakładani
        /// jak sprzedawca dokumentu (dsDokumentOpt.getKnt: po kodzie, potem NIP; istniejący zostaje bez zmian).</summary>
        public void importKnt(string sql)
        {
            // A failed query has already been reported by czytaj, so the import stops with nothing
            // written.
            if (!czytaj(sql, Kontrahenci)) return;
            int ok = 0;
            foreach (KontrahenciRow r in Kontrahenci.Rows)
                ok += wykonaj("Kontrahent " + r.Kod, Sesja =>
                {
                    // A temporary document carries the row as seller data, so getKnt handles it
                    // exactly as it does an imported document's seller.
                    var dok = new dsDokumentOpt
                    {
                        SellerCode = r.Kod, SellerName = r.Nazwa, SellerTaxID = r.NIP,
                        SellerStreetAndNumber = r.Ulica, SellerPostalCode = r.KodPocztowy, SellerCityName = r.Miasto
                    };
                    dynamic Knt = dok.getKnt(Sesja);
                    // A null result makes this row a failure through wykonaj.
                    if (Knt == null) throw new InvalidOperationException("brak kodu i NIP");
                    return "ID " + Knt.ID;
                });
            podsumuj("Kontrahenci", ok, Kontrahenci.Count);
        }

        /// <summary>Towary z zapytania (kolumny Kod, Nazwa, EAN, JM, Grupa): brakujące zakłada; istniejące (po kodzie)
        /// zmienia tylko gdy aktualizuj.</summary>
        public void importTowary(string sql, bool aktualizuj)
        {
            if (!czytaj(sql, Towary)) return;
            int ok = 0;
            foreach (TowaryRow r in Towary.Rows)
                ok += wykonaj("Towar " + r.Kod, Sesja =>
                {
                    dynamic Towar = znajdzTowar(Sesja, r.Kod);
                    bool nowy = Towar == null;
                    // Existing items skipped here return normally, so they still count toward ok.
                    if (!nowy && !aktualizuj) return "istnieje, pominięty";
                    if (nowy)
                    {
                        Towar = Sesja.CreateObject("CDN.Towary", null).AddNew(null);
                        Towar.Kod = r.Kod;
                    }
                    Towar.Nazwa = r.Nazwa;
                    // An empty EAN, JM or Grupa leaves that field of an existing item as it was.
                    if (r.EAN != "") Towar.UstawEAN(r.EAN);
                    // The unit is resolved by dsDokumentOpt.getUM in this session, and only its
                    // name is written.
                    if (r.JM != "") Towar.JM = dsDokumentOpt.getUM(r.JM, Sesja).Nazwa;
                    if (r.Grupa != "")
                    {
                        dynamic gElementGrupy = getGrupaTwr(Sesja, r.Grupa);
                        Towar.TwGGIDNumer = gElementGrupy.GIDNumer;
                        // A new item also gets an added entry in its Grupy collection; an existing
                        // item only has TwGGIDNumer changed.
                        if (nowy) Towar.Grupy.AddNew(null);
                    }
                    // Saving inside the operation commits each item on its own.
                    Sesja.Save();
                    return (nowy ? "dodany" : "zmieniony") + ", ID " + Towar.ID;
                });
            podsumuj("Towary", ok, Towary.Count);
        }

        /// <summary>Ceny z zapytania (kolumny Kod, NazwaCeny, Cena = netto); najpierw zakłada brakujące towary z zapytania
        /// towarów (gdy podane).</summary>
        public void importCeny(string cenySql, string towarySql)
        {
            // Items are imported without updating, so existing items keep their data and only
            // missing ones are created before prices are matched.
            if (!string.IsNullOrWhiteSpace(towarySql)) importTowary(towarySql, false);
            if (!czytaj(cenySql, Ceny)) return;
            int ok = 0;
            foreach (CenyRow r in Ceny.Rows)
                ok += wykonaj("Cena " + r.NazwaCeny + " towaru " + r.Kod, Sesja =>
                {
                    dynamic Towar = znajdzTowar(Sesja, r.Kod) ?? throw new InvalidOperationException("brak towaru");
                    dynamic cena = null;
                    // Price names compare case-insensitively and the last match wins; if no name
                    // matches, the row fails without saving.
                    foreach (var item in Towar.Ceny)
                        if (string.Equals((string)item.NazwaCeny, r.NazwaCeny, StringComparison.OrdinalIgnoreCase))
                            cena = item;
                    if (cena == null) throw new InvalidOperationException("towar nie ma ceny " + r.NazwaCeny);
                    cena.WartoscNetto = r.Cena;
                    Sesja.Save();
                    return "netto " + r.Cena;
                });
            podsumuj("Ceny", ok, Ceny.Count);
        }

        /// <summary>Stany z zapytania (kolumny Kod, Ilosc, Cena) jako dokumenty PW po pozycjiWPaczce pozycji (0: jeden
        /// dokument), od wiersza numer lp (0 i 1: od pierwszego); paczka z błędem nie jest zapisana, log podaje jej Lp.</summary>
        public void importStany(string sql, int pozycjiWPaczce, int lp)
        {
            if (!czytaj(sql, Stany)) return;
            // lp 0 and lp 1 both start at the first row; for example, lp 5 starts at index 4.
            int od = Math.Max(lp, 1), ok = 0;
            // Zero means a single batch of all rows. Max keeps the size at least 1 for an empty
            // table, so the loop step is never 0.
            int paczka = pozycjiWPaczce > 0 ? pozycjiWPaczce : Math.Max(Stany.Count, 1);
            for (int i = od - 1; i < Stany.Count; i += paczka)
            {
                int doLp = Math.Min(i + paczka, Stany.Count);
                int start = i;
                ok += wykonaj("Stany Lp " + (start + 1) + "-" + doLp, Sesja =>
                {
                    dynamic Dok = Sesja.CreateObject("CDN.DokumentyHaMag", null).AddNew(null);
                    Dok.TypDokumentu = TypDokPW;
                    for (int j = start; j < doLp; j++)
                    {
                        dynamic Poz = Dok.Elementy.AddNew(null);
                        // Positions refer to items by code, not by ID.
                        Poz.TowarKod = Stany[j].Kod;
                        Poz.Ilosc = Stany[j].Ilosc;
                        Poz.CenaT = Stany[j].Cena;
                    }
                    // Bufor is always 0 here, the value saveToOptima uses only when checkIn is
                    // above 0.
                    Dok.Bufor = 0;
                    Sesja.Save();
                    return "dokument " + Dok.NumerPelny;
                });
            }
            // The expected batch count is the number of rows from od onward, rounded up to whole
            // batches. For example, 10 rows, od 1 and paczka 4 give (10-1+4)/4 = 3, and an od
            // beyond the last row gives 0.
            podsumuj("Stany (dokumenty)", ok, Math.Max(Stany.Count - od + paczka, 0) / paczka);
        }

        /// <summary>Wiersze zapytania użytkownika z bazy źródłowej (Erp.remoteConn) do tabeli; błąd zapytania zgłasza.</summary>
        bool czytaj<TRow>(string sql, TabelaTypowana<TRow> tabela) where TRow : DataRow
        {
            // Clearing first means a failed query leaves the table empty rather than holding the
            // previous import's rows.
            tabela.Clear();
            try
            {
                // wykonaj later creates its sessions from the login made here.
                Program.ERP.LogIn();
                if (Erp.remoteConn == null || Erp.remoteConn.State != ConnectionState.Open) Program.ERP.PolaczSql();
                var wynik = new DataTable();
                using (var da = new SqlDataAdapter(sql, Erp.remoteConn))
                    da.Fill(wynik);
                foreach (DataRow r in wynik.Rows) tabela.Wczytaj(r);
                return true;
            }
            catch (Exception ex)
            {
                // Reports the error through OptimaErp.BladOperacji and returns false instead of
                // throwing.
                OptimaErp.BladOperacji("Migracja: błąd zapytania " + tabela.TableName + ": " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>Jedna operacja w osobnej sesji ERP (błąd nie zostawia niezapisanych obiektów dla następnych); 1 = udana.</summary>
        static int wykonaj(string opis, Func<dynamic, string> operacja)
        {
            try
            {
                dynamic Sesja = Program.ERP.Login.CreateSession();
                // The operation's returned text is logged at level 3; failures are logged at level
                // 4 with only the exception message.
                Log.LogAdd("Migracja: " + opis + ": " + operacja(Sesja), 3);
                return 1;
            }
            catch (Exception ex)
            {
                Log.LogAdd("Migracja: " + opis + ": błąd " + ex.Message, 4);
                return 0;
            }
        }

        static void podsumuj(string co, int ok, int wszystkie)
            => Log.LogAdd("Migracja: " + co + " zaimportowano " + ok + " z " + wszystkie, 3);

        static dynamic znajdzTowar(dynamic Sesja, string kod)
            => Sesja.CreateObject("CDN.Towary", null)["Twr_Kod = '" + kod.Replace("'", "''") + "'"];

        /// <summary>Grupa towarowa (CDN.TwrGrupy) o kodzie grupa; brakującą zakłada.</summary>
        public static object getGrupaTwr(object sesja, string grupa)
        {
            dynamic Sesja = sesja;
            string filtr = "TwG_Kod = '" + grupa.Replace("'", "''") + "'";
            dynamic g = Sesja.CreateObject("CDN.TwrGrupy", null)[filtr];
            if (g == null)
            {
                // Osobna sesja: numer grupy nadaje zapis, a sesja wołającego ma jeszcze niezapisany towar.
                dynamic s2 = Sesja.Login.CreateSession();
                dynamic nowa = s2.CreateObject("CDN.TwrGrupy", null).AddNew(null);
                nowa.Kod = grupa;
                nowa.Nazwa = grupa;
                s2.Save();
                Log.LogAdd("Dodano grupę towarową " + grupa, 3);
                // The group is read again through the caller's session, so the returned object
                // belongs to that session.
                g = Sesja.CreateObject("CDN.TwrGrupy", null)[filtr];
            }
            return g;
        }

        /// <summary>
        /// Typed tables and rows for the four import queries, one row class per table, with the
        /// columns each import's summary lists.
        /// </summary>
        public class KontrahenciDataTable : TabelaTypowana<KontrahenciRow> { }
        public class KontrahenciRow : WierszTypowany
        {
            internal KontrahenciRow(DataRowBuilder rb) : base(rb) { }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
            public string NIP { get => Pole<string>(); set => Ustaw(value); }
            public string Ulica { get => Pole<string>(); set => Ustaw(value); }
            public string KodPocztowy { get => Pole<string>(); set => Ustaw(value); }
            public string Miasto { get => Pole<string>(); set => Ustaw(value); }
        }

        public class TowaryDataTable : TabelaTypowana<TowaryRow> { }
        public class TowaryRow : WierszTypowany
        {
            internal TowaryRow(DataRowBuilder rb) : base(rb) { }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
            public string EAN { get => Pole<string>(); set => Ustaw(value); }
            public string JM { get => Pole<string>(); set => Ustaw(value); }
            public string Grupa { get => Pole<string>(); set => Ustaw(value); }
        }

        public class CenyDataTable : TabelaTypowana<CenyRow> { }
        public class CenyRow : WierszTypowany
        {
            internal CenyRow(DataRowBuilder rb) : base(rb) { }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
            public string NazwaCeny { get => Pole<string>(); set => Ustaw(value); }
            public decimal Cena { get => Pole<decimal>(); set => Ustaw(value); }
        }

        public class StanyDataTable : TabelaTypowana<StanyRow> { }
        public class StanyRow : WierszTypowany
        {
            internal StanyRow(DataRowBuilder rb) : base(rb) { }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
            public decimal Ilosc { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal Cena { get => Pole<decimal>(); set => Ustaw(value); }
        }
    }
}
