/*
 * Sends accounting entry headers from the DekNag table to the ERP through a session shared in
 * this.Sesja, which is created from Program.ERP.Login when it is first needed. Rows are picked by
 * category or journal and by an operation date range, and those dated on or before
 * ostatnieKsiegowanie are skipped. Each entry either saves itself, or the session is saved in
 * batches of paczka. When a save fails, the ImpElem import log rows written after the last good
 * save are deleted. The file also deletes one VAT register entry through the same session.
 */
using DokumentLibrary;
using DokumentLibraryCore;
using System;
using System.Data.Common;

namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : dsKsiegowosc 
    {
        public override void saveDekToOptima(int impSesja, int paczka, bool sesjaPoKazdymZapisije, int ile, string rodzaj, string rejestr, DateTime odDek, DateTime doDek, bool rozliczaj)
        {
            // Nothing is sent while Bledne is set.
            if (!this.Bledne)
            {
                // The session is reused across calls; if Login is null, Sesja stays null.
                if (this.Sesja == null && Program.ERP.Login != null)
                {
                    this.Sesja = Program.ERP.Login.CreateSession();
                    Log.LogAdd("Otwieram nową sesje Optima", 0, "", 0);
                }
                // With ile of 0 and a non-empty table, ile becomes the row count, so the ile > 0
                // checks below then apply.
                if (ile == 0)
                {
                    ile = this.DekNag.Count;
                }
                int ostatniZapisany = 0;
                int idLoga = 0;
                int licznik = 1;
                // A paczka of 0 would make licznik % paczka throw a DivideByZeroException, so it
                // becomes the row count.
                if (paczka == 0)
                {
                    paczka = this.DekNag.Count;
                }
                // " 1= 1 " matches every row; a non-empty rejestr replaces the category filter
                // rather than adding to it.
                string filterExpression = " 1= 1 ";
                if (rodzaj != "")
                {
                    filterExpression = " DeN_Kategoria = '" + literalFiltra(rodzaj) + "'";
                }
                if (rejestr != "")
                {
                    filterExpression = " DeN_Dziennik = '" + literalFiltra(rejestr) + "'";
                }
                
                foreach (dsKsiegowosc.DekNagRow dekNagRow in this.DekNag.Select(filterExpression))
                {
                    // Both ends of the date range are inclusive.
                    if (dekNagRow.DeN_DataOpe >= odDek && dekNagRow.DeN_DataOpe <= doDek)
                    {
                        // Such entries are only logged; they are not sent and do not advance
                        // licznik.
                        if (dekNagRow.DeN_DataOpe <= this.ostatnieKsiegowanie)
                        {
                            Log.LogAdd("Data dekretu " + dekNagRow.DeN_DataOpe.ToString() + " :" + dekNagRow.DeN_DataOpe.ToString() + " jest większa niż data ostatniego księgowania 'na czysto' :" + this.ostatnieKsiegowanie.ToString(), 0, "", 0);
                        }
                        else
                        {
                            // Entries already recorded in the static bledy set are skipped without
                            // advancing licznik.
                            if (ile > 0 && dsKsiegowosc.bledy != null && dsKsiegowosc.bledy.Contains(dekNagRow.DeN_DeNId))
                            {
                                continue;
                            }
                            // A return of 0 is treated as a failed entry throughout the rest of
                            // the loop.
                            idLoga = saveOneDekToOptima(dekNagRow, Sesja, impSesja, sesjaPoKazdymZapisije, rozliczaj);
                            if (ile > 0 && idLoga == 0 && dsKsiegowosc.bledy != null)
                            {
                                // bledyNumery keeps a readable label in the form "document -
                                // ident" for each failed entry.
                                dsKsiegowosc.bledy.Add(dekNagRow.DeN_DeNId);
                                dsKsiegowosc.bledyNumery.Add(dekNagRow.DeN_Dokument + " - " + dekNagRow.DeN_IdentKsieg);
                            }
                            // In a batch a failed entry takes the session with it, and so the entries
                            // added since the last save: their log rows are withdrawn, to be sent again.
                            if (!sesjaPoKazdymZapisije && idLoga == 0)
                            {
                                wycofajLogaOd(impSesja, ostatniZapisany);
                            }
                            // licznik starts at 1, so after the first entry it is 2; with paczka = 10
                            // the first batch save happens after nine entries.
                            licznik++;
                            // A batch is saved once the limit is passed, on every paczka-th count,
                            // or when Przeriwj is set. When the limit is passed, the save still
                            // runs before the break below.
                            if (!sesjaPoKazdymZapisije && (licznik > ile || licznik % paczka == 0 || dsKsiegowosc.Przeriwj))
                            {
                                Log.LogAdd("Zapisuje sesje zawierającą paczkę dokumentów", 0, "", 0);
                                try
                                {
                                    this.Sesja.Save();                                   
                                    // ostatniZapisany marks the last id covered by a successful save, so a
                                    // failed save removes only import log rows after it, up to
                                    // idLoga.
                                    ostatniZapisany = idLoga;
                                }
                                catch(Exception ex)
                                {
                                    Log.LogAdd("Wycofuje informacje z loga o imporcie dla sesji:" + impSesja.ToString() + " rekordy od " + (ostatniZapisany + 1).ToString() + " do " + idLoga.ToString() + " " + ex, 0, "", 0);
                                    // This deletes only the range after ostatniZapisany up to
                                    // idLoga, whatever the row state. Because ostatniZapisany is
                                    // not moved, a later failure withdraws from the same point.
                                    new Microsoft.Data.SqlClient.SqlCommand("delete [dbo].[ImpElem] where [ImE_ImpId] = " + impSesja.ToString() + " and ImE_Id >" + ostatniZapisany.ToString() + " and  ImE_Id<=" + idLoga.ToString(), DokumentLibraryCore.Erp.conn).ExecuteScalar();
                                    // The withdrawn entries go with the failed session.
                                    this.Sesja = Program.ERP.Login.CreateSession();
                                }

                                try
                                {
                                    Log.LogAdd("Uruchamiam GC:", 0, "", 0);
                                    // A collection is forced after every batch save; a failure
                                    // here is only logged.
                                    System.GC.Collect(); System.GC.WaitForPendingFinalizers();
                                }
                                catch (Exception ex)
                                { Log.LogAdd("Bład podczas GC" + ex, 0, "", 0); }
                               
                            }
                            // Example: with ile = 3, licznik goes 2, 3, 4, so the loop stops after
                            // the third entry. When ile > 0, the first failed entry also ends the
                            // loop.
                            if (dsKsiegowosc.Przeriwj || licznik > ile || (ile > 0 && idLoga == 0))
                            {
                                break;
                            }
                        }
                    }
                }
                // A last batch that neither filled up nor reached the limit is saved when the rows run
                // out; if that fails, its log rows are withdrawn.
                if (!sesjaPoKazdymZapisije && idLoga > ostatniZapisany)
                {
                    try
                    {
                        this.Sesja.Save();
                    }
                    catch (Exception ex)
                    {
                        Log.LogAdd("Błąd zapisu sesji " + ex, 0, "", 0);
                        // This removes the unsaved batch's rows that are still in the Nowy state.
                        wycofajLogaOd(impSesja, ostatniZapisany);
                    }
                }
            }
        }

        // Withdraws the log rows of the entries sent in this import session after the row od (not saved in the ERP).
        void wycofajLogaOd(int impSesja, int od)
        {
            Log.LogAdd("Wycofuje informacje z loga o imporcie dla sesji:" + impSesja.ToString() + " rekordy od " + (od + 1).ToString(), 0, "", 0);
            // There is no upper bound: every Nowy row in this session after od is removed.
            var cmd = new Microsoft.Data.SqlClient.SqlCommand("delete [dbo].[ImpElem] where [ImE_ImpId] = @imp and ImE_Id > @od and ImE_Stan = @stan", DokumentLibraryCore.Erp.conn);
            cmd.Parameters.AddWithValue("@imp", impSesja);
            cmd.Parameters.AddWithValue("@od", od);
            cmd.Parameters.AddWithValue("@stan", (int)StanImportu.Nowy);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes one VAT register entry by its id and saves the shared session at once, so any
        /// work pending in that session is saved too.
        /// </summary>
        public override void usunVatOptima(int Id)
        {
            if (this.Sesja == null && Program.ERP.Login != null)
            {
                this.Sesja = Program.ERP.Login.CreateSession();
            }
            // rejestryVat is dynamic, so Delete is resolved at run time; it takes a filter string
            // built from Id.
            dynamic rejestryVat = this.Sesja.CreateObject("CDN.RejestryVAT", null);
            rejestryVat.Delete("VaN_VaNID =" + Id.ToString());
            this.Sesja.Save();
        }
    }
}
