/*
 * Writes one settled business trip into the Optima ERP through late-bound (dynamic) objects.
 * saveDelToErp logs in and reuses a session and a trips collection held in fields, creating each
 * only when it is null. It then looks up the employee by the row's driver code and builds a trip
 * with one item, adding an advance backed by a cash entry when one is due. Finally it saves and
 * returns either the new trip's ID and number or an error. After a failed save both fields are
 * reset, so the next call opens a new session.
 */
using DokumentLibraryCore;
using System;
using System.Windows.Forms;
using static DokumentLibraryCore.dsSchematyImportu;

namespace optimaEdi
{
    class dsDelegacjeOpt : DokumentLibraryCore.dsDelegacje
    {
        /// <summary>
        /// Shared by every call on this instance; it is only set to null again in the save-failure
        /// branch.
        /// </summary>
        dynamic Sesja;
        dynamic Delegacje;

        public override ImportResoult saveDelToErp(ImportSchematRow schemat, DelegacjeRow dlgRow)
        {
            DokumentLibraryCore.Erp.ERP.LogIn();

            if (Sesja == null && Program.ERP.Login != null)
            {
                Sesja = Program.ERP.Login.CreateSession();
                Log.LogAdd("Otwieram nową sesje Optima");
            }

            if (Delegacje == null)
            {
                Delegacje = Sesja.CreateObject("CDN.Delegacje", null);
            }


            dynamic Pracownicy = Sesja.CreateObject("CDN.Pracownicy", null);

            // The driver code is put between quotes in a filter string, and each single quote in
            // it is doubled, so O'Neil becomes 'O''Neil'.
            dynamic pracownik = Pracownicy["Pra_Kod = " + "'" + dlgRow.Kierowca.Replace("'", "''") + "'"];

            // An unknown driver is an error before the trip is added, so no empty trip stays in the
            // session to be saved with the next one.
            if (pracownik == null)
                return new ImportResoult { ErrStatus = 1, ErrMsg = "nie znaleziono pracownika " + dlgRow.Kierowca };
            dynamic elDelegacji = Delegacje.AddNew(null);

            elDelegacji.PodmiotId = pracownik.ID;
            elDelegacji.PodmiotTyp = 3;
            elDelegacji.DataDok = dlgRow.Poczatek;
            elDelegacji.DataOd = dlgRow.Poczatek;
            elDelegacji.DataDo = dlgRow.Koniec;
            elDelegacji.DataRozliczenia = dlgRow.Koniec;
            elDelegacji.PolecenieWyjazduOperatorId = Sesja.Login.OperatorID;
            elDelegacji.PolecenieWyjazduData = dlgRow.Poczatek;
            elDelegacji.Status = 2; // rozliczona          

            dynamic pozycja = elDelegacji.Elementy.AddNew(null);
            pozycja.DataOd = dlgRow.Poczatek;
            pozycja.DataDo = dlgRow.Koniec;


            // An advance is recorded only for a positive amount; zero or negative leaves the item
            // without one.
            if (dlgRow.Zaliczki > 0)
            {
                dynamic rozliczenie = pozycja.Zaliczki.AddNew(null);
                dynamic Rachunki = Sesja.CreateObject("CDN.Rachunki", null);
                // The account and the document definition are looked up by fixed filter strings.
                dynamic rachunek = Rachunki["BrA_Akronim = 'KASA'"];

                dynamic DefinicjeDokumentow = Sesja.CreateObject("CDN.DefinicjeDokumentow", null);
                dynamic definicja = DefinicjeDokumentow["DDf_Symbol='KW'"];

                dynamic ZapisyKB = Sesja.CreateObject("CDN.ZapisyKB", null);
                dynamic nowyZapis = ZapisyKB.AddNew(null);

                nowyZapis.DataDok = dlgRow.Poczatek;
                nowyZapis.Rachunek = rachunek;
                nowyZapis.DefinicjaDokumentu = definicja;
                nowyZapis.Kwota = dlgRow.Zaliczki;
                // The cash entry is saved in its own call before it is linked to the advance.
                Sesja.Save();

                rozliczenie.ZapisKB = nowyZapis;
            }

            pozycja.DietyKwota = dlgRow.Diety;
            pozycja.RazemWydatkiNoclegi = dlgRow.Noclegi;

            elDelegacji.WydatkiOperatorId = Sesja.Login.OperatorID;
            elDelegacji.WydatkiData = System.DateTime.Now;

            elDelegacji.Status = 3;  // zakończona            



            // procedura aktyalizacji delegacji

            elDelegacji.AktualizujDelegacje();


            // A save failure is returned as an error; the unsaved trip is dropped with its session,
            // so the next trip starts from a new one.
            try
            {
                Sesja.Save();
            }
            catch (Exception err)
            {
                Log.LogAdd("Wystapił błąd podczas zapisu kontrahenta :" + err.Message);
                Sesja.Dispose();
                Sesja = null;
                Delegacje = null;
                // Forcing a collection and waiting for finalizers releases any remaining
                // references to the disposed session's objects.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return new ImportResoult { ErrStatus = 1, ErrMsg = err.Message };
            }




            // On success the result carries the trip's ID and full number as the ERP assigned
            // them.
            return new ImportResoult(elDelegacji.ID, elDelegacji.NumerPelny);

        }




    }
}
