/*
 * Copies one VAT element row onto a new element that it adds, through dynamic calls, to the given
 * register object's Elementy collection. It sets purchase type, category, flag, rate, net, VAT,
 * deductions and an optional category description. When the row's purchase value is nonzero, it
 * also adds an extra amount entry to the register.
 */
using System;
using DokumentLibrary;
using DokumentLibraryCore;

namespace optimaEdi {
    public partial class dsKsiegowoscOpt : dsKsiegowosc {
        public void DodajElementyDoRejestru (object RejestrVAT, DokumentLibrary.dsKsiegowosc.VatElemRow elemR) {
            dynamic Elementy = ((dynamic)RejestrVAT).Elementy;
            Console.WriteLine("Dodawanie elementu: ");
            dynamic ElementVAT = Elementy.AddNew (null);

            Console.WriteLine ("\tDodaję element:");

            // <element>  
            if (elemR.VaT_RodzajZakupu != 0)
                ElementVAT.RodzajZakupu = elemR.VaT_RodzajZakupu;
            Console.WriteLine ("\tRodzaj zakupu ustawiony");

            if (elemR.VaT_Kategoria != "") {
                // Apostrophes in the code are doubled so the value stays one quoted literal in the
                // filter; for example O'K becomes 'O''K'.
                var kategoria = Sesja.CreateObject ("CDN.Kategorie", null)[$"Kat_KodSzczegol = '{elemR.VaT_Kategoria?.Replace ("'", "''")}'"];
                ElementVAT.Kategoria = kategoria;
            }

            ElementVAT.Flaga = elemR.VaT_Flaga;
            ElementVAT.Stawka = elemR.VaT_Stawka;
            Console.WriteLine ("\tStawka ustawiona" + ElementVAT.Stawka + "Flaga :" + ElementVAT.Flaga);

            ElementVAT.Netto = elemR.VaT_Netto;
            Console.WriteLine ("\tNetto ustawione");
            ElementVAT.VAT = elemR.VaT_VAT;
            Console.WriteLine ("\tVAT ustawione");
            ElementVAT.Odliczenia = elemR.VaT_Odliczenia;
            Console.WriteLine ("\tOdliczenia ustawione\n");
            // </element>

            if (elemR.VaT_KatOpis != "")
                ElementVAT.KatOpis = elemR.VaT_KatOpis;
            Console.WriteLine ("\t Zapis ze stawką ustawiona" + ElementVAT.Stawka);

            // A zero purchase value skips the extra amount entry entirely.
            if (elemR.VaT_WartoscZak != 0) {
                dynamic ObjKwoty = ((dynamic)RejestrVAT).KwotyDodatkowe;
                dynamic Kwota = ObjKwoty.AddNew (null);
                // The category code looked up here is the row's category with a K_ prefix, so ABC
                // looks up K_ABC.
                var Kat = Sesja.CreateObject ("CDN.Kategorie", null)["Kat_KodSzczegol = 'K_" + elemR.VaT_Kategoria?.Replace ("'", "''") + "'"];
                if (Kat != null)
                    Kwota.Kategoria = Kat; // Ustawiam obiekt kategorii, jeżeli został znaleziony
                else
                    Log.LogAdd ("Brak kategori: " + "K_" + elemR.VaT_Kategoria);
                // The amount is set even when no category was found and only a log entry was
                // written.
                Kwota.Kwota = elemR.VaT_WartoscZak;
            }
        }
    }


}
