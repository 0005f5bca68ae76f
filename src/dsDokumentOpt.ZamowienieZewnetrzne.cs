/*
 * Turns an external order into a customer order document in the ERP through its COM-style session
 * objects, then fills two extra header columns with direct SQL. Every item is first matched to an
 * ERP product code, and the order is rejected before any session opens if any match fails. The
 * counterparty, recipient, document definition, currency, payment form, warehouse and items are
 * set on a single header object, which one sesja.Save() call writes. Only after a successful save
 * does the UPDATE add the pickup point and the remarks, using the saved document ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Microsoft.Win32;
using DokumentLibraryCore.Integracje;

namespace optimaEdi
{
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
        public override DokumentLibraryCore.dsSchematyImportu.ImportResoult utworzDokumentZZamowieniaZewnetrznego(ZamowienieZewnetrzne zam, DokumentLibraryCore.dsSchematyImportu.ImportSchematRow schemat)
        {
            // The result starts with an empty error message and the reservation type, and the
            // success paths keep it that way.
            var wynik = new DokumentLibraryCore.dsSchematyImportu.ImportResoult { ErrMsg = "", Type = TypRezerwacjaOdbiorcy };
            try
            {
                // przygotowanie pozycji: kod towaru
                var kodyTowaru = new List<string>();
                var brakujace = new List<string>();
                foreach (PozycjaZamowieniaZewnetrznego p in zam.Pozycje)
                {
                    var kod = ZnajdzKodTowaru(p);
                    if (kod == null)
                    {
                        // The label for a missing product falls back from the code to "EAN " plus
                        // the EAN, then to the name, so the message always shows something
                        // readable.
                        brakujace.Add(!string.IsNullOrEmpty(p.Kod) ? p.Kod : (!string.IsNullOrEmpty(p.Ean) ? "EAN " + p.Ean : p.Nazwa));
                    }
                    // A null code is still added so that kodyTowaru stays index-aligned with
                    // zam.Pozycje, which the item loop relies on.
                    kodyTowaru.Add(kod);
                }
                // An order with no items produces no missing codes, so it passes this check and is
                // caught by the empty-order check below.
                if (brakujace.Count > 0)
                {
                    wynik.ErrStatus = 2;
                    // Distinct stops a product that repeats across several lines from being listed
                    // more than once.
                    wynik.ErrMsg = "Brak towaru w kartotece Optimy: " + string.Join(", ", brakujace.Distinct());
                    return wynik;
                }
                if (zam.Pozycje.Count == 0)
                {
                    wynik.ErrStatus = 1;
                    wynik.ErrMsg = "Zamówienie bez pozycji";
                    return wynik;
                }

                // All ERP objects below come from this one session, and nothing is written until
                // the single Save.
                dynamic sesja = Program.ERP.Login.CreateSession();

                // --- kontrahent: jawna opcja "Kontrahent" (akronim) > NIP nabywcy ---
                string opcjaKontrahent = Opcja(zam, "Kontrahent", "");
                // A non-empty "Kontrahent" option wins and is only looked up by acronym, while
                // otherwise the buyer is found or created by its NIP.
                dynamic kontrahent = opcjaKontrahent != ""
                    ? ZnajdzKontrahentaPoAkronimie(sesja, opcjaKontrahent)
                    : ZnajdzLubUtworzKontrahenta(sesja, zam.Nabywca, zam.Nabywca.Nip);
                if (kontrahent == null)
                {
                    wynik.ErrStatus = 1;
                    wynik.ErrMsg = opcjaKontrahent != ""
                        ? "Nie znaleziono kontrahenta o akronimie '" + opcjaKontrahent + "' (opcja Kontrahent)"
                        : "Nie udało się ustalić kontrahenta";
                    return wynik;
                }

                dynamic odbiorca = null;
                // A delivery address that differs from the buyer's becomes a separate counterparty
                // with an empty NIP. When the Kontrahent option is set, odbiorca stays null and no
                // recipient is assigned.
                if (opcjaKontrahent == "" && !TenSamAdres(zam.Nabywca, zam.Dostawa))
                {
                    odbiorca = ZnajdzLubUtworzKontrahenta(sesja, zam.Dostawa, "");
                }
                else if (opcjaKontrahent == "")
                {
                    odbiorca = kontrahent;
                }

                // --- zamówienie od odbiorcy ---
                dynamic zr = sesja.CreateObject("CDN.DokumentyHaMag", null);
                dynamic nag = zr.AddNew(null);
                nag.Rodzaj = 308000;                 // zamówienie od odbiorcy
                nag.TypDokumentu = TypRezerwacjaOdbiorcy;
                UstawBrutto(nag, "po AddNew");

                // opcjonalna definicja dokumentu (ustawiana w numeratorze)
                int defDok = int.TryParse(Opcja(zam, "DefinicjaDok", ""), out var defId) ? defId : 0;
                if (defDok != 0)
                {
                    try
                    {
                        dynamic defTabela = sesja.CreateObject("CDN.DefinicjeDokumentow", null);
                        // The record must match both the ID and class 308. A failed lookup is
                        // logged at level 4 and the document is created without it.
                        dynamic defRecord = defTabela["DDf_DDfID =" + defDok.ToString() + " and DDf_Klasa=308"];
                        if (defRecord != null)
                        {
                            nag.Numerator.DefinicjaDokumentu = defRecord;
                        }
                    }
                    catch (Exception ex) { DokumentLibraryCore.Log.LogAdd("dsDokumentOpt: RO z BL - definicja dokumentu " + defDok.ToString() + ": " + ex.Message, 4, "", 0); }
                }
                nag.NumerObcy = zam.NumerObcy;
                nag.Podmiot = kontrahent;
                if (odbiorca != null)
                {
                    nag.Odbiorca = odbiorca;
                }
                UstawBrutto(nag, "po podmiocie");

                // A null currency counts as PLN, and "eur" becomes "EUR"; only non-PLN currencies
                // are looked up.
                string waluta = (zam.Waluta ?? "PLN").ToUpperInvariant();
                if (waluta != "PLN")
                {
                    dynamic wal = sesja.CreateObject("CDN.Waluty", null)["WNa_Symbol='" + waluta.Replace("'", "") + "'"];
                    nag.Waluta = wal;
                }

                // Cash-on-delivery orders read a different option with its own default than
                // ordinary orders.
                string formaPlatnosci = zam.Pobranie ? Opcja(zam, "FormaPlatnosciPobranie", "gotówka") : Opcja(zam, "FormaPlatnosci", "przelew");
                try
                {
                    // Single quotes are doubled so that a name containing an apostrophe keeps the
                    // filter literal intact.
                    dynamic fpl = sesja.CreateObject("CDN.FormyPlatnosci", null)["FPl_Nazwa = '" + formaPlatnosci.Replace("'", "''") + "'"];
                    if (fpl != null) nag.FormaPlatnosci = fpl;
                }
                catch (Exception ex) { DokumentLibraryCore.Log.LogAdd("dsDokumentOpt: RO z BL - forma płatności '" + formaPlatnosci + "': " + ex.Message, 4, "", 0); }

                // magazyn źródłowy z opcji "Magazyn"
                string magazynSym = Opcja(zam, "Magazyn", "");
                if (magazynSym != "")
                {
                    dynamic mag = sesja.CreateObject("CDN.Magazyny", null)["Mag_Symbol ='" + magazynSym.Replace("'", "''") + "'"];
                    PrzypiszMagazynZrodlowy(nag, mag, TypRezerwacjaOdbiorcy);
                }

                // --- pozycje ---
                dynamic elem = nag.Elementy;
                // Index k ties each item to the code resolved for it in the first loop.
                for (int k = 0; k < zam.Pozycje.Count; k++)
                {
                    PozycjaZamowieniaZewnetrznego p = zam.Pozycje[k];
                    dynamic et = elem.AddNew(null);
                    et.TowarKod = kodyTowaru[k];
                    et.Ilosc = (double)p.Ilosc;
                    // A zero or negative VAT rate leaves the item's rate untouched.
                    if (p.StawkaVat > 0) et.Stawka = (double)p.StawkaVat;
                    et.CenaT = (double)p.CenaBrutto;
                }

                // Any option value other than "0", including the default "1", saves the document
                // with Bufor 0.
                bool zatwierdz = Opcja(zam, "ZatwierdzajDok", "1") != "0";
                nag.Bufor = zatwierdz ? 0 : 1;
                sesja.Save();

                // The ID and full number can be read only after Save has written the document.
                wynik.Id = Convert.ToInt32(nag.ID);
                wynik.Numer = Convert.ToString(nag.NumerPelny);
                DokumentLibraryCore.Log.LogAdd("dsDokumentOpt: RO z zamówienia " + zam.System + " " + zam.ZewnetrznyId + " -> " + wynik.Numer + " [" + wynik.Id.ToString() + "]", 3, "", 0);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                DokumentLibraryCore.Log.LogAdd("dsDokumentOpt: RO z zamówienia " + zam.System + " " + zam.ZewnetrznyId + " nie powstało: " + ex.Message, 4, "", 0);
                wynik.ErrStatus = 1; wynik.ErrMsg = ex.Message; wynik.Id = 0;
                return wynik;
            }

            // pola dodatkowe spoza obiektu nagłówka: punkt odbioru (np. paczkomat) i opis
            try
            {
                // This step is reached only after a successful save, because the catch above
                // returns. A failure here is only logged, and the result still reports the created
                // document.
                using (SqlCommand cmd = PoleceniePoErpConn(
                    "UPDATE CDN.TraNag SET\r\n" +
                    " TrN_eSklepKodPaczkomatuPodst = CASE WHEN @Punkt <> '' THEN @Punkt ELSE TrN_eSklepKodPaczkomatuPodst END,\r\n" +
                    " TrN_Opis = CASE WHEN @Opis <> '' THEN @Opis ELSE TrN_Opis END\r\n" +
                    " WHERE TrN_TrNID = @Id"))
                {
                    // The CASE expressions keep the stored value when a parameter is an empty
                    // string. The remarks are cut to 1000 characters, below the 1024 parameter
                    // size.
                    cmd.Parameters.Add("@Punkt", System.Data.SqlDbType.VarChar, 40).Value = Utnij(zam.PunktOdbioru, 40);
                    cmd.Parameters.Add("@Opis", System.Data.SqlDbType.NVarChar, 1024).Value = Utnij(zam.Uwagi, 1000);
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = wynik.Id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { DokumentLibraryCore.Log.LogAdd("dsDokumentOpt: RO " + wynik.Numer + " - nie zapisano pól dodatkowych (paczkomat/opis): " + ex.Message, 4, "", 0); }

            // At this point ErrStatus is still unset and the result carries the new document's ID
            // and number.
            return wynik;
        }
    }
}
