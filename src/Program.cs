/*
 * Starts the program and picks its mode from the first command-line argument: no arguments opens
 * the operations window, KONFIG the settings window, DEKRETY a batch import, and SCHEMAT runs one
 * or more import schemas by id. Before that it links the shared Erp.ERP to a new OptimaErp,
 * restores settings on first run and starts logging. Handled errors set exit code 1, and the ERP
 * session is logged out at the end of every path. Static helpers locate the user's configuration
 * file and copy it to or from a backup directory named in settings. ProgressSinkOpt is a
 * COM-visible receiver that is attached to an Optima object through AdviseProgress; it logs each
 * progress callback and collects error texts for the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DokumentLibrary;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class Program
    {
        /// <summary>
        /// Single ERP instance for the process; Main copies it into Erp.ERP, which the SCHEMAT
        /// branch and the final LogOut use.
        /// </summary>
        public static OptimaErp ERP = new OptimaErp();

        [STAThread]
        public static void Main(string[] args)
        {
            // Must come first, because the SCHEMAT branch and the finally block call through
            // Erp.ERP rather than the field above.
            Erp.ERP = ERP;

            // Runs before logging starts; it may overwrite the settings file from the backup and
            // reload it, so later reads see the restored values.
            checkConfig();

            // The third argument is true only when the program was started with no arguments,
            // which is the case that opens FormOperacje below.
            Log.initLog(false, true, args.Length == 0, "OptimaEdi", 5, new PostepOperacji());
            string param = "";

            // Builds a summary such as "args[0]: SCHEMAT | args[1]: 3 | " in param and echoes each
            // argument to the console.
            for (int licz = 0; licz < args.Length; licz++)
            {
                param += "args[" + licz + "]: " + args[licz] + " | ";
                Console.WriteLine("args[" + licz + "]: " + args[licz]);
            }
            try
            {
                new dsPobieraniePlikow();
                // Mode words are trimmed and upper-cased before comparison, so " schemat" selects
                // the same branch as "SCHEMAT"; any other first argument reaches the final else.
                if (args == null || args.Length == 0)
                {
                    FormOperacje form = new FormOperacje();
                    form.ShowDialog();
                }
                else
                if (args[0].Trim().ToUpper() == "KONFIG")
                {
                    UstawieniaForm form = new UstawieniaForm();
                    form.ShowDialog();
                }
                else
                if (args[0].Trim().ToUpper() == "DEKRETY")
                {
                    FormOperacje.ImportDekPorcjami();
                }
                else
                if (args[0].Trim().ToUpper() == "SCHEMAT")
                {

                    // Example: arguments SCHEMAT "3,7" X run schema 3 and then schema 7, each with
                    // parameter "X"; a non-numeric id makes int.Parse throw, and a missing second
                    // argument throws an index exception; the general handler catches both.
                    string[] idSchematow = args[1].Trim().Split(',');
                    // Schemas run one after another; an exception stops the loop, so the remaining
                    // ids in the list are not run.
                    foreach (string schId in idSchematow)
                    {
                        int schemId = int.Parse(schId);
                        string parametr = "";
                        // The optional third argument is passed unchanged to every schema in the
                        // list; without it each run gets an empty string.
                        if (args.Length > 2)
                        {
                            parametr = args[2];
                        }
                        Log.LogAdd("Uruchom schmemat :" + schemId + " parametry :" + parametr);
                        Log.LogAdd("ERP.ERP =" + (Erp.ERP == null));
                        Erp.ERP.uruchomSchemat(dsSchematyImportu.getSchemat(schemId), new dokForm(), new ImportZdalnyForm(), false, false, true, true, parametr, 0);
                    }
                }
                else
                {
                    string doObslugi = args[0];
                }
            }
            catch (COMException comEx)
            {
                // COMException derives from Exception, so this handler must come before the
                // general one; the console gets the full exception text.
                if (comEx.InnerException != null)
                {
                    Console.WriteLine("Błąd COMException InnerException : " + comEx.InnerException.Message + " zrzut " + comEx);
                }
                else
                {
                    Console.WriteLine("Błąd COMException: " + comEx.Message + " zrzut:" + comEx);
                }
                // The log gets the message of the immediate inner exception, or of the exception
                // itself when there is none.
                Log.LogAdd("Błąd COMException: " + (comEx.InnerException ?? comEx).Message, 4);
                Environment.ExitCode = 1;

            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    Console.WriteLine("Błąd Start InnerException: " + ex.InnerException.Message + " zrzut:" + ex);
                }
                else
                {
                    Console.WriteLine("Błąd start : " + ex.Message + " zrzut:" + ex);
                }
                Log.LogAdd("Błąd start: " + (ex.InnerException ?? ex).Message, 4);
                Environment.ExitCode = 1;
            }
            finally
            {
                // Runs on every path, including after the dialogs close and after a handled error.
                Erp.ERP.LogOut();
            }

        }

        /// <summary>
        /// Przy pierwszym uruchomieniu aktualizuje ustawienia i przywraca konfigurację z katalogu backupu
        /// </summary>
        public static void checkConfig()
        {
            // The block runs only while the saved FirstRun flag is still true, and it saves the
            // flag as false at the end.
            if (optimaEdi.Properties.Settings.Default.FirstRun == true)
            {
                // Upgrade copies user settings saved by an earlier version of the application into
                // the current settings.
                optimaEdi.Properties.Settings.Default.Upgrade();
                // Headless runs keep the upgraded settings without restoring from the backup
                // directory.
                if (!OptimaErp.Headless)
                {
                    restoreConfig();
                }
                // Set after the restore because Reload in restoreConfig replaces the in-memory
                // values with the copied file, which would otherwise overwrite this flag before
                // Save.
                optimaEdi.Properties.Settings.Default.FirstRun = false;
                optimaEdi.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Przywraca konfigurację z katalogu backupu
        /// </summary>
        public static void restoreConfig()
        {
            try
            {
                string configPath = getConfigPath();
                // Both the current file and the backup directory must exist; otherwise nothing is
                // copied and the settings stay as loaded.
                if (configPath != "" && System.IO.File.Exists(configPath))
                {
                    string confignName = optimaEdi.Properties.Settings.Default.ConfigDirectory;
                    if (confignName != "" && System.IO.Directory.Exists(confignName))
                    {
                        // The backup is looked up under the same file name as the current file; if
                        // it is absent, Copy throws and the error goes to pokazBlad.
                        confignName = confignName + @"\" + System.IO.Path.GetFileName(configPath);
                        System.IO.File.Copy(confignName, configPath, true);
                        // Re-reads the settings from the file just overwritten, so the running
                        // program uses the restored values.
                        optimaEdi.Properties.Settings.Default.Reload();
                    }
                }
            }
            catch (Exception ex)
            {
                pokazBlad("Odtworzenie konfiguracji z katalogu backupu nie udało się", ex);
            }
        }

        /// <summary>
        /// Pokazuje bledy optimaEdi: w oknie MsgBox przy pracy interaktywnej,
        /// a w trybie headless wpisuje blad do logu.
        /// </summary>
        private static void pokazBlad(string kontekst, Exception ex)
        {
            if (OptimaErp.Headless)
            {
                Log.LogAdd(kontekst + ": " + ex.Message, 4);
            }
            else
            {
                // The box shows only the exception message, not the context text that the headless
                // branch logs.
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Zwraca ścieżkę istniejącego pliku konfiguracyjnego lub pusty napis
        /// </summary>
        public static string getConfigPath()
        {
            try
            {
                // Tries the roaming user file, then the local user file, then the application's
                // own config, and returns the first that exists on disk; it returns "" when none
                // exists or opening fails.
                var configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoaming);
                if (!System.IO.File.Exists(configFile.FilePath))
                {
                    configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                }
                if (!System.IO.File.Exists(configFile.FilePath))
                {
                    configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                }
                if (System.IO.File.Exists(configFile.FilePath))
                {
                    return configFile.FilePath;
                }
                return ("");
            }
            catch (Exception ex)
            {
                pokazBlad("Nie udało się ustalić ścieżki pliku konfiguracyjnego", ex);
                return "";
            }
        }


        /// <summary>
        /// Kopiuje plik konfiguracyjny do katalogu backupu
        /// </summary>
        public static void backupConfig()
        {
            try
            {
                string configPath = getConfigPath();

                if (configPath != "" && System.IO.File.Exists(configPath))
                {
                    string confignName = optimaEdi.Properties.Settings.Default.ConfigDirectory;
                    // The inner handler reports directory and copy failures with its own message;
                    // the outer one covers failures before that point.
                    try
                    {
                        // An empty ConfigDirectory skips the backup without a message; a missing
                        // directory is created first, and an earlier backup with the same name is
                        // overwritten.
                        if (confignName != "")
                        {
                            if (!(System.IO.Directory.Exists(confignName)))
                            {
                                System.IO.Directory.CreateDirectory(confignName);
                            }

                            string fName = System.IO.Path.GetFileName(configPath);
                            confignName = confignName + @"\" + fName;
                            System.IO.File.Copy(configPath, confignName, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        pokazBlad("Kopia konfiguracji do katalogu backupu nie udała się", ex);
                    }
                }
            }
            catch (Exception e1)
            {
                pokazBlad("Kopia konfiguracji nie udała się", e1);
            }
        }

    }

    /// <summary>
    /// Odbiornik callbackow postepu dla operacji Optimy.
    /// Kazdy komunikat zapisuje sie do logu, bledy sa dodatkowo zbierane.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProgressSinkOpt : IProgressEventsOpt
    {
        /// <summary>
        /// Starts every log line; a null or empty value given to the constructor becomes "Optima".
        /// </summary>
        private readonly string _prefiks;

        /// <summary>
        /// Every non-empty callback text, with its callback name and numeric arguments, in arrival
        /// order.
        /// </summary>
        public readonly List<string> Komunikaty = new List<string>();
        /// <summary>
        /// Only the trimmed texts of callbacks recorded as errors, without the category, so
        /// OpisBledow can join them.
        /// </summary>
        public readonly List<string> Bledy = new List<string>();

        public ProgressSinkOpt(string prefiks)
        {
            _prefiks = string.IsNullOrEmpty(prefiks) ? "Optima" : prefiks;
        }

        public bool MaBledy { get { return Bledy.Count > 0; } }

        public string OpisBledow()
        {
            // Example: errors "A" and "B" give "A | B"; with no errors the result is "".
            return Bledy.Count == 0 ? "" : string.Join(" | ", Bledy.ToArray());
        }

        private void Zapisz(string kategoria, string tresc, bool blad)
        {
            // Null and whitespace-only texts are dropped: they reach neither list nor the log, so
            // they never make MaBledy true.
            if (tresc == null) tresc = "";
            tresc = tresc.Trim();
            if (tresc.Length == 0) return;
            // For ActionFailed(" X ") with the default prefix, this stores "ActionFailed: X" in
            // Komunikaty and "X" in Bledy, and logs "Optima [progress] ActionFailed: X" with 4;
            // non-error callbacks log with 3.
            string linia = kategoria + ": " + tresc;
            Komunikaty.Add(linia);
            if (blad)
            {
                Bledy.Add(tresc);
                Log.LogAdd(_prefiks + " [progress] " + linia, 4);
            }
            else
            {
                Log.LogAdd(_prefiks + " [progress] " + linia, 3);
            }
        }

        public void WillAction(string wsActionName)
        {
            Zapisz("WillAction", wsActionName, false);
        }

        public void ActionCompleted(string wsActionName)
        {
            Zapisz("ActionCompleted", wsActionName, false);
        }

        public void ActionFailed(string sWhyFailed)
        {
            Zapisz("ActionFailed", sWhyFailed, true);
        }

        /// <summary>
        /// SendMessage and SendMessageId are recorded as errors, the same as the two failure
        /// callbacks.
        /// </summary>
        public void SendMessage(int eAction, string sMessage)
        {
            Zapisz("SendMessage(" + eAction + ")", sMessage, true);
        }

        /// <summary>
        /// The id becomes part of the category; for example, id 12 with text "abc" gives
        /// "WillActionId(12): abc".
        /// </summary>
        public void WillActionId(int MsgId, string param)
        {
            Zapisz("WillActionId(" + MsgId + ")", param, false);
        }

        public void ActionCompletedId(int MsgId, string param)
        {
            Zapisz("ActionCompletedId(" + MsgId + ")", param, false);
        }

        public void ActionFailedId(int MsgId, string param)
        {
            Zapisz("ActionFailedId(" + MsgId + ")", param, true);
        }

        public void SendMessageId(int eAction, int MsgId, string param)
        {
            Zapisz("SendMessageId(" + eAction + "," + MsgId + ")", param, true);
        }

        /// <summary>
        /// Percentages are not recorded; the method returns 0 for any value.
        /// </summary>
        public int Progress(int iPercentage)
        {
            return 0;
        }

        public void SetOption(int lOption, string sValue)
        {
            Zapisz("SetOption(" + lOption + ")", sValue, false);
        }

        /// <summary>
        /// Na COM-owym obiekcie Optimy wywoluje AdviseProgress z podanym odbiornikiem.
        /// </summary>
        public static bool Podepnij(object obiektOptimy, ProgressSinkOpt sink)
        {
            // Returns false without a call when either argument is null, and true only when
            // AdviseProgress returned without throwing.
            if (obiektOptimy == null || sink == null) return false;
            try
            {
                // A late-bound call by member name, so the concrete type of the Optima object is
                // not needed at compile time.
                obiektOptimy.GetType().InvokeMember("AdviseProgress",
                    System.Reflection.BindingFlags.InvokeMethod, null, obiektOptimy, new object[] { sink });
                return true;
            }
            catch (Exception ex)
            {
                // Walks to the innermost exception, because reflection wraps the error raised by
                // the called member, and logs its type name and message.
                for (; ex.InnerException != null; ex = ex.InnerException) { }
                Log.LogAdd("ProgressSinkOpt: nie udalo sie podpiac odbiornika postepu: [" + ex.GetType().Name + "] " + ex.Message,
                    4);
                return false;
            }
        }

        public static void Odepnij(object obiektOptimy)
        {
            if (obiektOptimy == null) return;
            try
            {
                // Any failure here is swallowed, so detaching gives the caller nothing to check.
                obiektOptimy.GetType().InvokeMember("UnAdviseProgress",
                    System.Reflection.BindingFlags.InvokeMethod, null, obiektOptimy, new object[0]);
            }
            catch
            {
                // blad odpiecia nie jest istotny
            }
        }
    }
}
