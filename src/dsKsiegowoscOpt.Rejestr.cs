/*
 * Writes one VAT register entry from a VatNagRow into Optima through the given dynamic session. It
 * finds the contractor and copies the header fields, then adds each matching VatElem row through
 * DodajElementyDoRejestru. It saves the session only when SessionAferEach is set, and records the
 * source and Optima IDs with dodajImportDoLoga. On any exception it logs the error, disposes the
 * passed session and stores a new one in this.Sesja.
 */
using DokumentLibrary;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static DokumentLibraryCore.Erp;
using static DokumentLibraryCore.Log;

using DokumentLibraryCore;
using System.Net.Http;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : dsKsiegowosc
    {


        public void saveRejestrToOptima(dsKsiegowosc.VatNagRow row,  dynamic Sesja,  int impSesja, bool SessionAferEach)
        {
            try
            {
                LogAdd("Dodaje zapis w rejestrze w Optimie :" + row.VaN_Dokument);

                dynamic FormyPlatnosci = Sesja.CreateObject("CDN.FormyPlatnosci", null);

                dynamic RejestryVAT = Sesja.CreateObject("CDN.RejestryVAT", null);

               
                dynamic objNag = RejestryVAT.AddNew(null);

                objNag.Typ = row.VaN_Typ;

                Console.WriteLine("Typ ustawiony");

                dynamic objKnt = null;

                // The contractor is looked up by NIP first and by code only if that finds nothing.
                // If both fields are empty or neither lookup matches, Podmiot is set to null.
                if (row.VaN_KntNip != "") objKnt = kontrahenci.GetKntByNIP(row.VaN_KntNip);
                if (row.VaN_KntKod != "" && objKnt == null) objKnt = kontrahenci.GetKntByKod(row.VaN_KntKod);

                
                objNag.Podmiot = objKnt;

                // A blank or whitespace register name falls back to DefaultRejestrVAT.
                objNag.Rejestr = row.VaN_Rejestr.Trim() != "" ? row.VaN_Rejestr : DefaultRejestrVAT;

                Console.WriteLine("Rejestr ustawiony");

                DateTime DataDeklaracji = DateTime.MinValue; //ustalanie daty

                // VaN_DeklRokMies holds year*100+month. For example, 202402 splits into rr 2024
                // and mc 2, and the first of that month plus one month minus one day gives the
                // 29th. Zero leaves DataDeklaracji at MinValue, so the declaration fields below
                // are not set.
                if (row.VaN_DeklRokMies != 0)
                {
                    int rr = row.VaN_DeklRokMies/100;
                    int mc = row.VaN_DeklRokMies - rr*100;

                    DataDeklaracji  = (new DateTime(rr, mc, 1)).AddMonths(1).AddDays(-1); //ostatnia data miesiąca
                }


                objNag.DataWys = row.VaN_DataWys;

                objNag.DataZap = row.VaN_DataZap;

                objNag.DataOpe = row.VaN_DataOpe;

                if (DataDeklaracji != DateTime.MinValue)
                {
                    objNag.DataPrawaOdliczenia = DataDeklaracji;

                    objNag.DataObowiazkuPodatkowego = DataDeklaracji;

                    objNag.DeklRokMies = row.VaN_DeklRokMies;
                }

                // The document number falls back to VaN_IdentKsieg. If both are blank, Dokument is
                // not assigned.
                if (row.VaN_Dokument.Trim() != "")
                {
                    objNag.Dokument = row.VaN_Dokument;
                }
                else if (row.VaN_IdentKsieg.Trim() != "") { objNag.Dokument = row.VaN_IdentKsieg; }

                Console.WriteLine("Dokument ustawiony");

                Console.WriteLine("IdentKsieg ustawiony");

                objNag.RozliczacVAT = row.VaN_RozliczacVat7;

                objNag.RozliczacVATUE = row.VaN_RozliczacVatUE;

                objNag.Rolnik = row.VaN_Rolnik;

                objNag.Finalny = row.VaN_Finalny;

                objNag.Fiskalna = row.VaN_Fiskalna;

                objNag.Export = row.VaN_Export;

                objNag.Detal = row.VaN_Detal;

                objNag.KategoriaOpis = row.VaN_Kategoria;

                objNag.Korekta = row.VaN_Korekta;

                objNag.KorektaDo = row.VaN_KorektaDo;

                objNag.KorektaVAT = row.VaN_KorektaVAT;

                // Single quotes in the name are doubled so the filter string stays valid. A null
                // name becomes an empty literal. If no form matches, the header's payment form is
                // left unchanged.
                dynamic FormaPlatObj = (FormyPlatnosci["FPl_Nazwa = '" + row.VaN_FPNazwa?.Replace("'", "''") + "'"]);

                if (FormaPlatObj != null) objNag.FormaPlatnosci = FormaPlatObj;

                objNag.Termin = row.VaN_TerminPlatn;
                // Selects the element rows whose VaT_VaNID equals this header's ID. With no
                // matches, the header is kept without elements.
                foreach (System.Data.DataRow wiersz in VatElem.Select("VaT_VaNID  =" + row.VaN_VaNID.ToString()))
                {
                    VatElemRow element = (VatElemRow)wiersz;

                    LogAdd("Dodaje element Stawka:" + element.VaT_Stawka.ToString() +" kwota " +element.VaT_Netto.ToString() + ",dok :" + element.VaT_KatOpis);

                    DodajElementyDoRejestru(objNag, element);
                }

                LogAdd("Zapisuje dokument rejestru VAT " + row.VaN_Dokument);

                // The row's dates and payment term are assigned again after the elements are
                // added, so these are the values on the header when it is saved.
                objNag.DataWys = row.VaN_DataWys;

                objNag.DataZap = row.VaN_DataZap;

                objNag.DataOpe = row.VaN_DataOpe;

                objNag.Termin = row.VaN_TerminPlatn;

                if (DataDeklaracji != DateTime.MinValue)
                {
                    objNag.DataPrawaOdliczenia = DataDeklaracji;

                    objNag.DataObowiazkuPodatkowego = DataDeklaracji;

                    objNag.DeklRokMies = row.VaN_DeklRokMies;

                    objNag.Termin = row.VaN_TerminPlatn;
                }

                Console.WriteLine("DataZap ustawiona");

                // When SessionAferEach is false, saving is left to whoever holds the session, so
                // several entries can share one save.
                if (SessionAferEach)
                {
                    Sesja.Save();
                }

                LogAdd("Dodaje informacje do Loga importu " + row.VaN_Dokument);
                // Links the source VaN_VaNID to the Optima entry's ID under this import session,
                // marked as new.
                dodajImportDoLoga(RodzajImportu.RejestryVat, row.VaN_VaNID, (int)objNag.ID, impSesja, StanImportu.Nowy);


                LogAdd("Dokument dodany " + row.VaN_Dokument);
            }
            catch(Exception e)
            {
                LogAdd("Wystąpił błąd podczas dodawania rejestru " + e);
                // The half-built entry is discarded with its session; the next entry starts from a new one.
                Sesja?.Dispose();
                this.Sesja = Program.ERP.Login?.CreateSession();
            }
        }
    }
}
