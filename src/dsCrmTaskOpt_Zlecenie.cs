/*
 * Creates a service order in Optima for one CRM task and returns its ID and full number, or an
 * error result that is also recorded against the task. Before creating anything it checks a
 * per-process map of task-to-order results, then the Optima database, and returns an existing
 * order so a re-import never makes a second one. A second per-process map counts failed attempts
 * per task and blocks new attempts once the limit is reached. Failures that happen after the order
 * already has an ID are treated as success. Other failures drop and dispose the shared session.
 */
using DokumentLibraryCore;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsCrmTaskOpt : dsCrmTask
    {
        private dsSchematyImportu.ImportResoult DodajZlecenieSerwisowe(TasksRow task, dsSchematyImportu.ImportSchematRow schemat)
        {
            // Both are declared outside the try so the catch block can read the order's ID and
            // number and return it as saved.
            dsSchematyImportu.ImportResoult resoult = null;
            dynamic zlecenie = null;
            int taskId = Int(() => task.Id);
            try
            {
                // 1) Reimport tego samego zadania (restart / recznie "Importuj ponownie"):
                //    czy zlecenie juz istnieje? (pamiec procesu -> baza Optimy)
                if (taskId != 0)
                {
                    lock (_utworzoneZlecenia)
                    {
                        // The in-memory hit is checked under the lock, but the database lookup
                        // below runs outside it.
                        if (_utworzoneZlecenia.TryGetValue(taskId, out var zZPamieci))
                        {
                            Log.LogAdd("dsCrmTaskOpt: zadanie " + taskId + " ma juz zlecenie " + zZPamieci.Numer + " (pamiec procesu) - nie tworze drugiego", 4);
                            return zZPamieci;
                        }
                    }
                    var zBazy = ZnajdzZlecenieZadania(taskId);
                    if (zBazy != null)
                    {
                        Log.LogAdd("dsCrmTaskOpt: zadanie " + taskId + " ma juz zlecenie " + zBazy.Numer + " w Optimie - adoptuje zamiast tworzyc nowe", 4);
                        // The adopted order is cached so later imports of this task in the same
                        // process skip the database lookup.
                        lock (_utworzoneZlecenia) { _utworzoneZlecenia[taskId] = zBazy; }
                        return zBazy;
                    }

                    // 2) Bezpiecznik: zadanie juz wiele razy nie dalo sie zaimportowac - przerwij,
                    //    zeby nie zasmiecic bazy Optimy kolejnymi probami.
                    int proby;
                    lock (_probyImportu) { _probyImportu.TryGetValue(taskId, out proby); }
                    // This throw is caught by the catch below like any other failure. There the
                    // order is still null, so the ID read fails and the database lookup runs
                    // again; if nothing is found, the attempt counter rises once more.
                    if (proby >= LimitProbImportu)
                    {
                        throw new InvalidOperationException("zadanie " + taskId + " przekroczylo limit 3 prob importu w tym procesie - nie ponawiam (sprawdz zlecenia w Optimie i ustaw ErpId recznie, potem zrestartuj serwer)");
                    }
                }

                // The same session object is used for every lookup, the save and the numbering;
                // the catch block disposes it on failure.
                dynamic sesja = EnsureSesja();

                // definicja zlecenia
                dynamic zlecenia = sesja.CreateObject("CDN.SrsZlecenia", null);
                zlecenie = zlecenia.AddNew(null);

                // Definition and number are set before the remaining fields because the order's
                // warehouse, read further down, is taken from the order after this setup.
                UstawDefinicjeZlecenia(sesja, zlecenie, task, schemat);
                UstawNumerZlecenia(zlecenie, task);

                dynamic kontrahent = GetKontrahent(sesja, task);
                if (kontrahent != null)
                {
                    zlecenie.Podmiot = kontrahent;
                }

                var termin = Dt(() => task.PlanDateFrom);
                // Falls back to the current time when the task has no planned start; a failing
                // setter is ignored rather than aborting the import.
                try { zlecenie.DataDok = termin ?? DateTime.Now; } catch { }

                var opis = Str(() => task.Description);
                // An empty description falls back to the task title. The marker line from
                // ZnacznikZadania is appended to the description in either case.
                if (opis == "")
                {
                    opis = Str(() => task.Title);
                }
                try { zlecenie.Opis = opis + Environment.NewLine + ZnacznikZadania(taskId); } catch { }

                // --- URZADZENIE (SrsUrzadzenia) ---
                int srUId = GetDeviceErpId(task);
                dynamic urzadzenie = GetUrzadzenie(sesja, task);
                if (urzadzenie != null)
                {
                    // The device is first set as an object. SetPropR returns an error text, empty
                    // on success, and a non-empty text triggers the fallback that sets the device
                    // by numeric ID.
                    string bladPola = SetPropR(zlecenie, "SrsUrzadzenie", urzadzenie);
                    if (bladPola.Length > 0)
                    {
                        // nie udalo sie wskazac obiektem - sprobuj wskazac przez ID
                        int urzId = 0;
                        try { urzId = (int)urzadzenie.ID; } catch { }
                        if (urzId != 0)
                        {
                            bladPola = SetPropR(zlecenie, "SrUId", urzId);
                        }
                    }
                    if (bladPola.Length > 0)
                    {
                        Log.LogAdd("dsCrmTaskOpt: nie udalo sie wskazac urzadzenia SrU_SrUId=" + srUId + " na zleceniu: " + bladPola, 4);
                    }
                    else
                    {
                        Log.LogAdd("dsCrmTaskOpt: urzadzenie SrU_SrUId=" + srUId + " wskazane na zleceniu", 3);
                    }
                }
                else if (srUId != 0)
                {
                    // Covers a task that names a device ID which GetUrzadzenie did not return: the
                    // order is still created, only without a device.
                    Log.LogAdd("dsCrmTaskOpt: zadanie wskazuje urzadzenie SrU_SrUId=" + srUId + ", ale nie ma go w Optimie — zlecenie powstanie bez urzadzenia", 4);
                }

                // id magazynu zlecenia (dla czesci)
                int magId = 0;
                try
                {
                    // A zero warehouse, including when reading it throws, means parts are added
                    // without setting MagId.
                    magId = (int)zlecenie.MagId;
                }
                catch { }

                // --- POZYCJE ZLECENIA (czynnosci / czesci) z elementow zadania ---
                // LaczZDokumentami=nie na schemacie wylacza dodawanie pozycji.
                int dodaneCzesci = 0;
                // Only the value "nie", in any letter case, disables adding positions; any other
                // value, including an empty one, keeps them enabled.
                bool lacz = !ParametrSchematu(schemat, "LaczZDokumentami").Equals("nie", StringComparison.OrdinalIgnoreCase);
                if (!lacz)
                {
                    Log.LogAdd("dsCrmTaskOpt: LaczZDokumentami=nie na schemacie - pomijam wyszukiwanie powiazanego dokumentu WCZ dla zadania " + Int(() => task.Id), 3);
                }
                if (lacz)
                try
                {
                    // Fills Elementy with the task's elements for this schema before the loop
                    // reads them.
                    getTaskElemMsSQLDB(schemat, Int(() => task.Id));
                    foreach (ElementyRow element in Elementy)
                    {
                        int twSId = GetTowarId(sesja, Str(() => element.Name));
                        // Elements whose name does not resolve to an item ID are skipped silently.
                        if (twSId == 0) continue;

                        decimal ilosc = 1m;
                        // A zero quantity becomes 1, and so does a quantity that cannot be read.
                        try { if (element.Quantity != 0m) ilosc = element.Quantity; } catch { }

                        string pole = Str(() => element.FieldName).ToUpper();
                        // Classification uses the upper-cased field name. For example, "usluga"
                        // becomes "USLUGA" and is an activity, while "CZESC" starts with "C" but
                        // not "CZYN", so it becomes a part.
                        bool czynnosc = pole.StartsWith("U") || pole.StartsWith("CZYN");

                        if (czynnosc)
                        {
                            dynamic nowyS = zlecenie.Czynnosci.AddNew(null);
                            nowyS.TwrId = twSId;
                            nowyS.Ilosc = ilosc;
                        }
                        else
                        {
                            dynamic nowyC = zlecenie.Czesci.AddNew(null);
                            nowyC.TwrId = twSId;
                            nowyC.Ilosc = ilosc;
                            if (magId != 0)
                            {
                                try { nowyC.MagId = magId; } catch { }
                            }
                            // The quantity to draw is set equal to the ordered quantity.
                            try { nowyC.IloscPobierana = ilosc; } catch { } // Ilosc ze zlecenia
                            try { nowyC.Fakturowac = 1; } catch { }
                            dodaneCzesci++;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // A failure here stops adding further positions but not the import, so the
                    // order is saved with whatever positions were added before the error.
                    Log.LogAdd("dsCrmTaskOpt: błąd dodawania pozycji zlecenia: " + exp.Message, 4);
                }

                sesja.Save();

                // The ID and full number are read only after Save, when the order has been
                // written.
                resoult = new dsSchematyImportu.ImportResoult(
                   (int)zlecenie.ID,
                   (string)zlecenie.NumerPelny, 0);
                Log.LogAdd("dsCrmTaskOpt: dodano zlecenie serwisowe " + resoult.Numer, 0);

                if (taskId != 0)
                {
                    // The result is cached and the failure counter cleared before numbering. If
                    // WymusNumerZlecenia throws, the catch still finds a non-zero ID and returns
                    // success.
                    lock (_utworzoneZlecenia) { _utworzoneZlecenia[taskId] = resoult; }
                    lock (_probyImportu) { _probyImportu.Remove(taskId); }
                }

                WymusNumerZlecenia(sesja, zlecenie, task, resoult);
            }
            catch (Exception e)
            {
                // wyciagnij prawdziwy blad (rejestracja czesto zawija go w wyjatek COM)
                Exception top = e;
                while (top.InnerException != null) top = top.InnerException;

                // Jeśli zlecenie juz zostalo zapisane, blad pojawil sie przy rejestracji lub
                // numerowaniu. Traktuj to jako sukces i zachowaj numer, aby uniknac powtorzen.
                dsSchematyImportu.ImportResoult zapisane = null;
                try
                {
                    // When the order has a non-zero ID it is returned even though an error
                    // occurred. Otherwise the database is searched by task, which covers a save
                    // that went through before the exception.
                    int zlecenieId = 0;
                    try { zlecenieId = (int)zlecenie.ID; } catch { }
                    if (zlecenieId != 0)
                    {
                        string zlecenieNumer = "";
                        try { zlecenieNumer = (string)zlecenie.NumerPelny; } catch { }
                        zapisane = new dsSchematyImportu.ImportResoult(zlecenieId, zlecenieNumer ?? "", 0);
                    }
                    else if (taskId != 0)
                    {
                        zapisane = ZnajdzZlecenieZadania(taskId);
                    }
                }
                catch { }
                if (zapisane != null)
                {
                    Log.LogAdd("dsCrmTaskOpt: zadanie " + taskId + " - blad PO utworzeniu zlecenia " + zapisane.Numer + " (" + top.GetType().Name + ": " + top.Message + ") - traktuje jako sukces, zeby nie tworzyc duplikatow", 4);
                    // Caching the saved result makes the next call for this task return it from
                    // memory instead of trying again.
                    lock (_utworzoneZlecenia) { _utworzoneZlecenia[taskId] = zapisane; }
                    resoult = zapisane;
                    return resoult;
                }

                // Bezpiecznik: ile razy to zadanie sie nie udalo. Po 3 probach
                // przestajemy ponawiac w tym procesie (zob. kontrola na poczatku).
                if (taskId != 0)
                {
                    lock (_probyImportu)
                    {
                        int proby;
                        _probyImportu.TryGetValue(taskId, out proby);
                        // A task with no counter entry starts at 0, so its first failure stores 1.
                        _probyImportu[taskId] = proby + 1;
                    }
                }

                // The message uses the innermost exception, while the dialog below shows the full
                // exception text of the outer one.
                string info = "Nie udalo sie zaimportowac zadania " + Int(() => task.Id)
                    + " (" + Str(() => task.NumberString) + "): "
                    + "[" + top.GetType().Name + "] " + top.Message;
                Log.LogAdd("dsCrmTaskOpt: " + info, 4);

                resoult = new dsSchematyImportu.ImportResoult();
                resoult.Id = 0;
                resoult.Numer = "";
                // ErrStatus 1 with ID 0 and an empty number marks a failed import for the caller
                // and for updateAfterError.
                resoult.ErrStatus = 1;
                resoult.ErrMsg = info;

                try
                {
                    // A failure to record the error is only logged, so the error result is still
                    // returned.
                    dsSchematyImportu.updateAfterError(Int(() => task.Id), resoult, schemat);
                }
                catch (Exception e2)
                {
                    Log.LogAdd("dsCrmTaskOpt: nie udalo sie zapisac bledu importu: " + e2.Message, 4);
                }

                if (!OptimaErp.Headless)
                {
                    MessageBox.Show(info + Environment.NewLine + Environment.NewLine + "Slad:" + Environment.NewLine + e.ToString(), "Import zlecenia serwisowego");
                }
                // Release retained COM objects after a failure; the session goes too, so the
                // unsaved order in it is not saved by the next task's save.
                try { _sesja?.Dispose(); } catch { }
                _sesja = null;
                // Forcing a collection and waiting for finalizers releases the runtime wrappers
                // around COM objects that are no longer referenced, such as the unsaved order.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return resoult;
        }
    }
}
