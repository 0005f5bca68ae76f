/*
 * Writes one accounting decree header and its position rows from the local dataset into Optima
 * through late-bound session objects, then records the import in the import log.
 * saveOneDekToOptima picks the positions by the header id. It builds the decree in the mapped
 * journal, resolves each position's Wn and Ma accounts and its currency, and saves the session
 * only when ZapiszSesje is set, so a caller can batch several decrees into one save. Any failure
 * is logged and replaces both the caller's and the object's session with a fresh one. The return
 * value is the import log id, or 0 if no log entry was written.
 */
using System;
using System.Linq;
using DokumentLibrary;
using DokumentLibraryCore;
using System.Windows.Forms;
using System.Data;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : DokumentLibrary.dsKsiegowosc
    {
        // zamienia tekst na zawartość literału SQL w filtrze kolekcji Optimy (podwaja apostrofy)
        private static string literalFiltra(string tekst)
        {
            // Example: O'Brien becomes O''Brien, so the value cannot end the quoted literal in the
            // Dzi_Symbol, Acc_Numer or WNa_Symbol filters; null passes through as null.
            return tekst == null ? null : tekst.Replace("'", "''");
        }
        //obiekt zawiera wstawienie klasy dekretu z opcje zapisią bez tworzenia nowej sesji.
        public int saveOneDekToOptima(DekNagRow row, dynamic Sesja, int impSesja, bool ZapiszSesje, bool rozliczaj)
        {
            // Stays 0 unless dodajImportDoLoga runs, so a failure before that, with no retry,
            // makes the method return 0.
            int id=0;
            try
            {
                // Positions are matched by a DataTable filter on DeE_DeNId equal to the header's
                // id, and they are added to the decree in the order Select returns them.
                DekElemRow[] dekPoz = (DekElemRow[])DekElem.Select("DeE_DeNId =" + row.DeN_DeNId);

                // A header with no positions is still logged as imported, with Optima id 0, and
                // nothing is created in Optima for it.
                if (dekPoz.Length==0)
                {
                    Log.LogAdd("Dodaje bez pozycji!! " + row.DeN_IdentKsieg + " data : "+row.DeN_DataOpe.ToString(), 0, "", 0);
                    Log.LogAdd("Dodaje informacje do Loga o imporcie " + row.DeN_IdentKsieg, 0, "", 0);

                    id = dodajImportDoLoga(RodzajImportu.Dekret, row.DeN_DeNId, 0, impSesja, StanImportu.Nowy);
                    Log.LogAdd("Log zapisany " + row.DeN_IdentKsieg, 0, "", 0);

                }
                else
                {
                    Log.LogAdd("Dodaje dekret do optimy " + row.DeN_IdentKsieg + " data : " + row.DeN_DataOpe.ToString(), 0, "", 0);

                    Sesja.Login.CreateObject("CDNKonfig.Konfiguracja");
                    dynamic Waluty = Sesja.CreateObject("CDN.Waluty", null);
                    int obid = row.DeN_OObId;
                    dynamic Dekrety = Sesja.CreateObject("CDN.Dekrety", null);
                    dynamic Dekret = Dekrety.AddNew(null);
                    dynamic Dzienniki = Sesja.CreateObject("CDN.Dzienniki", null);
                    // The journal is looked up by its mapped symbol within the header's OObId, and
                    // the account lookups below are limited to the same OObId.
                    dynamic Dziennik = Dzienniki["Dzi_Symbol = '" + literalFiltra(getMapDziennik(row.DeN_Dziennik, RodzajImportu.Dekret)) + "' AND Dzi_OObID=" + obid];
                    Dekret.DziID = Dziennik.ID;
                    Dekret.DataDok = row.DeN_DataDok;
                    Dekret.DataOpe = row.DeN_DataOpe;
                    Dekret.DataWys = row.DeN_DataWys;
                    // A blank document number falls back to the accounting identifier, and a blank
                    // category falls back to it in the same way for Opis.
                    if (row.DeN_Dokument.Trim() != "")
                        Dekret.Dokument = row.DeN_Dokument;
                    else
                        Dekret.Dokument = row.DeN_IdentKsieg;
                    Dekret.IdentKsieg = row.DeN_IdentKsieg;
                    if (row.DeN_Kategoria.Trim() != "")
                        Dekret.Opis = row.DeN_Kategoria;
                    else
                        Dekret.Opis = row.DeN_IdentKsieg;
                    Dekret.Storno = row.DeN_Storno;
                    Dekret.Bufor = 1;
                    dynamic Elementy = Dekret.Elementy;
                    // dla kazdej pozycji dekretu dodaje oddzielny wpis
                    for (int j = 0; j < dekPoz.Length; j++)
                    {
                        DekElemRow dekPoB = dekPoz[j];
                        //jak jest rozrachunek to trzeba po nim zrobić wyszukanie numeru waluty i kursu.

                        Log.LogAdd("Dodaje element dekretu " + dekPoB.DeE_Dokument + " konto Wn:" + dekPoB.DeE_KontoWn + ", kontoMa :" + dekPoB.DeE_KontoMa + ", kwota :" + dekPoB.DeE_Kwota, 0, "", 0);
                        dynamic DekT = Elementy.AddNew(null);
                        dynamic Konta = Sesja.CreateObject("CDN.Konta", null);

                        // A blank side is skipped. A lookup that throws is only logged, so that
                        // side stays unset and the decree is still built.
                        if (dekPoB.DeE_KontoWn != null && dekPoB.DeE_KontoWn.Trim()!="")
                        {
                            try
                            {
                                dynamic kontoWn = Konta["Acc_Numer = '" + literalFiltra(dekPoB.DeE_KontoWn) + "' AND Acc_OObID=" + obid];
                                DekT.KontoWn = kontoWn;
                                

                            }
                            catch (Exception)
                            {
                                Log.LogAdd("Problem przy dodawaniu konta WN " + dekPoB.DeE_KontoWn, 0, "", 0);
                            }
                        }
                        if (dekPoB.DeE_KontoMa != null && dekPoB.DeE_KontoMa.Trim() != "")
                        {
                            try
                            {
                                dynamic kontoMa = Konta["Acc_Numer = '" + literalFiltra(dekPoB.DeE_KontoMa) + "' AND Acc_OObID=" + obid];
                                DekT.KontoMa = kontoMa;
                            }
                            catch (Exception)
                            {
                                Log.LogAdd("Problem przy dodawaniu konta MA " + dekPoB.DeE_KontoMa, 0, "", 0);
                            }
                        }
                        // A position with neither side resolved is kept anyway, and this log line
                        // is the only trace of it.
                        if (DekT.KontoMa==null && DekT.KontoWn==null)
                        {
                            Log.LogAdd("Problem z ustaleniem konta " + dekPoB.DeE_KontoMa +","+dekPoB.DeE_KontoWn, 0, "", 0);
                        }
                        // Unlike the header, the fallback here is taken only for an exactly empty
                        // string, so a value of only spaces is kept as the position's document.
                        if (dekPoB.DeE_Dokument != "")
                            DekT.Dokument = dekPoB.DeE_Dokument;
                        else
                            DekT.Dokument = row.DeN_IdentKsieg;
                        DekT.Opis = dekPoB.DeE_Kategoria;
                        DekT.Kwota = dekPoB.DeE_Kwota;
                        // Foreign-currency path. It is taken when the currency is set and not PLN,
                        // or when a foreign amount is present. Example: Waluta "PLN" with KwotaWal
                        // 100 enters here.
                        if ((dekPoB.DeE_Waluta != "" && dekPoB.DeE_Waluta!="PLN") || dekPoB.DeE_KwotaWal!=0)
                        {
                            //walutowe



                            if ((dekPoB.DeE_Waluta=="" || dekPoB.DeE_Waluta == "PLN") && dekPoB.DeE_Rozrachunki!=0)
                            {

                                SqlCommand cmd = new SqlCommand("select KRo_Waluta from CDN.KsiRozrachunki where KRo_KRoId = @kroId", Erp.conn);
                                cmd.Parameters.AddWithValue("@kroId", dekPoB.DeE_Rozrachunki);
                                dekPoB.DeE_Waluta = cmd.ExecuteScalar().ToString();

                            }

                            dynamic waluta = Waluty["WNa_Symbol='"+literalFiltra(dekPoB.DeE_Waluta)+"'"];
                            DekT.Waluta = waluta;

                            // KursL takes the row's rate converted to double, KursM is fixed at 1,
                            // and the PLN amount is written again after the currency fields.
                            decimal KursW = dekPoB.DeE_KursWal;
                            int margines = 1;
                            DekT.KursL = (Double)KursW;
                            DekT.KursM = margines;
                            DekT.KwotaWal = dekPoB.DeE_KwotaWal;
                            DekT.Kwota = dekPoB.DeE_Kwota;
                            
                            
                        }

                    }
                    // Diagnostic pass only: logs each element's Wn and Ma numbers, using an empty
                    // string wherever reading the account throws, such as when that side was left
                    // unset.
                    foreach  (var element in Elementy)
                    {
                        string numerWn = "";
                        try
                        {
                            numerWn=element.KontoWn.Numer;
                        }
                        catch
                        {

                        }
                                string numerMa = "";
                        try
                        {
                            numerMa = element.KontoMa.Numer;
                        }
                        catch
                        {

                        }
                        Log.LogAdd("WN :"+numerWn+" MA:"+numerMa,0,"",0);
                    }
                    // Without ZapiszSesje the decree stays as a pending change in the passed
                    // session, to be saved by the caller.
                    if (ZapiszSesje)
                    {
                        Log.LogAdd("Dodaje zapisuje dekret " + row.DeN_IdentKsieg, 0, "", 0);

                        Sesja.Save();
                    }

                    Log.LogAdd("Dodaje informacje do Loga " + row.DeN_IdentKsieg, 0, "", 0);
                    // Dekret.ID is read after the optional save and logged together with the
                    // dataset header id.
                    id = dodajImportDoLoga(RodzajImportu.Dekret, row.DeN_DeNId, Dekret.ID, impSesja, StanImportu.Nowy);
                    Log.LogAdd("Dekret zapisany " + row.DeN_IdentKsieg, 0, "", 0);

                }




            }
            catch (OutOfMemoryException EX)
            {
                // Out of memory only logs and replaces the session. Unlike the general handler it
                // never retries.
                Log.LogAdd(EX.Message + "Błąd podczas dodawania dekretu " + row.DeN_IdentKsieg + " do optima ", 0, "", 0);
                this.Sesja = Sesja = Program.ERP.Login.CreateSession();
            }
            catch (Exception EX)
            {
                Log.LogAdd(EX.Message+ "Błąd podczas dodawania dekretu " + row.DeN_IdentKsieg+" do optima ", 0, "", 0);

                
                // A new session is opened after any failure, including ones that do not retry, and
                // replaces the caller's one too, so the failed session's pending changes are not
                // saved later (in a batch the caller withdraws their log rows).
                this.Sesja = Sesja = Program.ERP.Login.CreateSession();
                Log.LogAdd("Otwieram nową sesje Optima", 0, "", 0);
                // The retry runs only for a settlement conflict and only once: the recursive call
                // passes rozliczaj = false, so a second failure of the same kind just logs and
                // returns.
                if (EX.Message.Contains("Dokument biorący udział w rozliczeniu został usunięty.") && rozliczaj)
                {

                    // The modal message box blocks until the user closes it. The decree is then
                    // sent again through the new session.
                    MessageBox.Show("Porszę ręcznie sprawdzić i ewentualnie sparować rozrachunki z dekretu " + row.DeN_IdentKsieg);
                    id = saveOneDekToOptima(row, Sesja, impSesja, ZapiszSesje, false); 
                }

            }

            return id;


        }
    }
}
