/*
 * Helper routines for turning an external order into an ERP document. They force the document's
 * TypNB to 2 and log the change, read trimmed options with defaults, and truncate strings. They
 * resolve a product code through SQL against CDN.Towary, compare addresses after normalisation,
 * pick a display name for a party, and look up a contractor by acronym through the session object.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// Logs a failed assignment at level 4, then logs before and after at level 3; TypNB is
        /// read again, so the log shows whether the change took.
        /// </summary>
        private static void UstawBrutto(dynamic Dok, string etap)
        {
            int przed = Convert.ToInt32(Dok.TypNB);
            if (przed != 2)
            {
                try { Dok.TypNB = 2; }
                catch (Exception e) { Log.LogAdd("dsDokumentOpt: RO z BL - TypNB (" + etap + "): " + e.Message, 4, "", 0); }
            }
            Log.LogAdd("dsDokumentOpt: RO z BL - TypNB " + etap + ": " + przed.ToString() + " -> " + Convert.ToInt32(Dok.TypNB), 3);
        }

        private static string Opcja(
            DokumentLibraryCore.Integracje.ZamowienieZewnetrzne z, string klucz, string domyslna)
        {
            string v;
            // A missing key and a blank value both return the default; "  x " returns "x".
            if (!z.Opcje.TryGetValue(klucz, out v) || string.IsNullOrWhiteSpace(v))
                return domyslna;

            return v.Trim();
        }

        private static string Utnij(string s, int max)
        {
            if (string.IsNullOrEmpty(s)) return "";
            // With max 3, "abcdef" gives "abc"; null or empty gives "".
            return s.Length <= max ? s : s.Substring(0, max);
        }

        private string ZnajdzKodTowaru(DokumentLibraryCore.Integracje.PozycjaZamowieniaZewnetrznego p)
        {
            if (!string.IsNullOrEmpty(p.Kod))
            {
                // An exact Twr_Kod match sorts ahead of a supplier-code match.
                using (SqlCommand cmd = PoleceniePoErpConn(
                    "SELECT TOP 1 Twr_Kod FROM CDN.Towary WHERE Twr_Kod = @K OR Twr_KodDostawcy = @K " +
                    "ORDER BY CASE WHEN Twr_Kod = @K THEN 0 ELSE 1 END"))
                {
                    cmd.Parameters.Add("@K", SqlDbType.VarChar, 40).Value = p.Kod;
                    object o = cmd.ExecuteScalar();
                    if (o != null) return Convert.ToString(o);
                }
            }
            // Services skip the EAN lookup, which matches the main EAN or any extra EAN in
            // CDN.TwrEan.
            if (!string.IsNullOrEmpty(p.Ean) && !p.Usluga)
            {
                using (SqlCommand cmd = PoleceniePoErpConn(
                    "SELECT TOP 1 Twr_Kod FROM CDN.Towary WHERE Twr_EAN = @E\r\n" +
                    " OR EXISTS (SELECT 1 FROM CDN.TwrEan WHERE TwE_TwrId = Twr_TwrId AND TwE_EAN = @E)"))
                {
                    cmd.Parameters.Add("@E", SqlDbType.VarChar, 40).Value = p.Ean;
                    object o = cmd.ExecuteScalar();
                    if (o != null) return Convert.ToString(o);
                }
            }
            return null;
        }

        static bool TenSamAdres(
            DokumentLibraryCore.Integracje.AdresZewnetrzny a, DokumentLibraryCore.Integracje.AdresZewnetrzny b)
        {
            // The same reference, including two nulls, counts as equal.
            if (ReferenceEquals(a, b)) return true;
            // Case, surrounding whitespace and null-versus-empty are ignored; company and name
            // fields are not compared.
            return Norm(a.Ulica) == Norm(b.Ulica)
                && Norm(a.Miasto) == Norm(b.Miasto)
                && Norm(a.KodPocztowy) == Norm(b.KodPocztowy);
        }

        static string Norm(string s) { return (s ?? "").Trim().ToLowerInvariant(); }

        static string NazwaPodmiotu(DokumentLibraryCore.Integracje.AdresZewnetrzny a)
        {
            if (!string.IsNullOrWhiteSpace(a.Firma)) return a.Firma.Trim();
            if (!string.IsNullOrWhiteSpace(a.Nazwa)) return a.Nazwa.Trim();
            return "Klient BL";
        }

        private object ZnajdzKontrahentaPoAkronimie(dynamic Sesja, string akronim)
        {
            try
            {
                // Quotes are doubled so the acronym stays inside the filter literal; any exception
                // is swallowed and gives null.
                return Sesja.CreateObject(
                    "CDN.Kontrahenci",
                    null)["Knt_Kod = '" + akronim.Replace("'", "''") + "'"];
            }
            catch { }
            return null;
        }
    }
}
