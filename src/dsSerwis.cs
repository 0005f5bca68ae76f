/*
 * Sends a text message to the customer on a service order, either to confirm the order was
 * received or to say it is ready for collection. The order number and the phone number come from
 * the ERP database. The message is posted as a form with "to" and "text" fields to the gateway
 * address held in the SmsBramkaUrl setting, and each outcome is written to the log.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsSerwis : ZbiorTypowany
    {
        /// <summary>
        /// SMS do klienta zlecenia serwisowego (telefon kontrahenta zlecenia) przez bramkę HTTP z ustawienia SmsBramkaUrl
        /// (POST: to, text): potwierdzenie przyjęcia albo informacja o gotowości do odbioru. Zwraca, czy wysłano.
        /// </summary>
        public static bool wyslijSms(int zlcId, bool potwierdzenie)
        {
            string numer = "", telefon = "";
            // The contractor is joined only when SrZ_PodmiotTyp is 1; for any other subject type
            // the phone column comes back null.
            using (var cmd = new SqlCommand("SELECT z.SrZ_NumerPelny, k.Knt_Telefon FROM CDN.SrsZlecenia z "
                + "LEFT JOIN CDN.Kontrahenci k ON k.Knt_KntId = z.SrZ_PodmiotId AND z.SrZ_PodmiotTyp = 1 WHERE z.SrZ_SrZId = @id", Erp.conn))
            {
                cmd.Parameters.AddWithValue("@id", zlcId);
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    // An unknown order id ends here without sending.
                    if (!rdr.Read())
                    {
                        Log.LogAdd("wyslijSms: nie znaleziono zlecenia " + zlcId, 4);
                        return false;
                    }
                    numer = Convert.ToString(rdr[0]);
                    // Convert.ToString returns an empty string for DBNull, so a missing contractor
                    // or a missing phone number both end up in the empty check below.
                    telefon = (Convert.ToString(rdr[1]) ?? "").Trim();
                }
            }
            if (telefon == "")
            {
                Log.LogAdd("wyslijSms: klient zlecenia " + numer + " nie ma numeru telefonu - SMS nie wyslany", 4);
                return false;
            }
            string tekst = potwierdzenie
                ? "Przyjelismy zlecenie serwisowe " + numer + ". Dziekujemy."
                : "Zlecenie serwisowe " + numer + " jest gotowe do odbioru.";
            try
            {
                using (var wc = new WebClient())
                {
                    // UTF-8 is used to encode the form values that are posted.
                    wc.Encoding = Encoding.UTF8;
                    // UploadValues sends an HTTP POST with the fields URL-encoded as a form.
                    wc.UploadValues(Properties.Settings.Default.SmsBramkaUrl, new NameValueCollection { { "to", telefon }, { "text", tekst } });
                }
                Log.LogAdd("wyslijSms: SMS do " + telefon + " (zlecenie " + numer + "): " + tekst, 0);
                return true;
            }
            catch (WebException ex)
            {
                Log.LogAdd("wyslijSms: bramka SMS odrzucila wiadomosc do " + telefon + ": " + ex.Message, 4);
                return false;
            }
        }
    }
}
