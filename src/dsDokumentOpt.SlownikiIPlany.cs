/*
 * Fills a seller address object by splitting the street-and-number text, finds or creates
 * configuration groups by type and name through a session object, and runs a schema-driven plan
 * import. GetAdres writes into the dynamic object it receives and returns that same object.
 * importPlany connects to the ERP database before running the pre-query and the import.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
        /// <summary>
        /// Splits at the first slash and the first digit. For example, in "Polna 12/3" the slash is
        /// at 8 and the digit at 6, so NrLokalu is "/3", NrDomu is the 2 characters from 6 ("12")
        /// and Ulica is "Polna". With no slash, NrLokalu is empty and the house number runs to the
        /// end.
        /// </summary>
        private object GetAdres(ref dynamic Adres)
        {
            try
            {
                if (SellerStreetAndNumber.Length > 0)
                {
                    int poczatekLokalu = SellerStreetAndNumber.IndexOf('/');
                    if (poczatekLokalu == -1)
                    {
                        poczatekLokalu = SellerStreetAndNumber.Length;
                    }

                    // The house number starts at the first digit. With no digit, i is -1 and
                    // Substring throws once NrLokalu is set, so the catch leaves the house number,
                    // street, postal code, country and city unset.
                    int i = SellerStreetAndNumber.IndexOfAny(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' }, 0);

                    Adres.NrLokalu = SellerStreetAndNumber.Substring(poczatekLokalu).Trim();
                    Adres.NrDomu = SellerStreetAndNumber.Substring(i, SellerStreetAndNumber.Length - i - Adres.NrLokalu.Length).Trim();
                    Adres.Ulica = SellerStreetAndNumber.Substring(0, i).Trim();
                }
                // These three fields are set even when the street text is empty.
                Adres.KodPocztowy = SellerPostalCode;
                Adres.Kraj = SellerCountry;
                Adres.Miasto= SellerCityName;
            }
            catch (Exception ex) { }
            return Adres;
        }

        public static dynamic getUM(string jm, dynamic Sesja)
        {
            return getGrupa(jm, Sesja, 32);
        }

        public static dynamic getGrupa(string jm, dynamic Sesja, int typ)
        {
            dynamic IGrupaJednostekMiar = Sesja.CreateObject("CDN.CfgGrupy", null);



            dynamic jednostka = null;

            try
            {

                // Quotes in the name are doubled for the filter, and a failed lookup is swallowed
                // and treated as not found.
                jednostka = IGrupaJednostekMiar[" Gru_Typ=" + typ.ToString() + " and Gru_Nazwa = '" + (jm ?? string.Empty).Replace("'", "''") + "'"];


            }
            catch
            {

            };


            if (jednostka == null)
            {
                // When no group is found, a new one is added with both name and description set to
                // jm as given, even if it is null.
                jednostka = IGrupaJednostekMiar.AddNew(null);
                jednostka.Typ = typ;
                jednostka.Nazwa = jm;
                jednostka.Opis = jm;
            };

            return jednostka;
        }


        public static void importPlany()
        {
            DokumentLibraryCore.dsSchematyImportu.ImportSchematRow rPlany = DokumentLibraryCore.dsSchematyImportu.getSchematPlany();
            Program.ERP.PolaczSql();

            // The pre-query runs only after PolaczSql, on the ERP connection, before the import.
            DokumentLibraryCore.dsDokument.PreExecquteQuery(DokumentLibraryCore.Erp.conn, rPlany.Isc_PreQuery);
            (new dsDokumentOpt()).importujZodleglejBazy(rPlany, false, false, new DokumentLibrary.dokForm(), new DokumentLibrary.ImportZdalnyForm());
        }
    }
}
