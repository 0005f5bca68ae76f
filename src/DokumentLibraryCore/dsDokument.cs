/*
 * Carries one trade document between sources and the ERP: header values live in public fields,
 * positions in Elements, and further tables match the correction SQL texts kept here. Three import
 * paths each fill a document, optionally show it in dokForm, then call the virtual saveToERP: a
 * schema source row (importujWiersz), collector text files (ImportKolektor) and EDI XML files
 * (ProcesujAutomat). Export goes the other way, with getFromDataBase filling the document from ERP
 * queries and savePCMFormat writing it out. ERP-facing members here only return errors, nulls or
 * empty results, so real saving needs a derived class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // dsDokument (base of optimaEdi.dsDokumentOpt)
    public class dsDokument : ZbiorTypowany
    {
        /// <summary>
        /// Parameterless constructor; the base getNewDoc uses it to create a fresh document per
        /// imported row or file.
        /// </summary>
        public dsDokument() { }

        // header values (seller / invoice); Id = wiersz źródła (dbo.ApiDocuments.Id) albo dokument ERP (eksport)
        public int Id;
        /// <summary>
        /// Header strings start empty and keep that value when wczytajNaglowek meets a missing
        /// column or DBNull, so they stay non-null after loading.
        /// </summary>
        public string InvoiceNumber = "";
        public int SellerId;
        public string SellerTaxID = "";
        public string SellerName = "";
        public string SellerILN = "";
        public string SellerCode = "";
        public string SellerAccountNumber = "";
        public string SellerStreetAndNumber = "";
        public string SellerPostalCode = "";
        public string SellerCountry = "";
        public string SellerCityName = "";

        // SQL korekt zamówień (baza ERP): zamówienie = dokument 308; korekta faktury ma TrN_ZwrId = faktura i Lp pozycji faktury
        /// <summary>Usuwa wiersze CDN.KorektyZamowien bez zamówienia lub bez korekty.</summary>
        public string porzadkujZamowieniaNaKorekte = "DELETE FROM CDN.KorektyZamowien WHERE NOT EXISTS (SELECT 1 FROM CDN.TraNag WHERE TrN_TrNId = Kzm_TrNId)"
            + " OR NOT EXISTS (SELECT 1 FROM CDN.TraNag WHERE TrN_TrNId = Kzm_KorId)";
        /// <summary>Zamówienia z ilością do korekty; COND = dodatkowy warunek (" and ...").</summary>
        public string getListaZamowieniaNaKorekte = "SELECT TrN_TrNId FROM CDN.TraNag WHERE TrN_TypDokumentu = 308 AND TrN_Anulowany = 0 COND"
            + " AND EXISTS (SELECT 1 FROM CDN.TraElem WHERE TrE_TrNId = TrN_TrNId AND TrE_Ilosc >"
            + " ISNULL((SELECT SUM(Kzm_Ilosc) FROM CDN.KorektyZamowien WHERE Kzm_TrEId = TrE_TrEId), 0)) ORDER BY TrN_TrNId";
        /// <summary>Pozycje zamówienia z TrE_DoKorekty = ilość - skorygowano; dopisywane " and TrE_TrNId =N".</summary>
        public string getZamowienieKorekta = "SELECT TrN_TrNId, TrN_NumerPelny, TrN_PodId, TrN_MagZrdId, TrE_TrEId, TrE_TwrId,"
            + " TrE_Ilosc - ISNULL((SELECT SUM(Kzm_Ilosc) FROM CDN.KorektyZamowien WHERE Kzm_TrEId = TrE_TrEId), 0) AS TrE_DoKorekty"
            + " FROM CDN.TraNag JOIN CDN.TraElem ON TrE_TrNId = TrN_TrNId WHERE TrN_Anulowany = 0";
        /// <summary>Pozycje faktury z TrE_DoKorekty = -(ilość po wcześniejszych korektach); dopisywane " and TrE_TrNId = N".</summary>
        public string getFakturaPozycjeDoKorekty = "SELECT f.TrE_Lp, f.TrE_TwrId, -(f.TrE_Ilosc + ISNULL((SELECT SUM(k.TrE_Ilosc) FROM CDN.TraElem k"
            + " JOIN CDN.TraNag kn ON kn.TrN_TrNId = k.TrE_TrNId WHERE kn.TrN_ZwrId = f.TrE_TrNId AND k.TrE_Lp = f.TrE_Lp), 0)) AS TrE_DoKorekty"
            + " FROM CDN.TraElem f WHERE f.TrE_Ilosc > 0";

        // tables
        public ElementsDataTable Elements { get; } = new ElementsDataTable();
        /// <summary>
        /// Shape of getListaZamowieniaNaKorekte results, a single order id column; that SQL still
        /// contains the literal placeholder COND, which has to be replaced (by an extra condition
        /// or an empty string) before it can run.
        /// </summary>
        public ListaTrnDataTable ListaTrn { get; } = new ListaTrnDataTable();
        /// <summary>
        /// Matches getZamowienieKorekta columns: an order line of 10 with corrections summing 4
        /// gives TrE_DoKorekty 6, and the list query includes that order because 10 &gt; 4.
        /// </summary>
        public KorektaZamowieniaDataTable KorektaZamowienia { get; } = new KorektaZamowieniaDataTable();
        public FakturyDataTable Faktury { get; } = new FakturyDataTable();
        /// <summary>
        /// Matches getFakturaPozycjeDoKorekty columns: an invoice line of 5 whose earlier
        /// corrections total -2 gives TrE_DoKorekty -(5 + -2) = -3.
        /// </summary>
        public FsDoKorektyDataTable FsDoKorekty { get; } = new FsDoKorektyDataTable();

        /// <summary>Wykonuje zapytanie (np. Isc_PreQuery schematu); puste pomija.</summary>
        public static void PreExecquteQuery(SqlConnection conn, string query)
        {
            // Null, empty or whitespace-only text returns before logging or touching the
            // connection.
            if (string.IsNullOrWhiteSpace(query)) return;
            Log.LogAdd("Zapytanie wstępne: " + query, 5);
            // The affected-row count is ignored; SQL errors propagate to the caller.
            using (var cmd = new SqlCommand(query, conn)) cmd.ExecuteNonQuery();
        }

        /// <summary>Pola nagłówka z kolumn wiersza o tych samych nazwach.</summary>
        public void wczytajNaglowek(DataRow zrodlo)
        {
            // Walks the public instance fields of dsDokument (typeof, not the runtime type), so
            // fields added by a derived class are never filled, while the public SQL text fields
            // are filled too if a column bears their name. A value "123" for SellerId becomes 123
            // via invariant Convert.ChangeType; an unconvertible value throws.
            foreach (FieldInfo f in typeof(dsDokument).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (zrodlo.Table.Columns.Contains(f.Name) && zrodlo[f.Name] != DBNull.Value)
                    f.SetValue(this, Convert.ChangeType(zrodlo[f.Name], f.FieldType, CultureInfo.InvariantCulture));
        }

        static DataTable czytaj(SqlConnection conn, string sql, params object[] parametry)
        {
            var t = new DataTable();
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < parametry.Length; i += 2) cmd.Parameters.AddWithValue((string)parametry[i], parametry[i + 1]);
                using (var da = new SqlDataAdapter(cmd)) da.Fill(t);
            }
            return t;
        }

        /// <summary>
        /// Import dokumentu z wiersza źródła schematu (wołany przez Erp.uruchomSchemat): nagłówek z wiersza, pozycje z
        /// Isc_ImpElemQuery where Isc_ImpElemCond (parametr @Id = Id wiersza); dokForm: pokaż przed zapisem.
        /// </summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo, DokumentLibrary.dokForm dokForm)
        {
            // getNewDoc lets a derived class supply its own type so saveToERP reaches the
            // override; a fresh instance per row keeps earlier rows' header and positions out.
            dsDokument dok = getNewDoc();
            dok.wczytajNaglowek(zrodlo);
            foreach (DataRow r in schemat.CzytajElementy(dok.Id).Rows)
                dok.Elements.Wczytaj(r);
            // Without a form the document is saved at once; with one, closing it without zapisz
            // set returns an error result and skips the save.
            if (dokForm != null)
            {
                dokForm.dsDokument1 = dok;
                dokForm.ShowDialog();
                if (!dokForm.zapisz) return new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = "Dokument nie zapisany przez użytkownika" };
            }
            dsSchematyImportu.ImportResoult wynik = dok.saveToERP(false, schemat);
            // A CRM task is attempted only after a successful save for schemas whose third
            // parameter starts with "CRM:"; its failure is only logged and the success result is
            // still returned.
            if (wynik.ErrStatus == 0 && schemat.Isc_Parm3.StartsWith("CRM:"))
            {
                try { dok.addCRMTask(false, new List<dsSchematyImportu.ImportResoult> { wynik }, schemat); }
                catch (Exception ex) { Log.LogAdd("Nie dodano zadania CRM do dokumentu " + wynik.Numer + ": " + ex.Message, 4); }
            }
            return wynik;
        }

        /// <summary>Dokument ERP do eksportu: nagłówek z nagQuery, pozycje z elemQuery (parametry @TrNId, @PriceId, @Zaznaczenia).</summary>
        public void getFromDataBase(SqlConnection conn, int trnId, int priceId, string zaznaczenia, string nagQuery, string elemQuery)
        {
            // Id is set before querying so savePCMFormat later passes this document id as @Id and
            // @ErpId.
            Id = trnId;
            // One parameter array serves both queries, so each may use any of the three names; a
            // null selection becomes an empty string so the parameter still has a value.
            object[] p = { "@TrNId", trnId, "@PriceId", priceId, "@Zaznaczenia", zaznaczenia ?? "" };
            DataTable nag = czytaj(conn, nagQuery, p);
            // With no header row the header fields keep whatever this instance already held,
            // whereas positions are always cleared and reloaded.
            if (nag.Rows.Count > 0) wczytajNaglowek(nag.Rows[0]);
            Elements.Clear();
            foreach (DataRow r in czytaj(conn, elemQuery, p).Rows) Elements.Wczytaj(r);
        }

        /// <summary>
        /// Plik PCM: wiersz NAG;numer;NIP;GLN;kod;nazwa, potem wiersz POZ;lp;EAN;kod;nazwa;jm;ilość;cena netto;VAT na pozycję.
        /// markAsExported: Isc_PostQuery schematu EDI na bazie ERP (@Id = dokument, @Numer = plik).
        /// </summary>
        public void savePCMFormat(string fileName, bool markAsExported)
        {
            // Backslashes become the platform separator, so a Windows-style path such as
            // dir\file.txt also works where the separator is a slash.
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            var linie = new List<string> { string.Join(";", "NAG", InvoiceNumber, SellerTaxID, SellerILN, SellerCode, SellerName) };
            int lp = 0;
            // Positions are numbered from 1 in Elements order; numbers use invariant culture, so a
            // quantity of 2.5 is written as 2.5, never 2,5, whatever the machine locale.
            foreach (ElementsRow e in Elements.Rows)
                linie.Add(string.Join(";", "POZ", ++lp, e.EAN, e.Code, e.Name, e.UnitOfMeasure, e.InvoiceQuantity.ToString(CultureInfo.InvariantCulture),
                    e.InvoiceUnitNetPrice.ToString(CultureInfo.InvariantCulture), e.TaxRate.ToString(CultureInfo.InvariantCulture)));
            // Overwrites an existing file of the same name.
            File.WriteAllLines(fileName, linie);
            Log.LogAdd("Zapisano plik " + fileName, 3);
            // The post-query runs on the ERP connection only when marking is requested and the EDI
            // schema has a non-blank Isc_PostQuery; @Id and @ErpId both get Id, @Status 0, @Blad
            // an empty string, and any returned rows are discarded.
            dsSchematyImportu.ImportSchematRow schemat = dsSchematyImportu.getSchematEDI();
            if (markAsExported && schemat != null && !string.IsNullOrWhiteSpace(schemat.Isc_PostQuery))
                czytaj(Erp.conn, schemat.Isc_PostQuery, "@Id", Id, "@ErpId", Id, "@Numer", fileName, "@Status", 0, "@Blad", "");
        }

        /// <summary>
        /// Import dokumentów schematu z bazy integracyjnej (Erp.uruchomSchemat), wynik każdego wiersza zapisany w źródle.
        /// pokazListe: wiersze do wyboru w importForm; pokazDokument: dokument w dokForm przed zapisem (oba poza trybem bez okien).
        /// </summary>
        public void importujZodleglejBazy(dsSchematyImportu.ImportSchematRow schemat, bool pokazListe, bool pokazDokument, DokumentLibrary.dokForm dokForm, DokumentLibrary.ImportZdalnyForm importForm)
        {
            // In headless mode both the row list and the document preview are forced off, whatever
            // the caller asked for.
            bool okna = !optimaEdi.OptimaErp.Headless;
            Erp.ERP.uruchomSchemat(schemat, dokForm, importForm, pokazListe && okna, pokazDokument && okna, true, true);
        }

        /// <summary>
        /// Dokumenty z plików kolektora (katalog z ustawienia KolektorKatalog, poza Towary_*; plik = dokument, wiersz = kod lub EAN;ilość),
        /// zapisane schematem; plik zaimportowany (lub pusty) przeniesiony do podkatalogu Zaimportowane.
        /// </summary>
        public void ImportKolektor(dsSchematyImportu.ImportSchematRow schemat, bool loguj, DokumentLibrary.dokForm dokForm)
        {
            string katalog = optimaEdi.Properties.Settings.Default.KolektorKatalog;
            // A blank setting or missing directory only logs and returns; no file is touched.
            if (string.IsNullOrWhiteSpace(katalog) || !Directory.Exists(katalog)) { Log.LogAdd("Brak katalogu kolektora: " + katalog, 4); return; }
            // Pliki towarów wysłane na kolektor (dsTowary.SendToKolektor) nie są dokumentami.
            foreach (string plik in Directory.GetFiles(katalog).Where(f => !Path.GetFileName(f).StartsWith("Towary_")).OrderBy(f => f))
            {
                // Elements is reused for every file on this instance, so it is cleared first;
                // header fields are not reset between files.
                Elements.Clear();
                foreach (string linia in File.ReadAllLines(plik))
                {
                    // Fields split on semicolon or tab: "12345678;2,5" gives EAN 12345678 and
                    // quantity 2.5, while "ABC-1" alone gives code ABC-1 and quantity 1.
                    string[] pola = linia.Split(';', '\t');
                    // Lines with a blank first field are skipped, which also keeps an empty string
                    // away from the all-digit test.
                    if (pola[0].Trim().Length == 0) continue;
                    ElementsRow e = Elements.NowyWiersz();
                    string kod = pola[0].Trim();
                    // An all-digit code is taken as EAN, anything else as the item code; only one
                    // of the two is set.
                    if (kod.All(char.IsDigit)) e.EAN = kod; else e.Code = kod;
                    // A comma decimal is turned into a point before invariant parsing; an
                    // unparsable quantity throws out of this method and stops the remaining files.
                    e.InvoiceQuantity = pola.Length > 1 ? decimal.Parse(pola[1].Trim().Replace(',', '.'), CultureInfo.InvariantCulture) : 1;
                    Elements.Dodaj(e);
                }
                // An empty file is logged and moved; a failed or cancelled import leaves the file
                // in place for a later run, a successful one moves it; headless mode passes no
                // form.
                if (Elements.Count == 0) Log.LogAdd("Pusty plik kolektora " + plik, 3);
                else if (!importujPlik(plik, schemat, loguj, optimaEdi.OptimaErp.Headless ? null : dokForm)) continue;
                przeniesZaimportowany(plik);
            }
        }

        /// <summary>
        /// Dokumenty z plików EDI pobranych do katalogu roboczego (dsPobieraniePlikow): plik = XML zbioru dsDokument
        /// (Dokument/Naglowek z polami nagłówka, Dokument/Elements z pozycjami), zapisany schematem EDI.
        /// </summary>
        public void ProcesujAutomat(bool loguj, DokumentLibrary.dokForm dokForm)
        {
            // Files come from the download working folder and are saved with the EDI schema;
            // without that schema or folder nothing is processed.
            dsSchematyImportu.ImportSchematRow schemat = dsSchematyImportu.getSchematEDI();
            string katalog = DokumentLibrary.dsPobieraniePlikow.KatalogRoboczy;
            if (schemat == null || !Directory.Exists(katalog)) { Log.LogAdd("Brak schematu EDI lub plików do importu", 4); return; }
            foreach (string plik in Directory.GetFiles(katalog).OrderBy(f => f))
            {
                // A new document per file keeps one file's data out of the next.
                dsDokument dok = getNewDoc();
                // Any read error logs the file as faulty and skips it without moving, so it is
                // tried again on the next run.
                try
                {
                    // A zero-length file is moved to Zaimportowane without parsing.
                    if (new FileInfo(plik).Length == 0) { Log.LogAdd("Pusty plik EDI " + plik, 3); przeniesZaimportowany(plik); continue; }
                    // IgnoreSchema loads only elements matching tables already defined in the
                    // document, such as Elements, so the file is read again into a plain DataSet
                    // whose inferred schema yields a Naglowek table.
                    dok.ReadXml(plik, XmlReadMode.IgnoreSchema);
                    DataSet nag = new DataSet();
                    nag.ReadXml(plik);
                    // Only the first Naglowek row is used; a Naglowek table with no rows throws
                    // and is handled as a faulty file.
                    if (nag.Tables.Contains("Naglowek")) dok.wczytajNaglowek(nag.Tables["Naglowek"].Rows[0]);
                }
                catch (Exception ex) { Log.LogAdd("Błędny plik EDI " + plik + ": " + ex.Message, 4); continue; }
                // Unlike the collector path, importujPlik gets no form here, so EDI documents are
                // saved without preview.
                if (dok.Elements.Count == 0) Log.LogAdd("Dokument EDI bez pozycji " + plik, 3);
                else if (!dok.importujPlik(plik, schemat, loguj, null)) continue;
                przeniesZaimportowany(plik);
            }
        }

        /// <summary>
        /// Shows the document when a form is given, saves it, records and logs the result, and
        /// returns true only for ErrStatus 0; false leaves the caller's file unmoved.
        /// </summary>
        bool importujPlik(string plik, dsSchematyImportu.ImportSchematRow schemat, bool loguj, DokumentLibrary.dokForm dokForm)
        {
            if (dokForm != null)
            {
                dokForm.dsDokument1 = this;
                dokForm.ShowDialog();
                // A cancelled dialog returns false before any result is recorded or logged.
                if (!dokForm.zapisz) return false;
            }
            dsSchematyImportu.ImportResoult wynik;
            // An exception from the save becomes an error result, so one bad document does not
            // stop the file loop.
            try { wynik = saveToERP(loguj, schemat); }
            catch (Exception ex) { wynik = new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = ex.Message }; }
            Erp.ERP.dodajWynik(schemat, 0, wynik);
            Log.LogAdd("Plik " + Path.GetFileName(plik) + ": " + (wynik.ErrStatus == 0 ? "dokument " + wynik.Numer : "błąd " + wynik.ErrMsg), wynik.ErrStatus == 0 ? 3 : 4);
            return wynik.ErrStatus == 0;
        }

        static void przeniesZaimportowany(string plik)
        {
            // The target is a Zaimportowane folder beside the source file, created when missing.
            string cel = Path.Combine(Path.GetDirectoryName(plik), "Zaimportowane");
            Directory.CreateDirectory(cel);
            // The name gets a local-time prefix to the second, so repeated same-named files
            // usually don't clash; two of them in the same second make File.Move throw.
            File.Move(plik, Path.Combine(cel, DateTime.Now.ToString("yyyyMMddHHmmss_") + Path.GetFileName(plik)));
        }

        // virtual members overridden in optimaEdi.dsDokumentOpt
        public virtual dsDokument getNewDoc() => new dsDokument();
        /// <summary>Korekty zamówień schematu: tylko w klasie ERP (dsDokumentOpt).</summary>
        public virtual void realizujListeKorektNaZamowienie(bool loguj, SqlConnection conn, dsSchematyImportu.ImportSchematRow schemat)
            => Log.LogAdd("Korekty zamówień nieobsługiwane", 4);
        /// <summary>Zapis dokumentu w ERP: tylko w klasie ERP (dsDokumentOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveToERP(bool loguj, dsSchematyImportu.ImportSchematRow schemat)
            => new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = "Zapis dokumentów nieobsługiwany" };
        /// <summary>
        /// The base version creates nothing and returns an empty result.
        /// </summary>
        public virtual dsSchematyImportu.ImportResoult addCRMTask(bool loguj, List<dsSchematyImportu.ImportResoult> list, dsSchematyImportu.ImportSchematRow schemat)
            => new dsSchematyImportu.ImportResoult();
        // Operacje modułów integracji (Easyship, sklepy): bez ERP nic nie tworzą ani nie znajdują
        public virtual dsSchematyImportu.ImportResoult utworzDokumentZRealizacji(int zrodloTrNId, IList<Easyship.EasyshipRealizacja> realizacja, dsSchematyImportu.ImportSchematRow schemat)
            => new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = "Realizacja dokumentów nieobsługiwana" };
        public virtual dsSchematyImportu.ImportResoult utworzDokumentZZamowieniaZewnetrznego(Integracje.ZamowienieZewnetrzne zam, dsSchematyImportu.ImportSchematRow schemat)
            => new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = "Zamówienia zewnętrzne nieobsługiwane" };
        /// <summary>
        /// Null means no document found; the foreign-number lookup below behaves the same way.
        /// </summary>
        public virtual (int erpId, string numer)? znajdzDokumentZeZrodla(int zrodloErpId, int typDocelowy) => null;
        public virtual (int, string)? znajdzDokumentPoNumerzeObcym(string numerObcy, int typ) => null;
        /// <summary>
        /// Does nothing in this class.
        /// </summary>
        public virtual void zapiszNumerListu(int erpId, int? dokumentPochodnyId, string nrListu, string trackingUrl) { }
        /// <summary>
        /// False here, matching pobierzPlikDokumentu returning null.
        /// </summary>
        public virtual bool ObslugujePlikDokumentu => false;
        public virtual byte[] pobierzPlikDokumentu(int erpId) => null;
        /// <summary>
        /// Returns a status carrying only the requested id.
        /// </summary>
        public virtual Integracje.StatusDokumentuErp pobierzStatusDokumentu(int erpId) => new Integracje.StatusDokumentuErp { ErpId = erpId };

        // ---- typed rows / tables
        public class ElementsDataTable : TabelaTypowana<ElementsRow> { }
        /// <summary>
        /// Positions used by every import path and by the PCM writer; collector files set only EAN
        /// or Code plus the quantity.
        /// </summary>
        public class ElementsRow : WierszTypowany
        {
            internal ElementsRow(DataRowBuilder rb) : base(rb) { }
            public string EAN { get => Pole<string>(); set => Ustaw(value); }
            public string Code { get => Pole<string>(); set => Ustaw(value); }
            public int OptimaId { get => Pole<int>(); set => Ustaw(value); }
            public string OptimaKod { get => Pole<string>(); set => Ustaw(value); }
            public string Name { get => Pole<string>(); set => Ustaw(value); }
            public decimal TaxRate { get => Pole<decimal>(); set => Ustaw(value); }
            public string UnitOfMeasure { get => Pole<string>(); set => Ustaw(value); }
            public decimal InvoiceQuantity { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal InvoiceUnitNetPrice { get => Pole<decimal>(); set => Ustaw(value); }
        }

        public class ListaTrnRow : WierszTypowany
        {
            internal ListaTrnRow(DataRowBuilder rb) : base(rb) { }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
        }
        public class ListaTrnDataTable : TabelaTypowana<ListaTrnRow> { }

        public class KorektaZamowieniaRow : WierszTypowany
        {
            internal KorektaZamowieniaRow(DataRowBuilder rb) : base(rb) { }
            public string TrN_NumerPelny { get => Pole<string>(); set => Ustaw(value); }
            public int TrN_PodId { get => Pole<int>(); set => Ustaw(value); }
            public int TrN_MagZrdId { get => Pole<int>(); set => Ustaw(value); }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
            public int TrE_TrEId { get => Pole<int>(); set => Ustaw(value); }
            public int TrE_TwrId { get => Pole<int>(); set => Ustaw(value); }
            public double TrE_DoKorekty { get => Pole<double>(); set => Ustaw(value); }
        }
        public class KorektaZamowieniaDataTable : TabelaTypowana<KorektaZamowieniaRow> { }

        public class FakturyRow : WierszTypowany
        {
            internal FakturyRow(DataRowBuilder rb) : base(rb) { }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
            public string TrN_NumerPelny { get => Pole<string>(); set => Ustaw(value); }
        }
        public class FakturyDataTable : TabelaTypowana<FakturyRow> { }

        public class FsDoKorektyRow : WierszTypowany
        {
            internal FsDoKorektyRow(DataRowBuilder rb) : base(rb) { }
            public int TrE_TwrId { get => Pole<int>(); set => Ustaw(value); }
            public int TrE_Lp { get => Pole<int>(); set => Ustaw(value); }
            public double TrE_DoKorekty { get => Pole<double>(); set => Ustaw(value); }
            /// <summary>
            /// TrE_IloscKorektaProp has no matching column in getFakturaPozycjeDoKorekty.
            /// </summary>
            public double TrE_IloscKorektaProp { get => Pole<double>(); set => Ustaw(value); }
        }
        public class FsDoKorektyDataTable : TabelaTypowana<FsDoKorektyRow> { }
    }
}
