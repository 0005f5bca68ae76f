/*
 * Adds one cash operation to the ERP as a cash/bank entry and returns the new entry's ID and full
 * number. The entry is attached to a report on the same cash register. An SQL lookup picks an
 * existing report whose period covers the operation's date; if none is found, a new one-day report
 * is created. The ERP session in Sesja is kept between calls and is created on first use. Any
 * failure is logged and drops that session, so the next call logs in again.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using DokumentLibrary;
using Microsoft.Data.SqlClient;
using System.Data;
using dsKsi = DokumentLibraryCore.dsKsi;
using dsSchematyImportu = DokumentLibraryCore.dsSchematyImportu;
using ImportSchematRow = DokumentLibraryCore.dsSchematyImportu.ImportSchematRow;
using ImportResoult = DokumentLibraryCore.dsSchematyImportu.ImportResoult;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace optimaEdi
{
    public partial class dsKsiOpt : dsKsi
    {
        /// <summary>
        /// The result starts as ID 0 and an empty number, and only a call that reaches the end
        /// replaces them. A failed import therefore still returns a result, with those empty
        /// values, rather than throwing.
        /// </summary>
        public override ImportResoult saveCashToERP(CashOperationsRow row, ImportSchematRow schemat)
        {

            Log.LogAdd("uruchomSchemat dsKsi saveCashToERP");
    
            var resoult = "";
            var externalId = 0;

            try
            {
                // The session is created only after the ERP login. The catch block below sets it
                // back to null, so the next call after a failure starts a new session.
                if (Sesja == null)
                {
                    Erp.ERP.LogIn();
                    Sesja = Program.ERP.Login.CreateSession();
                }
                dynamic Rejestr = Sesja.CreateObject("CDN.ZapisyKB", (object)null);
                dynamic RejestrRaport = Sesja.CreateObject("CDN.RaportyKB", (object)null);
                dynamic Pozycja = Rejestr.AddNew((object)null);
                // Apostrophes are doubled so the code stays inside the quoted filter value. A null
                // code is searched for as an empty symbol.
                dynamic Rachunek = Sesja.CreateObject("CDN.Rachunki", "BRa_Symbol = '" + (row.CashRegistryCode ?? "").Replace("'", "''") + "'");
                Pozycja.Rachunek = Rachunek;


                int RaportId = 0;
                // If the connection cannot be opened, the operation fails rather than skip the lookup
                // and create a second report for the day.
                if (Erp.conn.State != ConnectionState.Open)
                    Erp.conn.Open();
                if (Erp.conn.State == ConnectionState.Open)
                {
                    // A report matches when it opened on or before the row date and closes on or
                    // after it. A report with no close date counts as closing ten years from now.
                    // Example: a report opened on the 1st and still open matches a row dated the
                    // 5th.
                    string sprRaport = " select BRp_BRpID from CDN.BnkRaporty " +
                        " JOIN CDN.BnkRachunki ON BRp_BRaID = BRa_BRaID and BRa_Symbol = @Symbol" +
                        " where BRp_DataDok<=@DateFrom and ISNULL(BRp_DataZam, DATEADD(year,10, CURRENT_TIMESTAMP))>= @DateTo";
                    Console.WriteLine("Szukam Duplikatów.1: " + sprRaport);
                    SqlCommand command = new SqlCommand(sprRaport, Erp.conn);
                    SqlParameter par = new SqlParameter("@DateFrom", SqlDbType.DateTime);
                    par.Value = row.Date;
                    command.Parameters.Add(par);
                    par = new SqlParameter("@DateTo", SqlDbType.DateTime);
                    par.Value = row.Date;
                    command.Parameters.Add(par);
                    par = new SqlParameter("@Symbol", row.CashRegistryCode);
                    command.Parameters.Add(par);
                    // When there is no row, ExecuteScalar returns null and RaportId stays 0,
                    // which means "create a report"; a failing lookup fails the operation.
                    String findeRaport = command.ExecuteScalar()?.ToString();
                    if (findeRaport != null)
                    {
                        // If several reports match, ExecuteScalar takes only the first column of
                        // the first row.
                        RaportId = Int32.Parse(findeRaport);
                        Console.WriteLine("Znalazłem Raport  " + findeRaport);
                    }
                }
                dynamic comOptimaRaport = null;
                if (RaportId == 0)
                {
                    // A new report opens and closes on the row's own date.
                    comOptimaRaport = RejestrRaport.AddNew((object)null);
                    comOptimaRaport.Rachunek = Rachunek;
                    comOptimaRaport.DataOtw = row.Date;
                    comOptimaRaport.DataZam = row.Date;
                }
                else
                {
                    comOptimaRaport = Sesja.CreateObject("CDN.RaportyKB", "BRp_BRpID = " + RaportId);
                }
                Pozycja.RaportKB = comOptimaRaport;
                dynamic definicjeDok = null;
                // Only Direction -1 selects KW; any other value, including 0, selects KP.
                if (row.Direction == -1)
                    definicjeDok = Sesja.CreateObject("CDN.DefinicjeDokumentow", "DDf_Symbol = 'KW'");
                else
                    definicjeDok = Sesja.CreateObject("CDN.DefinicjeDokumentow", "DDf_Symbol = 'KP'");
                Pozycja.DefinicjaDokumentu = definicjeDok;
                // If the customer lookup fails, the error is ignored and the entry is saved
                // without a counterparty. This also covers a null CustCode, which passes this
                // check and then throws inside the try.
                if (row.CustCode != "")
                    try
                    {
                        dynamic Kontrahenci = Sesja.CreateObject("CDN.Kontrahenci", null);
                        var Podmiot = Kontrahenci["Knt_Kod='" + row.CustCode.Replace("'", "''") + "'"];
                        Pozycja.Podmiot = Podmiot;
                    }
                    catch (Exception) { }
                Pozycja.DataDok = row.Date;
                Pozycja.Kwota = row.Value;
                Pozycja.Opis = row.Description;
                Pozycja.Rozliczono = row.ForSettelment;
                // A rejected account symbol is ignored in the same way, and the entry is still
                // saved.
                if (!String.IsNullOrEmpty(row.AccountSymbol))
                    try
                    {
                        Pozycja.KontoPrzeciwstawne = row.AccountSymbol;
                    }
                    catch (Exception) { }
                if (row.DocumentNumber != "")
                    Pozycja.NumerObcy = row.DocumentNumber;
                // The entry's ID and full number are read only after both saves.
                Sesja.Save();
                Console.WriteLine("Dodano zapis: {0}", Pozycja.NumerPelny);
                Sesja.Save();
                externalId = Pozycja.ID;
                resoult = Pozycja.NumerPelny;
                Log.LogAdd("Dokument dodany " + row.DocumentNumber);
            }
            catch (Exception e)
            {
                Log.LogAdd("Wystąpił błąd podczas dodawania rejestru " + e);
                // The session is disposed and cleared, and a full collection waits for finalizers.
                // This lets the dynamic objects from this attempt be finalized before another
                // session is created.
                Sesja?.Dispose();
                Sesja = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return new ImportResoult(externalId, resoult);


        }
    }

}
