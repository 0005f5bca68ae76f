/*
 * Finds or creates the goods record in the Optima session for one document element row. getTowar
 * tries three lookups in order: the stored Optima id, then the EAN (also matched against item
 * codes and extra EANs), then the code or supplier code. A lookup that throws is ignored, so the
 * next one runs. If nothing matches, it builds a new item from the row and the settings and saves
 * the session. When an item is found or made, its id and code are written back into the row.
 */
using DokumentLibraryCore;
using optimaEdi.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
        protected static object getTowar(dsDokumentOpt.ElementsRow eRow, dynamic Sesja, dynamic knt)
        {
            try
            {
                // A null EAN or code stays null; the other is still trimmed.
                eRow.EAN = eRow.EAN?.Trim();
                eRow.Code = eRow.Code?.Trim();
            }
            catch
            {
            }

            dynamic Towar = null;
            dynamic Towary = Sesja.CreateObject("CDN.Towary", null);
            //wyszukanie po Id - priorytet
            if (eRow.OptimaId != 0)
            {
                try
                {
                    // Any exception from this lookup is ignored and Towar stays null, so the EAN
                    // search runs next.
                    Towar = Towary["Twr_TwrId= " + eRow.OptimaId];
                }
                catch (Exception ex)
                { }
            }

            //szukam po ean - priorytet
            if (Towar == null && (eRow.EAN != null && eRow.EAN != ""))
            {
                Log.LogAdd("Szukam towaru o ean: " + eRow.EAN, 0, "", 0);
                try
                {
                    // Doubling single quotes keeps the value inside the SQL literal, so O'Neil
                    // becomes O''Neil.
                    string eanSql = eRow.EAN.Replace("'", "''");
                    // The EAN is also tried as the item's own code and against the extra EANs
                    // stored for the item in CDN.TwrEan.
                    Towar = Towary["Twr_EAN= '" + eanSql + "' OR Twr_Kod = '" + eanSql + "' OR EXISTS ( select * from [CDN].[TwrEan] where TwE_TwrId = Twr_TwrId and TwE_EAN = '" + eanSql + "' )"];
                }
                catch (Exception ex)
                { }
            }

            //szukam po kodzie - priorytet
            if (Towar == null && eRow.Code != null)
            {
                Log.LogAdd("Szukam towaru o kodzie" + eRow.Code, 0, "", 0);
                try
                {
                    string kodSql = eRow.Code.Replace("'", "''");
                    // Only null is excluded here, so an empty code still runs a lookup. It matches
                    // either the item's own code or its supplier code.
                    Towar = Towary["Twr_Kod= '" + kodSql + "' OR Twr_KodDostawcy= '" + kodSql + "'"];
                }
                catch (Exception ex)
                { }
            }

            if (Towar == null)
            {
                //dodaje towar
                Towar = Towary.AddNew(null);
                Towar.Nazwa = eRow.Name;
                if (knt != null)
                    Towar.Dostawca = knt;
                if (eRow.Code != null && eRow.Code != "")
                {
                    Towar.Kod = eRow.Code;
                    Towar.KodDostawcy = eRow.Code;
                }
                else
                {
                    // Without a code the EAN becomes the item code. This stays null when both are
                    // missing.
                    Towar.Kod = eRow.EAN;
                }
                    

                if (eRow.EAN != null && eRow.EAN != "")
                {
                    Towar.UstawEAN(eRow.EAN);
                    // With EANasCode set, the EAN replaces whichever code was chosen above.
                    if (Properties.Settings.Default.EANasCode)
                           Towar.Kod = eRow.EAN;
                }

                // The 23% rate is the default. A nonzero TaxRate overrides both the sales and
                // purchase rates.
                Towar.StawkaVat = "23.00 %";
                if (eRow.TaxRate != 0)
                {
                    Towar.Stawka = eRow.TaxRate;
                    Towar.StawkaZak = eRow.TaxRate;
                }

                
                Towar.JM = getUM(eRow.UnitOfMeasure, Sesja).Nazwa;
                // The settings act as percentages of the invoice quantity. For example, quantity
                // 40 with IloscMinimalna 25 gives 40*25/100 = 10.
                Towar.IloscMin = (int)Math.Round(eRow.InvoiceQuantity * Properties.Settings.Default.IloscMinimalna / 100, 0);
                Towar.IloscMax = (int)Math.Round(eRow.InvoiceQuantity * Properties.Settings.Default.IloscMaksymalna / 100, 0);
                Towar.IloscZam = (int)Math.Round(eRow.InvoiceQuantity * Properties.Settings.Default.ZamawiajPo / 100, 0);



                // A group is assigned only when the default group name is set and the lookup finds
                // it.
                if(Properties.Settings.Default.GrupaDomyslnaTwrImport != "") {
                    dynamic gElementGrupy = dsMigracja.getGrupaTwr(Sesja, Properties.Settings.Default.GrupaDomyslnaTwrImport);
                    if (gElementGrupy != null)
                    {
                        Towar.TwGGIDNumer = gElementGrupy.GIDNumer;
                        Towar.Grupy.AddNew(null);
                    }
                }
                
                Towar.NumerCeny = Properties.Settings.Default.ImpIdCeny;
                // Every price whose name contains ZAKUP, in any letter case, takes the invoice net
                // unit price.
                foreach (var item in Towar.Ceny)
                {
                    if(item.NazwaCeny.ToUpper().Contains("ZAKUP"))
                        item.WartoscNetto = eRow.InvoiceUnitNetPrice;
                }
                Sesja.Save();
                Log.LogAdd("Towar dodany: "+eRow.Name, 0, "", 0);

            }
            // Storing the id means a later call with this row hits the id lookup first.
            if (Towar != null)
            {
                //zapamietuje id towaru
                eRow.OptimaId = (int)Towar.ID;
                eRow.OptimaKod = (string)Towar.Kod;

            }
            return Towar;
        }
    }
}
