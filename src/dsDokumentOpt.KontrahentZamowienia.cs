using DokumentLibraryCore;
using DokumentLibraryCore.Integracje;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace optimaEdi
{
    /// <summary>
    /// Rozszerzenie dsDokument o operacje na kontrahentach.
    /// </summary>
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// Znajdz kontrahenta po NIP (bez NIP-u - po nazwie, miescie i emailu);
        /// jesli jest - zwroc go, jesli nie ma - dodaj nowego z danymi
        /// adresu zewnetrznego i zapisz sesje.
        /// </summary>
        private object ZnajdzLubUtworzKontrahenta(
            dynamic Sesja, AdresZewnetrzny a, string nip)
        {
            string nazwaKtr = NazwaPodmiotu(a);
            int kntId = 0;

            // 1. Szukaj kontrahenta po NIP (Knt_Nip lub Knt_NipE)
            if (!string.IsNullOrEmpty(nip))
            {
                using (SqlCommand cmd = PoleceniePoErpConn(
                    "SELECT TOP 1 Knt_KntId FROM CDN.Kontrahenci " +
                    "WHERE (Knt_Nip = @N OR Knt_NipE = @N) AND Knt_Nieaktywny = 0 " +
                    "ORDER BY Knt_KntId"))
                {
                    // The tax number is compared with both Knt_Nip and Knt_NipE. If several active
                    // cards match, TOP 1 with ORDER BY returns the lowest Knt_KntId, so the
                    // same card is picked on every import.
                    cmd.Parameters.Add("@N", SqlDbType.VarChar, 20).Value = nip;
                    object o = cmd.ExecuteScalar();
                    if (o != null) kntId = Convert.ToInt32(o);
                }
            }
            else
            {
                // Bez NIP-u szukamy po nazwie, miescie i emailu, ale tylko
                // wsrod kontrahentow bez NIP-u.
                using (SqlCommand cmd = PoleceniePoErpConn(
                    "SELECT TOP 1 Knt_KntId FROM CDN.Kontrahenci\r\n" +
                    " WHERE Knt_Nieaktywny = 0 AND Knt_Nazwa1 = @Naz AND " +
                    "Knt_Miasto = @Mia AND (@Mail = '' OR Knt_EMail = @Mail) " +
                    "AND ISNULL(Knt_Nip, '') = '' " +
                    "ORDER BY Knt_KntId"))
                {
                    // The name is cut to the same 50 characters written to Nazwa1 below. This lets
                    // a partner created here without a tax number be found again on the next
                    // import.
                    cmd.Parameters.Add("@Naz", SqlDbType.NVarChar, 100).Value =
                        Utnij(nazwaKtr, 50);
                    cmd.Parameters.Add("@Mia", SqlDbType.NVarChar, 100).Value =
                        Utnij(a.Miasto, 40);
                    // An empty e-mail makes the condition @Mail = '' true, so the e-mail is
                    // ignored and only name and city must match.
                    cmd.Parameters.Add("@Mail", SqlDbType.VarChar, 100).Value =
                        Utnij(a.Email, 100);
                    object o = cmd.ExecuteScalar();
                    if (o != null) kntId = Convert.ToInt32(o);
                }
            }

            // 2. CDN.Kontrahenci - znaleziony kontrahent zwracany od razu,
            //    w przeciwnym razie dodajemy nowego
            dynamic Knt = Sesja.CreateObject("CDN.Kontrahenci", null);
            // A match is returned as it stands, with no update from the invoice data and no
            // Sesja.Save(). Only a newly created partner gets the fields below and is saved.
            if (kntId != 0)
                return Knt["Knt_KntId = " + kntId.ToString()];
            Knt = Knt.AddNew(null);

            // 3. Ustaw pola
            string nipInsert = !string.IsNullOrEmpty(nip) ? nip : "";
            // Akronim is filled only when a tax number is given. Otherwise it keeps whatever
            // AddNew set.
            if (nipInsert != "") Knt.Akronim = nipInsert;
            Knt.Nazwa1 = Utnij(nazwaKtr, 50);
            // Nazwa2 = marka handlowa gdy rozna od nazwy formalnej
            if (!string.IsNullOrEmpty(a.Firma) &&
                !string.IsNullOrEmpty(a.Nazwa) &&
                a.Firma != a.Nazwa)
                Knt.Nazwa2 = Utnij(a.Nazwa, 50);

            // Adres kontrahenta (sub-obiekt Adres)
            (string ulica, string nrDomu, string nrLokalu) = AdresParser.RozbijUlice(a.Ulica);
            dynamic Adres = Knt.Adres;
            // Each address group has its own try, so a failure setting the street still lets
            // postal code, city and country be set.
            try
            {
                Adres.Ulica = ulica;
                Adres.NrDomu = nrDomu;
                Adres.NrLokalu = nrLokalu;
            }
            catch (Exception ex)
            {
                Log.LogAdd("dsDokumentOpt: adres kontrahenta (ulica): " + ex.Message, 4, "", 0);
            }

            try
            {
                Adres.KodPocztowy = a.KodPocztowy;
                Adres.Miasto = Utnij(a.Miasto, 40);
            }
            catch (Exception ex)
            {
                Log.LogAdd("dsDokumentOpt: adres kontrahenta (miasto): " + ex.Message, 4, "", 0);
            }

            // Kraj - dwuliterowy kod ISO zamieniamy na polska nazwe kraju
            try
            {
                // An empty code or "PL" gives "Polska". Any other code goes through KrajNazwa.
                if (!string.IsNullOrEmpty(a.KrajKod) && a.KrajKod != "PL")
                    Adres.Kraj = KrajNazwa(a.KrajKod);
                else
                    Adres.Kraj = "Polska";
            }
            catch { }

            if (!string.IsNullOrEmpty(nip))
            {
                try
                {
                    // The country prefix passed is always "PL", whatever a.KrajKod holds.
                    Knt.NumerNIP.UstawNIP("PL", nip, 1);
                }
                catch (Exception ex)
                {
                    Log.LogAdd("dsDokumentOpt: NIP kontrahenta: " + ex.Message, 4, "", 0);
                }
            }

            try
            {
                if (!string.IsNullOrEmpty(a.Email)) Knt.Email = Utnij(a.Email, 100);
            }
            catch { }
            if (!string.IsNullOrEmpty(a.Telefon))
            {
                // Telefon is tried first. Tel1 is used only when assigning Telefon throws, and the
                // error is logged only if both fail.
                try { Knt.Telefon = Utnij(a.Telefon, 30); }
                catch
                {
                    try { Knt.Tel1 = Utnij(a.Telefon, 30); }  // fallback
                    catch (Exception ex)
                    {
                        Log.LogAdd("dsDokumentOpt: telefon kontrahenta: " + ex.Message, 4, "", 0);
                    }
                }
            }

            // The save is reached only on the create path, after all fields are set.
            Sesja.Save();
            return Knt;
        }

        private static string KrajNazwa(string iso)
        {
            // The lookup ignores case, so "de" gives "Niemcy".
            switch (iso.ToUpperInvariant())
            {
                case "DE": return "Niemcy";
                case "CZ": return "Czechy";
                case "SK": return "Słowacja";
                case "GB": return "Wielka Brytania";
                case "FR": return "Francja";
                case "IT": return "Włochy";
                case "NL": return "Holandia";
                case "AT": return "Austria";
                // An unmapped code such as "ES" is stored as the raw code.
                default: return iso; // nieznany kod - wpisz surowy ISO
            }
        }
    }
}
