/*
 * Builds a CRM task as a record in the session's CDN.KONTAKTY collection and returns an
 * ImportResoult for it. Isc_Parm3 from the import schema supplies the task's owner and its
 * participants, and each result in the list passed in becomes a linked document. It uses SesjaObj
 * unless SesjaObj or DokumentObj is null, in which case it opens a new session. After Session.Save
 * succeeds, the result holds the task's ID and NumerPelny.
 */
using static DokumentLibraryCore.Erp;
using System;
using System.Collections.Generic;
using static DokumentLibraryCore.dsSchematyImportu;

namespace optimaEdi
{
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
        public override ImportResoult addCRMTask( bool loguj ,List<ImportResoult> list, ImportSchematRow schemat)
        {
           
            ImportResoult ImportResoultRow = new ImportResoult();
     
            
            ERP.LogIn();

                    // === Tworzenie obiektu z dokumentami (Session)
            dynamic Session = SesjaObj;
            
            // If either object is null, a new session is created. Otherwise the task is saved
            // through SesjaObj.
            if ( (SesjaObj==null)||  (DokumentObj== null)  )
            {

                if (loguj)
                {
                    Program.ERP.LogIn();
                }
                    Session = Program.ERP.Login.CreateSession();

               
            }


                // For example, "CRM:5,,12,17" gives "5", "", "12" and "17". The empty entry is
                // skipped, 5 becomes the owner, and 12 and 17 become participants.
                string[] Contractors = schemat.Isc_Parm3.Replace("CRM:","").Split(',');

                var KontaktyMngr = Session.CreateObject("CDN.KONTAKTY", null);
                var Kontakt = KontaktyMngr.AddNew(null);

                    // === Tworzenie obiektu CDN.Kontrahenci
                dynamic Kontrahenci = Session.CreateObject("CDN.Kontrahenci", null);

                // === Wymagane pola nagłowka
                var PodmiotCrm = Kontrahenci["Knt_KntId= 1"];


                // === Pola nagłówka dokumentu
                Kontakt.Podmiot = PodmiotCrm;
                Kontakt.Opis = "Nowa rezerwacje ";


                // === Tworzenie obiektów powiązań
                var Powiazania = Kontakt.Uczestnicy;


                int i = 0;
                foreach (string Contractor in Contractors)
                {
                    if (!string.IsNullOrEmpty(Contractor)) { 
                        try
                        {
                            // i counts only non-empty entries, so the first non-empty entry is the
                            // owner. If that entry fails to parse, i still advances, so the next
                            // entry is added as a participant and does not become the owner.
                            if (i == 0)
                            {
                                int kktid = int.Parse(Contractor);
                                Kontakt.OpiekunId = kktid;
                            }
                            else {

                                int kktid = int.Parse(Contractor);

                                dynamic Powiaz = Powiazania.AddNew();
                                Powiaz.PodmiotTyp = 8;
                                Powiaz.PodmiotId = kktid;
                            }
                        
                            


                        }
                        catch (Exception e) {
                            // A bad entry is only logged. The task is still built and saved
                            // without it.
                            DokumentLibraryCore.Log.LogAdd("Nie dodano opiekuna/uczestnika " + Contractor + " do zadania CRM: " + e.Message, 4);
                        }
                        ++i;
                    }
                }

                Kontakt.Zadanie = 1;
                Kontakt.Przypomnienie = 1;

                // === Tworzenie obiektów powiązań
                var Dokumenty = Kontakt.Dokumenty;

           
                foreach (ImportResoult ir in list)
                {
                    // Each earlier import result is linked by its own Id and Type.
                    var Poz = Dokumenty.AddNew();
                    Poz.DokumentId = ir.Id;
                    Poz.DokumentTyp = ir.Type;
                    Poz.ParentTyp = 700;
                }



             //Zapisanie danych
            try { 
                // If the save fails, the result carries the error and keeps its default Id and Numer.
                Session.Save();
                ImportResoultRow.Id = Kontakt.ID;
                ImportResoultRow.Numer = Kontakt.NumerPelny;
           }  catch (Exception e) {
                ImportResoultRow.ErrStatus = 1;
                ImportResoultRow.ErrMsg = "Nie zapisano zadania CRM: " + e.Message;
                DokumentLibraryCore.Log.LogAdd(ImportResoultRow.ErrMsg, 4);
          }


            // Save errors are not rethrown, so callers must check ErrStatus.
            return ImportResoultRow;
        }
    }
}
