/*
 * Finds the seller's counterparty record in the given session, or creates one when none matches.
 * It tries the seller ID first, then the GLN, then the code, then the tax number, and finally the
 * raw tax ID used as a code. Each lookup is a filter string passed to the collection's indexer.
 * When every lookup fails and some identifying data exists, a new record is filled from the seller
 * fields and the session is saved.
 */
using System;
using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// Returns the matched or newly created record, or null when nothing matched and there was
        /// no tax ID, name or code to create one from.
        /// </summary>
        public dynamic getKnt(dynamic Sesja)
        {
            dynamic Knt = null;


            dynamic Kontrahenci = Sesja.CreateObject("CDN.Kontrahenci", null);

            // This hyphen-free copy is used only in the check below, which decides whether any
            // further lookup is attempted.
            string NIP = SellerTaxID.Replace("-", "");

            if (SellerId != 0)
            {
                // Exceptions from every lookup are discarded, so a failed lookup leaves Knt as it
                // was and the next criterion is tried.
                try
                {
                    DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta  po ID: " + SellerId.ToString(), 0, "", 0);
                    Knt = Kontrahenci["Knt_KntId= " + SellerId.ToString()];


                }
                catch (Exception ex) { }
            }

            DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta " + SellerName, 0, "", 0);



            if (Knt == null && (NIP!="" || SellerILN!="" || SellerCode!="")   )
            {
                // At least two characters remain after trimming, so a blank or single-character
                // GLN is skipped.
                if (SellerILN.Trim().Length > 1)
                {
                    try
                    {
                        DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta  po ILN: " + SellerILN , 0, "", 0);
                        // Quotes are doubled so the value stays inside the filter's string
                        // literal, and inactive records are excluded.
                        Knt = Kontrahenci["Knt_GLN= '" + SellerILN.Replace("'", "''") + "' and Knt_Nieaktywny = 0 "];


                    }
                    catch (Exception ex) { }
                }
                if (Knt == null && SellerCode.Trim().Length > 1)
                {
                    try
                    {
                        DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta  po Kodzie: " + SellerCode, 0, "", 0);
                        // Unlike the GLN and tax-number lookups, this filter does not exclude
                        // inactive records.
                        Knt = Kontrahenci["Knt_Kod= '" + SellerCode.Replace("'", "''") + "'"];


                    }
                    catch (Exception ex) { }
                }

                if (Knt == null)
                {
                    
                    // i is the index of the first digit. For example, "PL1234567890" gives i=2, so
                    // the prefix is "PL" and the number is "1234567890". "1234567890" gives i=0,
                    // and -1 (no digit) also keeps the whole ID with the default "PL".
                    int i = SellerTaxID.IndexOfAny(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' }, 0);
                    string skrot = "PL";
                    string nip = SellerTaxID;
                    if (i > 0)
                    {
                        skrot = SellerTaxID.Substring(0, 2);
                        nip = SellerTaxID.Substring(2, SellerTaxID.Length - 2);
                    }
                    if (nip.Length > 0)
                    {
                        try
                        {
                            nip = nip.Replace("-", "");

                            DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta  po NIP: " + nip, 0, "", 0);
                            // The number may match either tax-number column.
                            Knt = Kontrahenci["(Knt_NIP= '" + nip.Replace("'", "''") + "' OR Knt_NipE= '" + nip.Replace("'", "''") + "') and Knt_Nieaktywny = 0 "];


                        }
                        catch (Exception ex) { }
                    }



                    if (Knt == null && (SellerTaxID.Trim().Length > 1))
                    {
                        try
                        {
                            DokumentLibraryCore.Log.LogAdd("Szukam Kontrahenta  po Nipie: " + SellerTaxID, 0, "", 0);
                            // The unmodified tax ID, including any prefix and hyphens, is tried as
                            // a record code.
                            Knt = Kontrahenci["Knt_Kod= '" + SellerTaxID.Replace("'", "''") + "'"];


                        }
                        catch (Exception ex) { }
                    }


                    if (Knt==null)
                    {
                        if (SellerTaxID.Trim().Length > 0 || SellerName.Trim().Length > 0 || SellerCode.Trim().Length>0)
                        {
                            Knt = Kontrahenci.AddNew(null);

                            DokumentLibraryCore.Log.LogAdd("Dodaje Kontrahenta " + SellerTaxID, 0, "", 0);


                            dynamic Adr = Knt.Adres;
                            dynamic nipKnt = Knt.NumerNIP;

                            GetAdres(ref Adr);

                            try
                            {
                                // A failure here is ignored, so the record is still saved without
                                // a tax number.
                                nipKnt.UstawNIP(skrot, nip, 1);
                                
                            }
                            catch (Exception ex) { }
                            
                            // With no seller code, the tax ID becomes the acronym.
                            if (SellerCode=="")
                                Knt.Akronim = SellerTaxID; //avatar bez akronimu nie zapisuje
                            else
                                Knt.Akronim = SellerCode; //avatar bez akronimu nie zapisuje



                            // The name falls back from the seller name to the code and then to the
                            // tax ID.
                            if (SellerName != "")
                                Knt.Nazwa1 = SellerName;
                            else if (SellerCode != "")
                                Knt.Nazwa1 = SellerCode;
                            else
                                Knt.Nazwa1 = SellerTaxID;



                                Knt.GLN = SellerILN;
                            Knt.RachunekNr = SellerAccountNumber;


                            String nazwaPelna = (System.String)(Knt.NazwaPelna);


                            // The payment method is looked up by this fixed name. This and the
                            // save below are outside any try, so their errors propagate to the
                            // caller.
                            string FormaPlatnoscinString = "przelew";
                            dynamic formyPlatnosci = Sesja.CreateObject("CDN.FormyPlatnosci", null);
                            dynamic formaPlatnosci = formyPlatnosci["FPl_Nazwa = '" + FormaPlatnoscinString + "'"];
                            Knt.FormaPlatnosci = formaPlatnosci;



                            Sesja.Save();
                        }                
                    }

                    DokumentLibraryCore.Log.LogAdd("Kontrahent dodany " + SellerName, 0, "", 0);
                }
            }

            return Knt;
        }


    }
}
