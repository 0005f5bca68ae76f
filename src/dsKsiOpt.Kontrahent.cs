/*
 * Finds or creates a contractor record for a document header row through the session's contractor
 * collection. The tax-number field is tried first as an active contractor's tax number, then as a
 * contractor code. Only when both lookups miss is a new contractor built with address, tax number,
 * names and the payment form named przelew, then saved in the session. The caller gets the found
 * or new contractor, or null.
 */
using DokumentLibraryCore;
using System;

namespace optimaEdi
{
    public partial class dsKsiOpt : DokumentLibraryCore.dsKsi
    {
        public dynamic getKnt(dynamic Sesja, dsKsi.NaglowkiRow row)
        {
            dynamic knt = null;
            dynamic CDNKntManager = Sesja.CreateObject("CDN.Kontrahenci", null);
            // Only dashes are stripped here, so a value made only of dashes, such as "--", is
            // empty; the whole lookup is then skipped and null is returned.
            string nipBezKresek=row.VaN_KntNipE.Replace("-","");
            if ((knt == null) && nipBezKresek!=""  )
            {
                if (knt == null)
                {
                    // If the field has no digit, KntNip keeps the country field, and that value is
                    // what gets searched and passed to UstawNIP.
                    int index = row.VaN_KntNipE.IndexOfAny("0123456789".ToCharArray());

                    string kraj = row.VaN_KntNipKraj;
                    string KntNip = row.VaN_KntNipKraj;
                    if  (index>=0)
                    {
                        kraj = row.VaN_KntNipKraj;
                        KntNip = row.VaN_KntNipE;

                    }

                    if (KntNip.Length > 0)
                    {
                        try
                        {
                            KntNip = KntNip.Replace("-", "");
                            Log.LogAdd("Szukam Kontrahenta  po NIP: " + KntNip, 0);
                            // Matches either tax-number column among contractors not flagged
                            // inactive. Quotes are doubled, so O'K becomes O''K in the filter. A
                            // lookup that throws is swallowed and leaves knt null.
                            knt = CDNKntManager["(Knt_NIP= '" + KntNip.Replace("'", "''") + "' OR Knt_NipE= '" + KntNip.Replace("'", "''") + "') and Knt_Nieaktywny = 0 "];
                        }
                        catch (Exception f)
                        {
                        }

                    }

                    Log.LogAdd("Szukam Kontrahenta  po Nipie: " + row.VaN_KntNipE, 0);

                    if ((knt == null) && (row.VaN_KntNipE.Trim().Length > 1))
                    {
                        try
                        {
                            Log.LogAdd("Szukam Kontrahenta  po Nipie: " + row.VaN_KntNipE, 0);
                            // This second try uses the raw field, dashes kept, as the contractor
                            // code, and only runs for at least two non-blank characters.
                            knt = CDNKntManager["Knt_Kod= '" + row.VaN_KntNipE.Replace("'", "''") + "'"];
                        }
                        catch (Exception f)
                        {
                        }
                    }
                    if (knt == null)
                    {
                        if (row.VaN_KntNipE.Trim().Length > 0)
                        {
                            // Reached only when both lookups found nothing. A field of only spaces
                            // creates nothing, so null is returned.
                            knt = CDNKntManager.AddNew(null);
                            Log.LogAdd("Dodaje Kontrahenta " + row.VaN_KntNipE, 0);
                            dynamic adr = knt.Adres;
                            dynamic numerNip = knt.NumerNIP;
                            // GetAdres fills the new contractor's address object from the row.
                            GetAdres(ref adr, row);
                            try
                            {
                            // If this throws, the contractor is still saved, without the tax
                            // number set.
                            numerNip.UstawNIP(kraj, KntNip, 1);
                            }
                            catch (Exception f)
                            {
                            }

                            if (row.VaN_KntNipE != "")
                            {
                                knt.Akronim = row.VaN_KntNipE;
                            }
                            else
                            {
                                // Not reached, as the value is non-blank here; an empty one would
                                // give the id padded to five digits, e.g. id 42 gives "00042".
                                knt.Akronim = row.VaN_PodID.ToString().PadLeft(5, '0');
                            }
                            knt.Nazwa1 = row.VaN_KntNazwa1;
                            knt.Nazwa2 = row.VaN_KntNazwa2;
                            string nazwaPelna = knt.NazwaPelna;
                            string KntFormaPlat = "przelew" ;
                            dynamic formyPlatnosci = Sesja.CreateObject("CDN.FormyPlatnosci", null);
                            // The payment form is looked up by its fixed name among the session's
                            // payment forms.
                            dynamic fpl = formyPlatnosci[ "FPl_Nazwa = '" + KntFormaPlat + "'"];
                            knt.FormaPlatnosci = fpl;
                            // A failed save fails the entry; the partner is not used unsaved.
                            Sesja.Save();
                        }
                    }
                    // Logged after every pass through this block, including when an existing
                    // contractor was found.
                    Log.LogAdd("Kontrahent dodany " + row.VaN_KntNazwa1, 0);
                }
            }
            return knt;

        }

    }
}
