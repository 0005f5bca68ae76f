/*
 * Imports VAT registers into the ERP in chunks and turns chart-of-accounts data into categories
 * and cost structures. saveVatToOptima walks VatNag chunk by chunk, sharing the Sesja field with
 * saveRejestrToOptima; when chunking, it logs out after each chunk and in again before the next.
 * The category methods load accounts by number prefix into Konta and add each account with its
 * children. Each of the three procedure methods runs one stored procedure on Erp.remoteConn,
 * switching to another procedure without @konto when the number is empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Net.Http;
using Microsoft.Data.SqlClient;
using Data = Microsoft.Data;
using System.Data.Odbc;
using System.Data;
using DokumentLibraryCore;
using SVE = DokumentLibrary.Slowniki.SlownikVatEU;
using slow = DokumentLibrary.Slowniki;
using DokumentLibrary;
using static DokumentLibrary.dsKsiegowosc;
using System.Net.Mail;
using DokumentLibraryCore.Delegaty;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using optimaEdi.Properties;
using static DokumentLibraryCore.dsSchematyImportu;

namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : dsKsiegowosc
    {
        /// <summary>
        /// The session is kept between calls and cleared only when records are split into chunks;
        /// otherwise the next call reuses it while it is not null.
        /// </summary>
        private dynamic Sesja;

        /// <summary>
        /// Przy wystąpieniu błedu nie działa, musiałem to przekopiować i zrobić własną funkcję.
        /// </summary>
        public override void saveVatToOptima(int impSesja, int porcja = 0, bool SessionAferEach = true, ImportSchematRow schemat = null)
        {
            if (VatNag.Count > 0)
            {
                // Zero means one chunk holding every record. A porcja equal to VatNag.Count also
                // turns off the per-chunk log-out below.
                if (porcja == 0) { porcja = VatNag.Count; }
                // Without a schema the default register set before stays.
                if (schemat != null) DefaultRejestrVAT = schemat.Isc_Parm1;
                // Chunk a covers indexes a*porcja to (a+1)*porcja-1. For example, 250 records with
                // porcja 100 give chunks 0-99, 100-199 and 200-249.
                for (int a = 0; a * porcja < VatNag.Count; a++)
                {
                    try
                    {
                        // Only later chunks log in, since the chunk before logged out in finally;
                        // the first chunk uses whatever login is already open.
                        if (porcja != VatNag.Count && a > 0)
                        {
                            Log.LogAdd("Logowanie Optima");
                            Program.ERP.LogIn();
                        }
                        if (Sesja == null && Program.ERP.Login != null)
                        {
                            Sesja = Program.ERP.Login.CreateSession();
                            Log.LogAdd("Otwieram nową sesje Optima");
                        }
                        for (int i = a * porcja; i < (a + 1) * porcja && i < VatNag.Count; i++)
                        {
                            saveRejestrToOptima(VatNag[i], Sesja, impSesja, SessionAferEach);
                        }
                        // With per-record saving off, the whole chunk is saved here, so an
                        // exception anywhere in the chunk skips this save.
                        if (!SessionAferEach)
                        {
                            Sesja.Save();
                        }

                    }
                    catch (Exception err)
                    {
                        // An error ends only the current chunk, and the loop goes on with the next
                        // one.
                        Log.LogAdd("wystąpił błąd" + err.ToString());
                    }
                    finally
                    {
                        // When chunking, the session is dropped and the ERP is logged out even
                        // after an error, so the next chunk starts with a fresh login and session.
                        if (porcja != VatNag.Count)
                        {
                            Sesja = null;
                            Log.LogAdd("Wylogowanie optima");
                            Program.ERP.LogOut();
                        }
                    }
                    // Forces a collection and waits for finalizers after each chunk, so objects
                    // the chunk dropped are finalized before the next chunk begins.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        public void dodajKategorieWgNumeru(string nrKonta, int OkresObrach, int typ, bool poziomnizej)
        {

            string nrKontaBezp = (nrKonta ?? "").Replace("'", "''");
            // Loads every account of the period whose number starts with nrKonta. For 401 that
            // also includes 4011 or 401-01. Doubled apostrophes keep the number valid inside the
            // quoted literals here and in Select.
            string Where = "Acc_OObId = " + OkresObrach.ToString() + "  and Acc_Numer LIKE '" + nrKontaBezp + "%'";
            pobierzKonta(Where);

            int nadrzedna = 0;
            try
            {
                // Takes the parent of the account with exactly this number. If no such account was
                // loaded, the exception is swallowed and 0 stays, so listing starts from top-level
                // accounts.
                nadrzedna = ((KontaRow)Konta.Select("Numer='" + nrKontaBezp + "'")[0]).Nadrzedne;
            }
            catch { }
            dodajKategorieLista(typ, nadrzedna, poziomnizej);
        }
        public void dodajSchematyDekretow4ki(string nrKonta, int OkresObrach)
        {
            string querry = " exec [CDN].[SchematDekret4ka]  @konto;";
            // An empty number switches to the other procedure, which gets no @konto parameter.
            if (nrKonta == "")
                querry = "exec [CDN].[SchematDekretCzworki] ";
            SqlCommand cmd = new SqlCommand(querry, DokumentLibraryCore.Erp.remoteConn);
            if (querry.Contains("@konto"))
            {
                SqlParameter pKonto = new SqlParameter("@konto", nrKonta);
                cmd.Parameters.Add(pKonto);
            }
            try
            {

                cmd.ExecuteNonQuery();
            }
            catch (Exception e) { Log.LogAdd("Błąd podczas wykonywania " + querry + " " + e); }
        }
        public void dodajKregiKosztow4ki(string nrKonta, int OkresObrach)
        {
            string querry = " exec [CDN].[KragKosztow4ka]  @konto, @OO;";
            if (nrKonta == "")
                querry = "exec [CDN].[KregiKosztowCzworki]   @OO  ";
            SqlCommand cmd = new SqlCommand(querry, DokumentLibraryCore.Erp.remoteConn);
            // @OO goes to both procedure variants; @konto goes only to the one whose text names
            // it.
            SqlParameter p_OO = new SqlParameter("@OO", System.Data.SqlDbType.Int); p_OO.Value = OkresObrach;
            cmd.Parameters.Add(p_OO);
            if (querry.Contains("@konto"))
            {
                SqlParameter pKonto = new SqlParameter("@konto", nrKonta);
                cmd.Parameters.Add(pKonto);
            }
            try
            {

                cmd.ExecuteNonQuery();
            }
            catch (Exception e) { Log.LogAdd("Błąd podczas wykonywania " + querry + " " + e); }
        }
        public void dodajGrupyKosztow4ki(string nrKonta, int OkresObrach)
        {
            string querry = " exec [CDN].[GrupaKosztów4ka] @konto, @OO;";
            if (nrKonta == "")
                querry = "exec [CDN].[GrupyKosztówCzworki]   @OO  ";
            SqlCommand cmd = new SqlCommand(querry, DokumentLibraryCore.Erp.remoteConn);
            SqlParameter p_OO = new SqlParameter("@OO", System.Data.SqlDbType.Int); p_OO.Value = OkresObrach;
            cmd.Parameters.Add(p_OO);
            if (querry.Contains("@konto"))
            {
                SqlParameter pKonto = new SqlParameter("@konto", nrKonta);
                cmd.Parameters.Add(pKonto);
            }
            try
            {

                cmd.ExecuteNonQuery();
            }
            catch (Exception e) { Log.LogAdd("Błąd podczas wykonywania " + querry + " " + e); }
        }
        public void dodajKategorieLista(int typ, int nadrzedna = 0, bool poziomnizej = false)
        {
            foreach (System.Data.DataRow rowKonto in Konta.Select("Nadrzedne=" + nadrzedna.ToString()))
            {
                KontaRow konto = (KontaRow)rowKonto;

                // Without poziomnizej, each account becomes a category and so does each of its
                // direct children, all passing the account's own number as the first argument.
                // With poziomnizej, the same is done one level lower instead. Only rows already in
                // Konta are seen as children.
                if (!poziomnizej)
                {
                    dodajKategorie(konto.Numer, konto.Numer, konto.Nazwa, konto.Numer, typ);
                    foreach (System.Data.DataRow rowKonto2 in Konta.Select("Nadrzedne=" + konto.Id))
                    {
                        KontaRow konto2 = (KontaRow)rowKonto2;
                        dodajKategorie(konto.Numer, konto2.Numer, konto2.Nazwa, konto2.Numer, typ);

                    }
                }
                else
                {
                    // Recursing with false stops after one extra level. For example, under parent
                    // 401, its children and their children become categories.
                    dodajKategorieLista(typ, konto.Id, false);
                }

            }
        }

    }
}
