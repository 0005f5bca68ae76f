/*
 * Static entry points that prepare the ERP environment and then hand off to import, export,
 * planning, service-order and form routines in the referenced libraries. Most methods run in the
 * same order: Program.checkConfig, then Program.ERP.PolaczSql, then a single library call or
 * dialog. The two longer paths report on service orders. SynchronizujDokumentyZlecen resolves
 * order ids from one id or from a selection GUID, then generates warehouse documents for each
 * order in its own session. ImportZlecenSerwisowych records the qualifying remote rows before
 * running schema 17 and compares them with the result tables afterwards. Both build a text
 * summary, write it to the log on one line, and show it in a message box unless OptimaErp.Headless
 * is set.
 */
using DokumentLibraryCore;
using DokumentLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using System.Windows.Forms;

using System.Net.Http;

namespace optimaEdi
{
    public class OperacjeStarter
    {

        /// <summary>
        /// A kntId of 0 leaves the schema's contractor as it is; any other value is written into
        /// the schema row by DokumentZKolektora.
        /// </summary>
        public static void DokumentZKolektoraKnt(int kntId = 0)
        {
            Program.ERP.PolaczSql();
            // The default documents schema is passed on; DokumentZKolektora calls PolaczSql and
            // checkConfig again itself.
            DokumentZKolektora(dsSchematyImportu.getSchemat(dsSchematyImportu.SchematDomyslny.Dokumenty), kntId);
        }

        /// <summary>
        /// Variant for callers that already hold a session and a document object;
        /// DokumentZKolektora attaches both to the importer before the collector import runs.
        /// </summary>
        public static void DokumentZKolektoraObjekt(dynamic Sesja, dynamic dokument)
        {
            Program.ERP.PolaczSql();
            DokumentZKolektora(dsSchematyImportu.getSchemat(dsSchematyImportu.SchematDomyslny.Dokumenty), 0, Sesja, dokument);
        }

        /// <summary>
        /// A null schema makes this a silent no-op. A nonzero KntId is assigned to Isc_ImpKnt on
        /// the row object passed in, before the import reads it.
        /// </summary>
        public static void DokumentZKolektora(dsSchematyImportu.ImportSchematRow schemat, int KntId=0, dynamic Sesja=null, dynamic dok=null)
        {
            if (schemat != null)
            {
                if (KntId != 0)
                {
                    schemat.Isc_ImpKnt = KntId;
                }
                Program.ERP.PolaczSql();
                Program.checkConfig();
                dsDokumentOpt imp = new dsDokumentOpt();
                // The session and the document are attached only as a pair; if either one is null,
                // both are ignored and the import runs without them.
                if (Sesja != null && dok != null)
                {
                    imp.DokumentObj = dok;
                    imp.SesjaObj = Sesja;
                }
                imp.ImportKolektor(schemat, true, new dokForm());
            }
        }

        public void UruchomPlanowanie()
        {
            // Exceptions from login or planning are reported, and the finally block always logs
            // out.
            try
            {
                Log.LogAdd("Procesuje pliki!. logowanie Optima", 0);
                // LogIn is inside the try block, so a failed login is reported through
                // BladOperacji like a planning failure. LogOut in the finally block runs even when
                // the login itself failed.
                Program.ERP.LogIn();
                OperacjeStarter.Planuj();
            }
            catch (Exception ex)
            {
                OptimaErp.BladOperacji("Planowanie nie powiodło się: " + ex.Message, ex);
            }
            finally
            {
                Log.LogAdd("Wylogowanie optima");
                Program.ERP.LogOut();
            }


        }

        /// <summary>
        /// Unlike UruchomPlanowanie, this does not log in; it only opens the SQL connection before
        /// loading plan data.
        /// </summary>
        public static void Planuj()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            PlanForm plan = new PlanForm();
            dsSchematyImportu.ImportSchematRow sch = dsSchematyImportu.getSchematPlany();
            // The planning schema's pre-query runs on Erp.conn before the headers are read, so
            // whatever it prepares is visible to the header load.
            dsDokument.PreExecquteQuery(Erp.conn, sch.Isc_PreQuery);
            // Headers are loaded from a date PlanDniWstecz days before today, e.g. with
            // PlanDniWstecz = 7 and today being the 10th, loading starts from the 3rd.
            plan.dsPlanowanie1.getNagFromDataBase(Erp.conn, DateTime.Today.AddDays(-Properties.Settings.Default.PlanDniWstecz));
            // The dialog is modal, so Planuj returns only after the planning window closes.
            plan.ShowDialog();
        }

        /// <summary>
        /// Bulk sync odroczonych dokumentów magazynowych ze zleceń serwisowych.
        /// Zlecenia wskazane pojedynczo (ZlecId) albo zaznaczone bulkowo (zaznaczenia).
        /// Zwraca podsumowanie tekstowe przetworzonych zleceń.
        /// </summary>
        public static string SynchronizujDokumentyZlecen(int ZlecId, string zaznaczenia)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();

            // A nonzero ZlecId takes priority over the selection GUID.
            List<int> zlecIds = PobierzIdZlecen(ZlecId, zaznaczenia);
            if (zlecIds.Count == 0)
            {
                // With no orders, the method returns without writing to the log or showing a
                // message box.
                return "Nie wskazano zadnego zlecenia serwisowego.";
            }

            StringBuilder wynik = new StringBuilder();
            wynik.AppendLine("Generowanie dokumentow dla " + zlecIds.Count.ToString() + " zlecen:");
            foreach (int zlecenieId in zlecIds)
            {
                try
                {
                    // A new session is created for each order, and each iteration has its own
                    // try/catch, so a failure on one order does not stop the rest.
                    dynamic SesjaSync = Program.ERP.Login.CreateSession();
                    dynamic zlecenia = SesjaSync.CreateObject("CDN.SrsZlecenia", null);
                    // The collection is indexed with a filter string such as "SrZ_SrZId=42"; a
                    // null result is reported as not found and the loop moves on.
                    dynamic zlecenie = zlecenia["SrZ_SrZId=" + zlecenieId.ToString()];
                    if (zlecenie == null)
                    {
                        wynik.AppendLine("Zlecenie " + zlecenieId.ToString() + ": NIE ZNALEZIONO");
                        continue;
                    }
                    int podmiotTyp = 0;
                    int podmiotId = 0;
                    // Each property read is guarded separately; a failed read leaves 0 or an empty
                    // string, and those defaults are still passed to GenerujDokumentyMagazynowe.
                    try { podmiotTyp = (int)zlecenie.PodmiotTyp; } catch { }
                    try { podmiotId = (int)zlecenie.PodmiotId; } catch { }
                    string numerZlecenia = "";
                    try { numerZlecenia = (string)zlecenie.NumerPelny; } catch { }
                    wynik.AppendLine("Zlecenie " + zlecenieId.ToString() + " " + numerZlecenia + ":");
                    // The generated text is appended as returned, without adding a line break.
                    wynik.Append(dsCrmTaskOpt.GenerujDokumentyMagazynowe(SesjaSync, zlecenieId, podmiotTyp, podmiotId));
                }
                catch (Exception ex)
                {
                    // The exception is unwrapped to the innermost one, so the log and the summary
                    // show the root message rather than an outer wrapper.
                    while (ex.InnerException != null) { ex = ex.InnerException; }
                    Log.LogAdd("SynchronizujDokumentyZlecen: zlecenie " + zlecenieId.ToString() + " — " + ex.Message, 4);
                    wynik.AppendLine("Zlecenie " + zlecenieId.ToString() + ": BLAD — " + ex.Message);
                }
            }

            string podsumowanie = wynik.ToString();
            // Line breaks are replaced with " | " so the whole summary fits in one log entry.
            Log.LogAdd("SynchronizujDokumentyZlecen: " + podsumowanie.Replace(Environment.NewLine, " | "), 3);
            // In headless runs the message box is skipped, so nothing waits for user input; the
            // summary is still returned.
            if (!OptimaErp.Headless)
            {
                MessageBox.Show(podsumowanie, "Synchronizacja dokumentow zlecen");
            }
            return podsumowanie;
        }

        /// <summary>
        /// Ręczne uruchomienie importu zleceń serwisowych (ApiCrmTasks) oraz dokumentów magazynowych (ApiDocuments)
        /// spoza podzapytania CRM (schematy o id 17 i 16).
        /// </summary>
        public static string ImportZlecenSerwisowych()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();

            // Zlecenia serwisowe (schemat 17) zawsze; dodatkowo schemat z parametrem UruchomSchemat.
            // Każdy raportowany osobno, zlecenia najpierw.
            StanSchematu zlecenia = PrzygotujStanSchematu(17, "Zlecenia serwisowe",
                "dbo.ApiCrmTasks", "Id", "SyncInfo", "Optima: ");
            // Stays 0 when schema 17 is missing or the parameter is not a number, because TryParse
            // sets its out value to 0 on failure.
            int uruchomSchemat = 0;
            if (zlecenia.Schemat != null)
            {
                int.TryParse(dsCrmTaskOpt.ParametrSchematu(zlecenia.Schemat, "UruchomSchemat"), out uruchomSchemat);
            }
            // Only the value 16 gets a before-import snapshot; any other nonzero value is
            // summarised with a generic line.
            StanSchematu dokumenty = (uruchomSchemat == 16
                    ? PrzygotujStanSchematu(16, "Dokumenty", "dbo.ApiDocuments", "TrN_TrNID", "ErpNumberString", null)
                    : null);

            StringBuilder wynik = new StringBuilder();
            try
            {
                // Both snapshots are taken before this call, so IdPrzed reflects the state before
                // the import. A failure here is written into the summary, but the result tables
                // are still read afterwards, so rows from a partial import are counted.
                DokumentLibrary.UruchomSchemat.FunkcjaUruchomSchemat(17, false, false, true, true);
            }
            catch (Exception ex)
            {
                Log.LogAdd("ImportZlecenSerwisowych: blad uruchomienia schematow 17/" + uruchomSchemat.ToString() + ": " + ex.Message, 4);
                wynik.AppendLine("BLAD podczas importu — " + ex.Message);
                wynik.AppendLine();
            }

            // Service orders are reported first, then documents.
            DopiszWynikSchematu(zlecenia, wynik);
            if (dokumenty != null)
            {
                DopiszWynikSchematu(dokumenty, wynik);
            }
            else if (uruchomSchemat != 0)
            {
                // Reached when the parameter names a schema other than 16, for which no snapshot
                // was taken.
                wynik.AppendLine("Uruchomiono takze schemat " + uruchomSchemat.ToString()
                    + " (brak podsumowania liczbowego dla tego typu schematu).");
                wynik.AppendLine();
            }

            string podsumowanie = wynik.ToString();
            Log.LogAdd("ImportZlecenSerwisowych: " + podsumowanie.Replace(Environment.NewLine, " | "), 3);
            if (!OptimaErp.Headless)
            {
                MessageBox.Show(podsumowanie, "Import zlecen serwisowych");
            }
            return podsumowanie;
        }

        /// <summary>
        /// Stan schematu sprzed importu: id wierszy widoku zdalnego, które kwalifikują się do
        /// importu (po warunku schematu). Do określenia różnicy po imporcie,
        /// gdy sam schemat nie zwraca ilości zaimportowanych rekordów.
        /// </summary>
        private class StanSchematu
        {
            public string Nazwa;
            /// <summary>
            /// Table that is queried after the import to see which snapshot ids received an ErpId.
            /// </summary>
            public string TabelaWynikowa;
            /// <summary>
            /// Column name inserted into the result query and aliased as Numer, so both schemas
            /// read the same field.
            /// </summary>
            public string KolumnaNumeru;
            /// <summary>
            /// Prefix removed from reported numbers; null or empty turns the stripping off.
            /// </summary>
            public string PrefiksNumeru;
            public dsSchematyImportu.ImportSchematRow Schemat;
            /// <summary>
            /// Keys of the view rows that matched the schema's condition before the import; these
            /// are matched against the Id column of TabelaWynikowa.
            /// </summary>
            public List<int> IdPrzed = new List<int>();
            /// <summary>
            /// When not null, the summary shows only this text for the schema and the result query
            /// is skipped.
            /// </summary>
            public string Blad;
        }

        /// <summary>
        /// Read failures and a missing schema do not raise exceptions here; they are recorded in
        /// Blad and the state object is still returned.
        /// </summary>
        private static StanSchematu PrzygotujStanSchematu(int schematId, string nazwa,
            string tabelaWynikowa, string kolumnaKluczaWWidoku, string kolumnaNumeru, string prefiksNumeru)
        {
            StanSchematu stan = new StanSchematu
            {
                Nazwa = nazwa,
                TabelaWynikowa = tabelaWynikowa,
                KolumnaNumeru = kolumnaNumeru,
                PrefiksNumeru = prefiksNumeru
            };
            // When the schema is missing, Blad is set and no remote connection is opened.
            stan.Schemat = dsSchematyImportu.getSchemat(schematId);
            if (stan.Schemat == null)
            {
                stan.Blad = "nie znaleziono schematu o id " + schematId.ToString();
                return stan;
            }
            try
            {
                // Connects with the schema's own server, database and credentials; Erp.remoteConn
                // is the connection used by the command below.
                Erp.PolaczRemoteSql(stan.Schemat.Isc_Serwer, stan.Schemat.Isc_DB,
                    stan.Schemat.Isc_User, stan.Schemat.Isc_Passwd);
                // The condition is appended with " where " only when it is not blank. For example,
                // query "select * from v" with condition "Status=0" becomes "select * from v where
                // Status=0", so the base query must not contain its own WHERE when a condition is
                // set.
                string sql = stan.Schemat.Isc_ImpNagQuery
                    + (string.IsNullOrWhiteSpace(stan.Schemat.Isc_ImpNagCond) ? "" : " where " + stan.Schemat.Isc_ImpNagCond);
                using (SqlCommand cmd = new SqlCommand(sql, Erp.remoteConn))
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // A null key makes Convert.ToInt32 throw; the catch then sets Blad, and
                        // DopiszWynikSchematu ignores the partly filled list.
                        stan.IdPrzed.Add(Convert.ToInt32(rdr[kolumnaKluczaWWidoku]));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogAdd("ImportZlecenSerwisowych: blad odczytu kwalifikujacych sie rekordow (" + nazwa + "): " + ex.Message, 4);
                stan.Blad = "blad odczytu przed importem — " + ex.Message;
            }
            return stan;
        }

        /// <summary>
        /// Counts, among the snapshot ids, the result rows whose ErpId is nonzero. For example, 5
        /// ids with 3 nonzero ErpIds produce "do importu 5, zaimportowano 3".
        /// </summary>
        private static void DopiszWynikSchematu(StanSchematu stan, StringBuilder wynik)
        {
            if (stan.Blad != null)
            {
                wynik.AppendLine(stan.Nazwa + ": " + stan.Blad);
                wynik.AppendLine();
                return;
            }
            int zaimportowanych = 0;
            List<string> numery = new List<string>();
            // An empty snapshot skips the query, which also avoids building an invalid "IN ()"
            // list; the counts are then reported as 0 and 0.
            if (stan.IdPrzed.Count > 0)
            {
                try
                {
                    // The connection is opened again from the schema, because the import run in
                    // between may have used Erp.remoteConn for something else.
                    Erp.PolaczRemoteSql(stan.Schemat.Isc_Serwer, stan.Schemat.Isc_DB,
                        stan.Schemat.Isc_User, stan.Schemat.Isc_Passwd);
                    // The id list is built from the integers in the snapshot, so it contains only
                    // numbers separated by commas.
                    string sql = "SELECT Id, ErpId, " + stan.KolumnaNumeru + " AS Numer FROM " + stan.TabelaWynikowa
                        + " WHERE Id IN (" + string.Join(",", stan.IdPrzed) + ")";
                    using (SqlCommand cmd = new SqlCommand(sql, Erp.remoteConn))
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            // A null ErpId makes Convert.ToInt32 throw, which sends the whole
                            // schema to the read-error branch below.
                            if (Convert.ToInt32(rdr["ErpId"]) != 0)
                            {
                                zaimportowanych++;
                                // A value that is not a string, or is null, becomes an empty
                                // string.
                                string numer = rdr["Numer"] as string ?? "";
                                // For example, with prefix "Optima: " the value "Optima: ZS/15"
                                // becomes "ZS/15".
                                if (!string.IsNullOrEmpty(stan.PrefiksNumeru) && numer.StartsWith(stan.PrefiksNumeru))
                                {
                                    numer = numer.Substring(stan.PrefiksNumeru.Length);
                                }
                                // A blank number still counts as imported but is left out of the
                                // Numery line.
                                if (!string.IsNullOrWhiteSpace(numer))
                                {
                                    numery.Add(numer);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogAdd("ImportZlecenSerwisowych: blad odczytu wyniku importu (" + stan.Nazwa + "): " + ex.Message, 4);
                    // On a read error, the counts line is not written for this schema.
                    wynik.AppendLine(stan.Nazwa + ": BLAD odczytu wyniku — " + ex.Message);
                    wynik.AppendLine();
                    return;
                }
            }
            wynik.AppendLine(stan.Nazwa + ": do importu " + stan.IdPrzed.Count.ToString()
                + ", zaimportowano " + zaimportowanych.ToString() + ".");
            if (numery.Count > 0)
            {
                wynik.AppendLine("Numery: " + string.Join(", ", numery));
            }
            wynik.AppendLine();
        }

        /// <summary>
        /// Identyfikatory zleceń do przetworzenia: pojedyncze ZlecId (różne od 0) albo wszystkie
        /// zaznaczone w zaznaczeniu bulkowym (GUID = zaznaczenia).
        /// </summary>
        private static List<int> PobierzIdZlecen(int ZlecId, string zaznaczenia)
        {
            List<int> ids = new List<int>();

            // A nonzero id is returned alone and the selection is ignored.
            if (ZlecId != 0)
            {
                ids.Add(ZlecId);
                return ids;
            }

            if (string.IsNullOrWhiteSpace(zaznaczenia))
            {
                return ids;
            }

            // The GUID is passed as a parameter, and every row stored under that GUID adds one id.
            string sql = "SELECT RPZ2_GIDNumer FROM cdn.RptZaznaczenia2 WHERE RpZ2_GUID = @g";
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, Erp.conn))
                {
                    cmd.Parameters.AddWithValue("@g", zaznaczenia);
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            // GetInt32 needs a non-null int column; any failure falls into the
                            // catch below.
                            ids.Add(rdr.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller receives an empty or partial list; an
                // empty list shows up as the "no order indicated" message.
                Log.LogAdd("PobierzIdZlecen: blad odczytu zaznaczen — " + ex.Message, 4);
            }

            return ids;
        }

        public static void ZlecenieSerwisowe(int ZlcId, string znaczenia)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            InterwencjaForm.InterwencjaWyswietl(ZlcId, znaczenia);
        }

        public static bool WyslijSms(int ZlcId, bool potwierdzenie)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            // Returns whatever dsSerwis.wyslijSms reports.
            return dsSerwis.wyslijSms(ZlcId, potwierdzenie);
        }





        public static void UprawnieniaSerwisowe()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            // The database name is read through Program.ERP.Login, so this relies on that login
            // object being set.
            UprawnieniaForm.UruchomUprawnienia(Program.ERP.Login.Application.Configuration.Database);
        }

        public static void ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu r)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            dsKsiegowoscOpt impKs = new dsKsiegowoscOpt();
            // Any kind other than Dekrety runs the VAT register import.
            if (r == dsKsiegowosc.RodzajImportu.Dekrety)
            {
                impKs.importujDekrety();
            }
            else
            {
                impKs.importujRejestryVat();
            }
        }
        public static void SzybkiImportPlanow()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            dsDokumentOpt.importPlany();
        }
        public static void WydrukTrwale(int rok)
        {
            Program.checkConfig();
            // No SQL connection is opened here; the data is read from the clipboard for the given
            // year.
            dsTrwale dtw = new dsTrwale();
            dtw.getFromClipboard(rok);
        }


        public static void UruchomProcedure(string name, string parms)
        {
            // Unlike most entry points, this skips checkConfig and only opens the connection.
            Program.ERP.PolaczSql();
            Program.ERP.uruchmProcedure(name, parms);
        }




        public static void UruchomImportZOdleglejBazy(int schematId)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            // Zero keeps the default documents schema.
            dsSchematyImportu.ImportSchematRow schemat = schematId != 0 ? dsSchematyImportu.getSchemat(schematId) : dsSchematyImportu.getSchematDomyslny();
            dsDokumentOpt imp = new dsDokumentOpt();
            imp.importujZodleglejBazy(schemat, true, true, new dokForm(), new ImportZdalnyForm());

        }

        public static void realizujZamowienieNaKorekte(int TrNId, bool zatwierdz)
        {
            Program.checkConfig();
            dsDokumentOpt dok = new dsDokumentOpt();
            Program.ERP.PolaczSql();
            // TrNId 0 processes the list of corrections using an empty string filter instead of a
            // single document.
            if (TrNId != 0)
            {
                dok.ralizacjaKorektyZamowienia(false, Erp.conn, TrNId, zatwierdz);
            }
            else
            {
                dok.realizujListeKorektNaZamowienie(false, Erp.conn, "", zatwierdz);
            }
        }

        public static void pobierzIrealizujZamowienieKorekta()
        {
            Program.checkConfig();
            dsDokumentOpt dok = new dsDokumentOpt();
            Program.ERP.PolaczSql();
            // Fetches correction orders and fulfils them on the same Erp.conn connection.
            dok.pobierajZamowieniaKorektyIrealizuj(false, Erp.conn);

            
        }

        /// <summary>
        /// Eksportuje dokument do formatu PCM.
        /// </summary>
        /// <param name="TrNId">Id dokumentu do eksportu</param>
        /// <param name="showWindow">Czy okno dialogowe ma być pokazane</param>
        /// <param name="PriceId">Id cennika wybranego dla eksportu</param>
        /// <param name="katalog">Katalog exportu - wyczyść aby użyc z konfiguracji</param>
        public static void EksportDokPCM(int TrNId, int PriceId, bool showWindow,string katalog,string Zaznaczenia, bool MarkAsExported)
        {
            Program.checkConfig();
            dsDokument dok = new dsDokument();
            Program.ERP.PolaczSql();
            // Header and item queries come from the EDI schema, and the document is loaded with
            // the given price list and selection.
            dsSchematyImportu.ImportSchematRow schemat = dsSchematyImportu.getSchematEDI();
            dok.getFromDataBase(Erp.conn, TrNId, PriceId, Zaznaczenia, schemat.Isc_ImpNagQuery, schemat.Isc_ImpElemQuery);
            dokForm dform = new dokForm();
            dform.dsDokument1 = dok;
            if (showWindow)
            {
                dform.ShowDialog();
            }
            // With the window shown, a file is written only if the form sets zapisz; without the
            // window, it is always written.
            if (dform.zapisz || !showWindow)
            {
                string filename = katalog;
                // A blank or whitespace-only directory falls back to the configured ZrzutKatalog.
                if (filename.Trim().Length == 0)
                {
                    filename = Properties.Settings.Default.ZrzutKatalog;
                }
                // Slashes in the invoice number are replaced so it forms a single file name, e.g.
                // directory "D:\exp" and number "FA/12/A" give "D:\exp\Doc_FA_12_A.txt".
                filename = filename + "\\Doc_" + dok.InvoiceNumber.Replace("/", "_") + ".txt";
                dok.savePCMFormat(filename, MarkAsExported);
            }
        }




        public static void EksportNaWage()
        {
            Program.ERP.PolaczSql();
            DokumentLibrary.TowaryNaWageForm nwg = new DokumentLibrary.TowaryNaWageForm();
            // No checkConfig is called before the scale export window opens.
            nwg.ShowDialog();
        }




        public static void EksportTowarow(int MagId, int priceId, int groupId, int packageSize, bool rotated)
        {
            Program.checkConfig();
            dsTowary dtow = new dsTowary();
            Program.ERP.PolaczSql();
            dtow.getFromDataBase(Erp.conn,MagId,priceId,groupId, false, rotated);
            TowaryForm tform = new TowaryForm();
            tform.dsTowary1 = dtow;
            // Items are sent to the collector in packages of packageSize only after the user
            // confirms in the form.
            tform.ShowDialog();
            if (tform.zapisz)
            {
                dtow.SendToKolektor(packageSize);
            }
        }
        /// <summary>
        /// Pokazuje okno z zestawieniami księgowymi.
        /// </summary>
        public static void ZestawieniaKsiegowe()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            DokumentLibrary.ZestawienieKsiegoweForm zk = new DokumentLibrary.ZestawienieKsiegoweForm();
            // Show is non-modal, so this method returns right away, unlike the ShowDialog calls
            // elsewhere.
            zk.Show();
        }
        public static void ImportEdi()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            dsPobieraniePlikow dbp = new dsPobieraniePlikow();

            try
            {
                dsDokumentOpt imp = new dsDokumentOpt();
                // The EDI automatic processing gets a new document form for each run.
                imp.ProcesujAutomat(true, new dokForm());

            }
            catch (Exception e)
            {
                // The console shows the inner exception message when there is one. BladOperacji
                // receives the same message together with the full exception.
                if (e.InnerException != null)
                {
                    Console.WriteLine("Błąd: " + e.InnerException.Message);
                }
                else
                {
                    Console.WriteLine("Błąd: " + e.Message);
                }
                OptimaErp.BladOperacji("Import EDI nie powiódł się: " + (e.InnerException ?? e).Message, e);
            }
        }




        public static void UruchomImportDelegacji(String FileName="")
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            // An empty file name falls back to a fixed local CSV path.
            if (FileName == "")
            {
                FileName = @"C:\chwila\dlg.csv";
            }
            // The delegation schema is looked up by default mechanism and schema type on Erp.conn;
            // when none is found, nothing runs.
            var sch = dsSchematyImportu.getSchemat(dsSchematyImportu.SchematDomyslny.Mechanizmy, dsSchematyImportu.RodzajSchematu.ImportDelegacji, Erp.conn);
            if (sch != null)
            {
                Erp.ERP.uruchomSchemat(sch, new dokForm(), new ImportZdalnyForm(),false, false, true, false, FileName);
            }
        }




        public static void UruchomImportUmowyZlecenia(String fileName,int Miesiac)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            dsPracownicyOpt prc = new dsPracownicyOpt();
            // The file and month are passed unchanged to the employee import.
            prc.UruchomImportUmowyZlecenia(fileName, Miesiac);
        }

        public static void UruchomImportDodatkow(String fileName,int LpId,int DodatekId)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            dsPracownicyOpt prc = new dsPracownicyOpt();
            // The file and both ids are passed unchanged to the allowance import.
            prc.UruchomImportDodatkow(fileName, LpId, DodatekId);
        }
        /// <summary>
        /// Uruchamia okno rozliczenia produkcji dla konkretnego dokumentu PRZYJECIE.
        /// </summary>
        /// <param name="PrzyjecieId">Identyfikator dokumentu PRZYJECIE z modułu MG.</param>
        public static void UruchomRozliczenieProdukcji(int PrzyjecieId)
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            // The receipt document id is passed on to the production settlement window.
            ProdukcjaForm.UruchomRozliczenieProdukcji(PrzyjecieId);
        }

        public static void UruchomOperacjeKompletacja()
        {
            Program.checkConfig();
            Program.ERP.PolaczSql();
            ZmianyKompletacjiForm fmr = new ZmianyKompletacjiForm();
            // The kit-change window is modal and is created fresh on each call.
            fmr.ShowDialog();
        }

    }
}
