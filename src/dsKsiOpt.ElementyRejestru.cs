/*
 * Adds a new element to the register's element collection and fills it from the dataset row:
 * purchase type, up to two categories, flag, rate, net, VAT and deductions, logging each step to
 * the console. Both categories are looked up through the dynamic session with a filter on the
 * detail code.
 */
using DokumentLibrary;
using DokumentLibrary.ListaDokumentowCDN;
using DokumentLibrary.ListaDokumentowNexo;
using DokumentLibraryCore;
using optimaEdi;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsKsiOpt:dsKsi
    {
        dynamic Sesja;
        /// <summary>
        /// Adds one line item to RejestrVAT from elemR; the session in Sesja must be set before
        /// this is called, since the categories are looked up through it.
        /// </summary>
        public  void DodajElementyDoRejestru(dynamic RejestrVAT, DokumentLibraryCore.dsKsi.ElementyRow elemR)
        {
            var Elementy = RejestrVAT.Elementy;
            Console.WriteLine("Dodawanie elementu: " );
            dynamic Element = Elementy.AddNew(null);
            Console.WriteLine("\tDodaję element:");
            // A zero purchase type leaves the element's own value unchanged.
            if (elemR.VaT_RodzajZakupu != 0)
                Element.RodzajZakupu = elemR.VaT_RodzajZakupu;
            Console.WriteLine("\tRodzaj zakupu ustawiony");
            if (elemR.VaT_KatOpis != "")
            {
                // A failed lookup, such as when no category has that code, is swallowed, and
                // Kategoria stays unset.
                try
                {
                    dynamic kat=Sesja.CreateObject("CDN.Kategorie", null);
                    // Single quotes are doubled so the code stays inside the filter literal: A'B
                    // becomes 'A''B'.
                    dynamic katobj = kat["Kat_KodSzczegol = '" + elemR.VaT_KatOpis.Replace("'", "''") + "'"];
                    Element.Kategoria = katobj ;
                }
                catch { }
            }
            if (elemR.VaT_Kat2Opis != "")
            {
                try
                {
                    dynamic kat = Sesja.CreateObject("CDN.Kategorie", null);
                    dynamic katobj = kat["Kat_KodSzczegol = '" + elemR.VaT_Kat2Opis.Replace("'", "''") + "'"];
                    Element.Kategoria2 = katobj;
                }
                catch { }
            }

            Element.Flaga = elemR.VaT_Flaga;
            Element.Stawka = (double)elemR.VaT_Stawka;

            Console.WriteLine("\tStawka ustawiona"+ Element.Stawka+"Flaga :"+ Element.Flaga);
            Element.Netto = elemR.VaT_Netto;
            Console.WriteLine("\tNetto ustawione");

            Element.VAT = elemR.VaT_VAT;
            Console.WriteLine("\tVAT ustawione");
            Element.Odliczenia = elemR.VaT_Odliczenia;
            Console.WriteLine("\tOdliczenia ustawione\n");
            // KatOpis is copied whenever a primary code exists, even if the category lookup above
            // failed.
            if (elemR.VaT_KatOpis != "")
                Element.KatOpis = elemR.VaT_KatOpis;
            Console.WriteLine("\t Zapis ze stawką ustawiona" + Element.Stawka);


         
        }



    }
}
