/*
 * Applies amounts imported for each employee to an Optima ERP database through a late-bound
 * (dynamic) session object, and records the outcome on each row of the inherited Pracownicy table.
 * Two batch methods read a file into that table, open a session only if none is held, and walk
 * every row. Two single-row overrides instead replace the held session on each call and return an
 * ImportResoult. Employees are matched by code first and then by numeric id, and each change is
 * saved with Sesja.Save() right after its value is set.
 */
namespace optimaEdi
{
    using System;

    internal class dsPracownicyOpt : DokumentLibraryCore.dsPracownicy
    {
        /// <summary>
        /// ERP session shared by every method. The batch imports create it only when it is null and
        /// reuse it afterwards, while the saveToERP overrides dispose it and create a new one on
        /// each call.
        /// </summary>
        private dynamic Sesja;

        #region Umowy
        /// <summary>
        /// Adds each row's Kwota to the gross amount of one current contract of the matched
        /// employee, saving after each change, then shows all rows in a dialog.
        /// </summary>
        public void UruchomImportUmowyZlecenia(string fileName, int Miesiac)
        {
            this.readPracownicy(fileName);

            DokumentLibraryCore.Erp.ERP.LogIn();
            // A session opened by an earlier import is still in Sesja and is reused here.
            if (Sesja == null && Program.ERP.Login != null)
            {
                Sesja = Program.ERP.Login.CreateSession();
                DokumentLibraryCore.Log.LogAdd("Otwieram nową sesje Optima");
            }

            // One employee collection serves all rows; its string indexer takes a filter
            // expression, and a null result is treated as no match.
            dynamic pracownicy = Sesja.CreateObject("CDN.Pracownicy", null);

            foreach (DokumentLibraryCore.dsPracownicy.PracownicyRow pr in base.Pracownicy)
            {
                // Timestamp and operator are set on every row before the lookup, so rows with no
                // matching employee carry them too.
                pr.TS = DateTime.Now;
                pr.OperatorId = Sesja.Login.OperatorID;
                dynamic placownik = null;
                // Code takes precedence over id; single quotes in the code are doubled so the
                // filter keeps a valid quoted literal, e.g. A'B becomes A''B. A row with an empty
                // code and id 0 is never looked up.
                if (pr.PracKod != "")
                    placownik = pracownicy["Pra_Kod = '" + pr.PracKod.Replace("'", "''") + "'"];
                else if (pr.PracId != 0)
                    placownik = pracownicy["PRA_PraId = " + pr.PracId.ToString()];
                if (placownik != null)
                {
                    bool found = false;
                    foreach (dynamic umowa in placownik.Umowy)
                    {
                        // Contracts whose period ended on or before the same day one month ago are
                        // skipped: one ending exactly a month before today is skipped, one ending
                        // a day later is updated.
                        if (umowa.Okres.Do <= DateTime.Today.AddMonths(-1))
                            continue;
                        // Only the first contract that passes the check is changed, because the
                        // break below ends the loop whether the save succeeds or fails; e.g. gross
                        // 3000 and Kwota 500 give 3500.
                        dynamic poprzednieBrutto = umowa.Brutto;
                        pr.WartoscPoprzenia = poprzednieBrutto;
                        umowa.Brutto = poprzednieBrutto + pr.Kwota;
                        found = true;
                        try
                        {
                            Sesja.Save();
                            // New value and info are written only after a successful save.
                            pr.WartoscNowa = umowa.Brutto;
                            pr.Info = "Zmieniono :" + umowa.NumerPelny;
                        }
                        catch (Exception e)
                        {
                            DokumentLibraryCore.Log.LogAdd("Wystapił błąd podczas zapisu kontrahenta :" + e.Message);
                            pr.Info = "BŁAD: " + e.Message;
                            // The unsaved raise is taken back, so a later row's save does not store it.
                            umowa.Brutto = poprzednieBrutto;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        break;
                    }
                    // found stays false when every contract was skipped or the employee has none.
                    if (!found)
                        pr.Info = "Nie znaleziono umowy";
                }
                else
                    pr.Info = "nie znaleziono pracownika";
            }
            // The rows are merged into the dialog's own data set, so it shows every row's Info,
            // including the not-found ones; ShowDialog blocks until the dialog closes.
            ImportPracInfoForm frm = new ImportPracInfoForm();
            frm.dsPracownicy1.Pracownicy.Merge(base.Pracownicy);
            frm.ShowDialog();
            frm.Dispose();
        }

        #endregion


        #region Dodatek
        /// <summary>
        /// Sets the matched employee's payroll element of type DodatekId, on the payout belonging
        /// to payroll list LpId, to each row's Kwota, replacing the old value rather than adding to
        /// it.
        /// </summary>
        public void UruchomImportDodatkow(string fileName, int LpId, int DodatekId)
        {
            this.readPracownicy(fileName);

            DokumentLibraryCore.Erp.ERP.LogIn();
            if (Sesja == null && Program.ERP.Login != null)
            {
                Sesja = Program.ERP.Login.CreateSession();
                DokumentLibraryCore.Log.LogAdd("Otwieram nową sesje Optima");
            }
            dynamic pracownicy = Sesja.CreateObject("CDN.Pracownicy", null);

            foreach (DokumentLibraryCore.dsPracownicy.PracownicyRow pr in base.Pracownicy)
            {

                dynamic placownik = null;
                if (pr.PracKod != "")
                    placownik = pracownicy["Pra_Kod = '" + pr.PracKod.Replace("'", "''") + "'"];
                else if (pr.PracId != 0)
                    placownik = pracownicy["PRA_PraId = " + pr.PracId.ToString()];
                if (placownik != null)
                {
                    bool found = false;
                    foreach (dynamic wyplata in placownik.Wyplaty)
                    {
                        // Only the first payout on list LpId is examined; if it lacks the element,
                        // the row reports that and later payouts are not searched.
                        if ((int)wyplata.ListaPlac.ID == LpId)
                        {
                            found = true;
                            bool foundElement = false;
                            foreach (dynamic element in wyplata.Elementy)
                            {
                                // Elements are matched by their type id, and only the first match
                                // is changed.
                                if (element.ID.Typ == DodatekId)
                                {
                                    foundElement = true;
                                    pr.WartoscPoprzenia = element.Wartosc;
                                    element.Wartosc = pr.Kwota;
                                    try
                                    {
                                        Sesja.Save();
                                        pr.Info = "OK";
                                    }
                                    catch (Exception e)
                                    {
                                        DokumentLibraryCore.Log.LogAdd("Wystapił błąd podczas zapisu kontrahenta :" + e.Message);
                                        // The error is appended to whatever Info the row already
                                        // holds.
                                        pr.Info = pr.Info + "BŁĄD:" + e.Message;
                                        // The unsaved value is taken back, so a later row's save
                                        // does not store it.
                                        element.Wartosc = pr.WartoscPoprzenia;
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }
                                    // Read back after the save attempt, so after a failed save it
                                    // shows the value still stored.
                                    pr.WartoscNowa = element.Wartosc;
                                    break;
                                }
                            }
                            if (!foundElement)
                                pr.Info = "Nie znaleziono elementu" ;
                            break;
                        }
                    }
                    if (!found)
                        pr.Info = "Nie znaleziono Listy Płac na pracowiku";
                }
                else
                    pr.Info = "nie znaleziono pracownika";
            }
            ImportPracInfoForm frm = new ImportPracInfoForm();
            frm.dsPracownicy1.Pracownicy.Merge(base.Pracownicy);
            frm.ShowDialog();
            frm.Dispose();
        }
        #endregion
        #region DokEprach
        /// <summary>
        /// Shows all rows of the table in the result dialog and returns "OK" whatever the rows'
        /// Info says.
        /// </summary>
        public override string PresentResoult()
        {
            ImportPracInfoForm frm = new ImportPracInfoForm();
            frm.dsPracownicy1.Pracownicy.Merge(base.Pracownicy);
            frm.ShowDialog();
            frm.Dispose();
            return "OK";
        }
        #endregion
        #region Umowy
        /// <summary>
        /// Single-row form of the contract import, with the same matching and skip rule, but the
        /// outcome also goes into the returned ImportResoult. When no employee or no current
        /// contract is found, none of the result's fields are set here and only pr.Info gives the
        /// reason.
        /// </summary>
        public override DokumentLibraryCore.dsSchematyImportu.ImportResoult saveToERPZlecenia(DokumentLibraryCore.dsPracownicy.PracownicyRow pr,
          DokumentLibraryCore.dsSchematyImportu.ImportSchematRow schemat)
        {
            DokumentLibraryCore.Erp.ERP.LogIn();
            // A new session is created on every call; the one already held in Sesja is closed.
            if (Sesja != null)
                Sesja.Dispose();
            Sesja = Program.ERP.Login.CreateSession();

            DokumentLibraryCore.dsSchematyImportu.ImportResoult importResult = new DokumentLibraryCore.dsSchematyImportu.ImportResoult();

            dynamic pracownicy = Sesja.CreateObject("CDN.Pracownicy", null);

            pr.TS = DateTime.Now;
            pr.OperatorId = Sesja.Login.OperatorID;
            dynamic placownik = null;
            if (pr.PracKod != "")
                placownik = pracownicy["Pra_Kod = '" + pr.PracKod.Replace("'", "''") + "'"];
            else if (pr.PracId != 0)
                placownik = pracownicy["PRA_PraId = " + pr.PracId.ToString()];
            if (placownik != null)
            {
                // When the employee was matched by id, the row's empty code is filled from the
                // employee.
                if (pr.PracKod == "")
                    pr.PracKod = placownik.Kod;
                bool found = false;
                foreach (dynamic umowa in placownik.Umowy)
                {
                    if (umowa.Okres.Do <= DateTime.Today.AddMonths(-1))
                        continue;
                    dynamic poprzednieBrutto = umowa.Brutto;
                    pr.WartoscPoprzenia = poprzednieBrutto;
                    umowa.Brutto = poprzednieBrutto + pr.Kwota;
                    found = true;
                    try
                    {
                        Sesja.Save();
                        pr.WartoscNowa = umowa.Brutto;
                        pr.Info = "Zmieniono :" + umowa.NumerPelny;
                    }
                    catch (Exception e)
                    {
                        DokumentLibraryCore.Log.LogAdd("Wystapił błąd podczas zapisu kontrahenta :" + e.Message);
                        pr.Info = "BŁAD: " + e.Message;
                        // ErrStatus 1 and ErrMsg carry the failure to the caller.
                        importResult.ErrStatus = 1;
                        importResult.ErrMsg = pr.Info;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    // These fields are filled after both success and failure. After a failure
                    // pr.WartoscNowa was not set in this call, so NewValue is whatever the row
                    // already held.
                    importResult.Id = umowa.ID;
                    importResult.Numer = pr.Info;
                    importResult.OldValue = pr.WartoscPoprzenia;
                    importResult.NewValue = pr.WartoscNowa;
                    break;
                }
                if (!found)
                    pr.Info = "Nie znaleziono umowy";
            }
            else
                pr.Info = "nie znaleziono pracownika";
            return importResult;
        }
        #endregion

        #region Wyplaty
        /// <summary>
        /// Single-row payroll update: the element type comes from the row's ElementId, and the
        /// payout is the employee's one for the month after the row's month and year.
        /// </summary>
        public override DokumentLibraryCore.dsSchematyImportu.ImportResoult saveToERPWyplaty(DokumentLibraryCore.dsPracownicy.PracownicyRow pr,
      DokumentLibraryCore.dsSchematyImportu.ImportSchematRow schemat)
        {
            int DodatekId = pr.ElementId;
            DokumentLibraryCore.Erp.ERP.LogIn();
            if (Sesja != null)
                Sesja.Dispose();
            Sesja = Program.ERP.Login.CreateSession();

            DokumentLibraryCore.dsSchematyImportu.ImportResoult importResult = new DokumentLibraryCore.dsSchematyImportu.ImportResoult();
            // A zero amount ends the call before any lookup, with Id 0 and the reason in Numer; in
            // this case the row's month is not advanced.
            if (pr.Kwota == 0.00m)
            {
                pr.Info = "Zerowa Kwota wypłaty";
                importResult.Id = 0;
                importResult.Numer = pr.Info;
                return importResult;
            }
            dynamic pracownicy = Sesja.CreateObject("CDN.Pracownicy", null);
            dynamic placownik = null;
            if (pr.PracKod != "")
                placownik = pracownicy["Pra_Kod = '" + pr.PracKod.Replace("'", "''") + "'"];
            else if (pr.PracId != 0)
                placownik = pracownicy["PRA_PraId = " + pr.PracId.ToString()];
            // The row's month is advanced in place, so the stored row changes: Miesiac 5 becomes
            // 6, and Miesiac 12 becomes 1 with Rok raised by one. Calling this twice for the same
            // row advances it twice.
            pr.Miesiac = pr.Miesiac + 1;
            if (pr.Miesiac > 12)
            {
                pr.Miesiac = 1;
                pr.Rok = pr.Rok + 1;
            }

            dynamic listaPlac = null;
            // The payout lookup runs even without a matched employee, falling back to pr.PracId,
            // but its result is used only when an employee was found.
            dynamic Wyplaty = Sesja.CreateObject("CDNWyplaty.Wyplaty", null);
            try
            {
                // The payroll is looked up by the employee found (by code or id); a lookup failure
                // leaves listaPlac null.
                listaPlac = Wyplaty["WPL_PraId=" + (placownik != null ? placownik.ID.ToString() : pr.PracId.ToString()) + " and WPL_Miesiac=" + pr.Miesiac.ToString() +
            " and WPL_Rok=" + pr.Rok.ToString()];
            }
            catch (Exception)
            {

            }
            if (placownik != null)
            {
                if (pr.PracKod == "")
                    pr.PracKod = placownik.Kod;
                // foundLista is true exactly when the lookup returned a payout; an exception
                // during the lookup is reported the same way as no payout.
                bool foundLista = false;
                if (listaPlac != null)
                {
                    foundLista = true;
                    bool found = false;
                    foreach (dynamic wyplata in listaPlac.Elementy)
                    {

                        // Only the first element of type DodatekId is changed, and its value is
                        // replaced, not increased.
                        if (wyplata.ID.Typ == DodatekId)
                        {
                            found = true;
                            pr.WartoscPoprzenia = wyplata.Wartosc;
                            wyplata.Wartosc = pr.Kwota;
                            try
                            {
                                Sesja.Save();
                                pr.Info = "OK";
                            }
                            catch (Exception e)
                            {
                                DokumentLibraryCore.Log.LogAdd("Wystapił błąd podczas zapisu kontrahenta :" + e.Message);
                                pr.Info = pr.Info + "BŁĄD:" + e.Message;
                                wyplata.Wartosc = pr.WartoscPoprzenia;
                                importResult.ErrStatus = 1;
                                importResult.ErrMsg = pr.Info;
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }
                            // Read back after the save attempt: after a failure this is the
                            // restored old value, so NewValue equals OldValue.
                            pr.WartoscNowa = wyplata.Wartosc;
                            importResult.Id = wyplata.ID;
                            importResult.Numer = pr.Info;
                            importResult.OldValue = pr.WartoscPoprzenia;
                            importResult.NewValue = pr.WartoscNowa;
                            break;
                        }
                    }
                    if (!found)
                        pr.Info = "Nie znaleziono elementu";
                }
                if (!foundLista)
                    pr.Info = "Nie znaleziono Listy Płac na pracowiku";
            }
            else
                pr.Info = "nie znaleziono pracownika";
            // If no employee, payout or element was found, none of the result's fields are set
            // here and pr.Info carries the reason.
            return importResult;
        }
        #endregion
    }
}
