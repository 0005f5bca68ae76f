using System;
using System.Collections.Generic;
using DokumentLibraryCore;

namespace optimaEdi {
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
         /// <summary>
         /// For the order correction TrNId, finds matching sales invoices and creates one
         /// correction document per invoice. The quantities taken from the order's TrE_DoKorekty
         /// are recorded in CDN.KorektyZamowien. It stops once no order quantity is left.
         /// </summary>
         public void ralizacjaKorektyZamowienia(bool loguj, Microsoft.Data.SqlClient.SqlConnection conn, int TrNId, bool zatwierdz)
        {
            DokumentLibraryCore.Log.LogAdd("Start ralizacjaKorektyZamowienia() TrN_Id:" + TrNId.ToString(), 0);

            if (loguj)
            {
                Program.ERP.LogIn();
            }

            // One ERP session serves every correction; it is replaced after a failure or an unused
            // correction so unsaved objects are not saved later.
            dynamic sesja = Program.ERP.Login.CreateSession();

            
            // Cleared so rows from an earlier call are not mixed in.
            KorektaZamowienia.Clear();
            //pobieram pozycje dokumentu
            Microsoft.Data.SqlClient.SqlDataAdapter da = new Microsoft.Data.SqlClient.SqlDataAdapter(getZamowienieKorekta + "  and TrE_TrNId =" + TrNId.ToString(), conn);
            DokumentLibraryCore.Log.LogAdd("Wykonuje zapytanie() " + da.SelectCommand.CommandText, 0);
            try
            {
                // On a fill error the method goes on with whatever rows were loaded; with none,
                // nothing is done.
                da.Fill(KorektaZamowienia);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Błąd podczas pobierania danych " + e);
                DokumentLibraryCore.Log.LogAdd("Błąd podczas pobierania danych " + e, 2);
                DokumentLibraryCore.Log.LogAdd("Query " + da.SelectCommand.CommandText, 3);
            }

            if (KorektaZamowienia.Count > 0)
            {
                DokumentLibraryCore.Log.LogAdd("Funkcja ralizacjaKorektyZamowienia() " + KorektaZamowienia[0].TrN_NumerPelny + " pozycji:" + KorektaZamowienia[0].TrN_NumerPelny, 2);
                // Candidates are type 302 invoices that are neither corrections, cancelled nor in
                // the buffer. They must also have the same party and source warehouse as the first
                // order row.
                string fkQuery = " select TrN_TrNId, TrN_DataDok, TrN_NumerPelny from CDN.TraNag where" +
                    "   TrN_TypDokumentu = 302 and TrN_Korekta=0"  +
                    "   and TrN_Anulowany = 0 and TrN_Bufor = 0" +
                    "   and TrN_PodId = " + KorektaZamowienia[0].TrN_PodId.ToString() +
                    " and TrN_MagZrdId = " + KorektaZamowienia[0].TrN_MagZrdId.ToString();

                // Zero means no date limit.
                if (Properties.Settings.Default.KorektyZamowienDniWstecz != 0)
                {
                    // With 30, invoices dated 0 to 29 days ago qualify.
                    fkQuery += " and  DATEDIFF(DAY , Trn_DataDok , CURRENT_TIMESTAMP)< " + Properties.Settings.Default.KorektyZamowienDniWstecz.ToString();
                }

                // Newest first, so the order quantity is taken from the latest invoices first.
                fkQuery += " ORDER BY TrN_DataDok DESC ";

                DokumentLibraryCore.Log.LogAdd("Pobieram faktury które nadają się do kroekty. Query  " + fkQuery, 0);

                Microsoft.Data.SqlClient.SqlDataAdapter daFaktury = new Microsoft.Data.SqlClient.SqlDataAdapter(fkQuery, conn);
                Faktury.Clear();

                try
                {
                    daFaktury.Fill(Faktury);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("Błąd podczas pobierania danych " + e);
                    DokumentLibraryCore.Log.LogAdd("Błąd podczas pobierania danych " + e, 2);
                    DokumentLibraryCore.Log.LogAdd("Query " + daFaktury.SelectCommand.CommandText, 3);
                }

                DokumentLibraryCore.Log.LogAdd("Pobieram liste faktur sprzedaży które mogą być źródłami dla korekt. Zaczynam pętle. Ilość faktur: " + Faktury.Count.ToString(), 0);

                if (Faktury.Count > 0)
                {
                    //dla każdej faktury wygenerowuje korekty automatycznie
                    foreach (dsDokument.FakturyRow f in Faktury)
                    {
                        FsDoKorekty.Clear();
                        Microsoft.Data.SqlClient.SqlDataAdapter daPozycje = new Microsoft.Data.SqlClient.SqlDataAdapter(getFakturaPozycjeDoKorekty + " and TrE_TrNId = " + f.TrN_TrNId.ToString(), conn);
                        try
                        {
                            daPozycje.Fill(FsDoKorekty);
                        }
                        catch (Exception e)
                        {

                            System.Windows.Forms.MessageBox.Show("Błąd podczas pobierania danych elementyDoKorekty " + e);
                            DokumentLibraryCore.Log.LogAdd("Błąd podczas pobierania danych elementyDoKorekty " + e, 2);
                            DokumentLibraryCore.Log.LogAdd("Query elementyDoKorekty " + daPozycje.SelectCommand.CommandText, 3);
                        }

                        DokumentLibraryCore.Log.LogAdd("Sprawdzamy czy można skorygować fakutre " + f.TrN_NumerPelny + ". Ilość elementów: " + FsDoKorekty.Count.ToString(), 0);
                        if (FsDoKorekty.Count > 0)
                        {
                            //sprawdzamy czy można dokonać korekt
                            foreach (dsDokument.FsDoKorektyRow rk in FsDoKorekty)
                            {
                                // Only orders for this product that still have quantity to
                                // correct; the first match is used.
                                dsDokument.KorektaZamowieniaRow[] zamowieniaDlaTowaru = (dsDokument.KorektaZamowieniaRow[])KorektaZamowienia.Select("TrE_DoKorekty<>0 and TrE_TwrId=" + rk.TrE_TwrId.ToString());
                                if (zamowieniaDlaTowaru.Length > 0 && rk.TrE_DoKorekty != 0)
                                {
                                    // Invoice quantities are negated. Example: order 5, invoice
                                    // row -3, so 3 is proposed.
                                    double il = Math.Min(zamowieniaDlaTowaru[0].TrE_DoKorekty, -(rk.TrE_DoKorekty));
                                    rk.TrE_IloscKorektaProp = il;
                                    //w foreachu automatycznie ustawiam proposed corektę
                                    DokumentLibraryCore.Log.LogAdd("Można skorygować element:" + rk.TrE_Lp.ToString() + " twrid: " + rk.TrE_TwrId.ToString() + " koreta o " + il.ToString(), 0);
                                }
                            }

                            //jeżeli żadna korekta nie ma ustawionej korekty przechodze do następnej faktury
                            if (FsDoKorekty.Select("TrE_IloscKorektaProp<>0").Length == 0)
                            {
                                // Invoices with no matching product are skipped without creating a
                                // document.
                                DokumentLibraryCore.Log.LogAdd("nie ma na tym dokumencie elementów, które by pasowąły do tej korkety" , 0);
                                continue;
                            }
                        }
                        else
                        {
                            DokumentLibraryCore.Log.LogAdd("nie ma po co kontynować całkowita korekta dokumentu brak elementów" ,0);
                            continue;
                        }

                        DokumentLibraryCore.Log.LogAdd("Tworze Korektę do TrNId:" + f.TrN_NumerPelny, 0);
                        dynamic korektaDok = null;
                        try
                        {
                            dynamic dokumenty = sesja.CreateObject("CDN.DokumentyHaMag", null);
                            korektaDok = dokumenty.AddNew(null);
                            // 302 * 1000 + 1 = 302001.
                            korektaDok.Rodzaj = 302 * 1000 + 1;
                            korektaDok.TypDokumentu = 302;
                            korektaDok.Korekta = 1;
                            korektaDok.OryginalID = f.TrN_TrNId;
                            // zatwierdz gives an approved document (Bufor 0); otherwise it stays
                            // in the buffer.
                            if (zatwierdz)
                                korektaDok.Bufor = 0;
                            else
                                korektaDok.Bufor = 1;
                            korektaDok.KategoriaOpis = "Wygenerowany dla :" + KorektaZamowienia[0].TrN_NumerPelny;

                            List<int> korygowaneLp = new List<int>();
                            //create insert string
                            string insertKorektyZamowien = " INSERT INTO [CDN].[KorektyZamowien]  " +
                                "([Kzm_TrNId],[Kzm_TrEId],[Kzm_KorId],[Kzm_KorEId],[Kzm_Ilosc]) VALUES ";
                            bool first = true;
                            // Each element of the new correction is matched to orders by TowarID.
                            for (int index = 0; index < korektaDok.Elementy.Count; index++)
                            {
                                

                                dsDokument.KorektaZamowieniaRow[] zamowieniaDlaTowaru = (dsDokument.KorektaZamowieniaRow[])KorektaZamowienia.Select("TrE_DoKorekty<>0 and TrE_TwrId=" + korektaDok.Elementy[index].TowarID);
                                dsDokument.FsDoKorektyRow fs = null;
                                try
                                {
                                    // fs stays null when no invoice row has this Lp.
                                    fs = (dsDokument.FsDoKorektyRow)FsDoKorekty.Select("TrE_Lp=" + korektaDok.Elementy[index].Lp)[0];
                                }
                                catch { }
                                if (fs != null)
                                {
                                    double t = fs.TrE_IloscKorektaProp;
                                }
                                    

                                if (zamowieniaDlaTowaru.Length > 0)
                                {
                                    if (korektaDok.Elementy[index].Ilosc < 0)
                                    {
                                        // Example: element -10, order remainder 4, so the element
                                        // becomes -4 and the remainder 0.
                                        double korekta = Math.Min(zamowieniaDlaTowaru[0].TrE_DoKorekty, -(korektaDok.Elementy[index].Ilosc));
                                        korektaDok.Elementy[index].Ilosc = -korekta;
                                        DokumentLibraryCore.Log.LogAdd("Koryguje element:" + korektaDok.Elementy[index].Lp + " twr: " + korektaDok.Elementy[index].TowarKod + " koreta o " + korekta);
                                        // Only in memory until AcceptChanges after the save; a
                                        // failure restores it with RejectChanges. A later element
                                        // or invoice only gets what is left.
                                        zamowieniaDlaTowaru[0].TrE_DoKorekty -= korekta;
                                        //create insert string
                                        

                                        if (first)
                                        {
                                            first = false;
                                        }
                                        else
                                        {
                                            // Comma between VALUES tuples, none before the first.
                                            insertKorektyZamowien += ",";
                                        }

                                        // FakturaID is a placeholder for the correction's ID,
                                        // known only after Save. The subquery finds the correction
                                        // element by Lp. The decimal comma is replaced because
                                        // culture-dependent ToString may emit one.
                                        insertKorektyZamowien += "( " + zamowieniaDlaTowaru[0].TrN_TrNId.ToString() + ", " + zamowieniaDlaTowaru[0].TrE_TrEId.ToString() + ", FakturaID , " +
                                            "(select TrE_TrEId from CDN.TraElem where TrE_TrNId= FakturaID and TrE_Lp =" + korektaDok.Elementy[index].Lp +
                                                ") " + "," + korekta.ToString().Replace(",", ".") + ")";
                                        korygowaneLp.Add(korektaDok.Elementy[index].Lp);
                                    }
                                }
                            }

                            if (korygowaneLp.Count > 0)
                            {
                                //usuwam pozycje, które nie były korygowane
                                DokumentLibraryCore.Log.LogAdd("Usuwam pozycje nie korygowane", 0);
                                // Backwards, so deleting an element does not shift indexes still
                                // to be visited.
                                for (dynamic index = korektaDok.Elementy.Count - 1; index >= 0; index--)
                                {
                                    dynamic element = korektaDok.Elementy[index];
                                    if (!korygowaneLp.Contains(element.Lp))
                                    {
                                        korektaDok.Elementy.Delete("TrE_Lp=" + element.Lp);
                                    }
                                }

                                //save
                                DokumentLibraryCore.Log.LogAdd("Zapisuje dokument", 0);
                                // Saves everything pending in the session.
                                sesja.Save();
                                KorektaZamowienia.AcceptChanges();
                                // ID exists only now, after Save.
                                insertKorektyZamowien = insertKorektyZamowien.Replace("FakturaID", korektaDok.ID.ToString());

                                // SqlDataAdapter.Fill opens and closes a closed connection itself,
                                // so it may be closed here.
                                if (conn.State != System.Data.ConnectionState.Open)
                                    conn.Open();

                                Microsoft.Data.SqlClient.SqlCommand sqlCmd = new Microsoft.Data.SqlClient.SqlCommand(insertKorektyZamowien, conn);
                                try
                                {
                                    DokumentLibraryCore.Log.LogAdd("Dodanie do bazy informacji o dokonanych korektach", 0);
                                    // A failure here is only reported; the saved correction stays,
                                    // with the order quantities already accepted.
                                    sqlCmd.ExecuteScalar();

                                }
                                catch (Exception e)
                                {
                                    System.Windows.Forms.MessageBox.Show("Błąd podczas update query na KorektyZamowienia " + e);
                                    DokumentLibraryCore.Log.LogAdd("Błąd podczas query " + e,0);
                                    DokumentLibraryCore.Log.LogAdd("Query :" + insertKorektyZamowien,0);
                                }


                                //if all corrections are resolved then end
                                if (KorektaZamowienia.Select("TrE_DoKorekty<>0").Length == 0)
                                {
                                    // Remaining, older invoices are not visited.
                                    return;
                                }
                            }
                            else
                            {
                                DokumentLibraryCore.Log.LogAdd("Żadna z pozycji dokumentu nie była korygowana", 0);
                                // The unsaved document is dropped by replacing the session.
                                korektaDok = null;
                                sesja = null;
                                sesja = Program.ERP.Login.CreateSession();
                            }
                        }
                        catch (Exception e)
                        {
                            DokumentLibraryCore.Log.LogAdd("Błąd podczas tworzenia korekty. Tworzę nową sesje " + e,0);
                            // Restores the remainders decremented for the correction that was not
                            // saved.
                            KorektaZamowienia.RejectChanges(); // ilości do korekty sprzed niezapisanej korekty
                            sesja = null;
                            sesja = Program.ERP.Login.CreateSession();
                        }


                    }
                }
            }
        }
    }
}
