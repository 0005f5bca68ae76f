/*
 * Connects the program to the Optima ERP through the CDNBASE.Application COM object and opens a
 * SQL Server connection to the same company database. LogIn creates the COM application, locks it
 * and logs in using module flags taken from two configuration sources. PolaczSql then builds a
 * connection string from the resulting Login object and stores it in the shared static Erp.conn
 * and, when needed, Erp.remoteConn. When a host already supplies a Login through initLib,
 * Biblioteka is set and LogIn and LogOut do nothing. The Headless flag decides whether failures
 * throw or show a message box.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using DokumentLibrary;
using DokumentLibraryCore;
using System.Configuration;
using static System.Net.WebRequestMethods;

namespace optimaEdi
{
    /// <summary>
    /// Optima-specific Erp implementation; its dynamic Application and Login members carry the COM
    /// session that PolaczSql and getOperator read.
    /// </summary>
    public class OptimaErp : Erp
    {

        /// <summary>
        /// Tryb pracy bez GUI (uruchomienie z linii poleceń, ścieżka SQL). Gdy true,
        /// błędy logowania/połączenia są rzucane jako wyjątki zamiast MessageBox.
        /// Ustawiane przez silnik serwera (OptimaServerEngine) albo przez wołającego przed uruchomieniem.
        /// </summary>
        public static bool Headless = false;

        /// <summary>
        /// Raportuje niepowodzenie do zewnętrza, jeżeli to możliwe
        /// </summary>
        /// <param name="komunikat"></param>
        /// <param name="ex"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public static void BladOperacji(string komunikat, Exception ex = null)
        {
            // In headless mode the message is logged at ERROR and rethrown with ex as the inner
            // exception, so the caller's flow stops here.
            if (Headless) // jeżeli nieobecność interakcji z użytkownikiem
            {
                Log.LogAdd(komunikat, (int)DokumentLibraryCore.Log.LogLevel.ERROR); // przynajmniej odnotuj to w logu

                throw new InvalidOperationException(komunikat, ex);
            }

            // In GUI mode ex is not shown or logged, and the method returns normally, so the
            // caller keeps running after the dialog.
            MessageBox.Show(komunikat);

        }
        /// <summary>
        /// COM application object created in LogIn and released in LogOut; LockApp and UnlockApp
        /// are called on it.
        /// </summary>
        public dynamic Application;
        /// <summary>
        /// Dynamic Optima login object; null means no session, and LogIn does nothing while it is
        /// set.
        /// </summary>
        public dynamic Login;
        /// <summary>
        /// Captured once during type initialization, before any LogIn call moves
        /// Environment.CurrentDirectory to optimaPath.
        /// </summary>
        public static string currentDIr = Environment.CurrentDirectory;

        /// <summary>
        /// Bazo jest otwierana na podstawie obiektu optimaAPI Login.
        /// </summary>
        /// <param name="login"></param>
        public static void initLib(object login)
        {
            // Setting Biblioteka turns LogIn and LogOut into no-ops, so the host that owns this
            // Login also owns its lifetime.
            Program.ERP.Login = login;
            Program.ERP.Biblioteka = true;
            Erp.ERP = Program.ERP;
            // Initializes logging with the "OptimaExt" name and a progress object; the window flag
            // comes from library settings.
            Log.initLog(true, false, DokumentLibrary.Properties.Settings1.Default.ShowLogWindow, "OptimaExt", 5, new PostepOperacji());
        }
        public OptimaErp() : base()
        {
            // Fills the inherited data-set fields with their Optima implementations, so base-class
            // code works against this ERP.
            dokument = new dsDokumentOpt();
            kontrahenci = new dsKontrahenciOpt();
            taski = new dsCrmTaskOpt();
            cechy = new dsCechyOpt();
            powiadomienia = new dsPowiadomienia();
            ksiegowosc = new dsKsiegowoscOpt();
            ksi = new dsKsiOpt();
            delegacje = new dsDelegacjeOpt();
            Pracownicy = new dsPracownicyOpt();
            zalacznniki = new dsAttachmentOpt();
            DocForm = new dokForm();
            PytajOPlik = new PytajOPlik();
            WMS = new dsWmsDocumentsOptima();
        }

        /// <summary>
        /// Logowanie do bazy przez obiekt COM CDNBASE.Application.
        /// </summary>
        public override void LogIn()
        {
            // In library mode the session comes from initLib and must not be replaced here.
            if (!Biblioteka)
            {
                if (Login == null)
                {
                    Log.LogAdd("łącze z Optima");
                    string user = Properties.Settings.Default.user;
                    string password = Properties.Settings.Default.password;
                    string file_dane = Properties.Settings.Default.database;
                    // The first five module flags come from Properties.Settings and are turned
                    // into 0/1 integers.
                    int Handel = 0;
                    int KasBank = 0;
                    int KasBankPlus = 0;
                    int CRMSymfonia = 0;
                    int Serwis = 0;

                    if (Properties.Settings.Default.ModulHandel == true)
                        Handel = 1;
                    if (Properties.Settings.Default.ModulKH == true)
                        KasBank = 1;
                    if (Properties.Settings.Default.ModulKHP == true)
                        KasBankPlus = 1;
                    if (Properties.Settings.Default.ModulCRM == true)
                        CRMSymfonia = 1;
                    if (Properties.Settings.Default.ModulSerwis == true)
                        Serwis = 1;

                    // The remaining flags come from appSettings through Czy, so a missing key
                    // simply switches the module off.
                    int ObiegDok = Czy("Optima.ModulObiegDokumentow") ? 1 : 0;
                    int ModulKasaBank = Czy("Optima.ModulKasaBank") ? 1 : 0;
                    int ModulKasaBankPlus = Czy("Optima.ModulKasaBankPlus") ? 1 : 0;
                    int ModulHandelPlus = Czy("Optima.ModulHandelPlus") ? 1 : 0;
                    int ModulCRMPlus = Czy("Optima.ModulCRMPlus") ? 1 : 0;
                    int ModulKsiegaPodatkowa = Czy("Optima.ModulKsiegaPodatkowa") ? 1 : 0;
                    int ModulSrodkiTrwale = Czy("Optima.ModulSrodkiTrwale") ? 1 : 0;
                    int ModulFaktury = Czy("Optima.ModulFaktury") ? 1 : 0;
                    int ModulPlaceKadry = Czy("Optima.ModulPlaceKadry") ? 1 : 0;
                    int ModulPlaceKadryPlus = Czy("Optima.ModulPlaceKadryPlus") ? 1 : 0;
                    int ModulAnalizy = Czy("Optima.ModulAnalizy") ? 1 : 0;
                    int ModulDetal = Czy("Optima.ModulDetal") ? 1 : 0;
                    int ModulBiuroRachunkowe = Czy("Optima.ModulBiuroRachunkowe") ? 1 : 0;
                    // Order matters: the array is passed positionally as Application.Login's
                    // module arguments, so inserting or reordering entries changes which module
                    // each flag enables.
                    object[] mdl = {
                        ModulKsiegaPodatkowa, KasBank, KasBankPlus, ModulSrodkiTrwale,
                        ModulFaktury, Handel, ModulPlaceKadry, ModulPlaceKadryPlus, CRMSymfonia,
                        ModulAnalizy, ModulDetal, ModulBiuroRachunkowe, Serwis, ObiegDok,
                        ModulKasaBank, ModulKasaBankPlus, ModulHandelPlus, ModulCRMPlus };
                    #region Przypisywanie obiektu Login erp

                    try
                    {
                        // The working directory is changed process-wide before the COM object is
                        // created and is not restored in this method.
                        Environment.CurrentDirectory = Properties.Settings.Default.optimaPath;
                        Application = Activator.CreateInstance(Type.GetTypeFromProgID("CDNBASE.Application"));
                        // The application is locked before login; LogOut calls UnlockApp to
                        // release it.
                        Application.LockApp(513, 5000, null, null, null, null);
                        Login = Application.Login(user, password, file_dane,
                                mdl[0], mdl[1], mdl[2], mdl[3], mdl[4], mdl[5],
                                mdl[6], mdl[7], mdl[8], mdl[9], mdl[10],
                                mdl[11], mdl[12], mdl[13], mdl[14], mdl[15],
                                mdl[16], mdl[17]
                            );
                        Log.LogAdd("Udało się połączyć z Optima." + Login.OperatorParam.Akronim + " baza :" + Login.Firm.Name + "\n\t conn string" + Login.Firm.Connection.ConnectionString);
                    }
                    catch (Exception e)
                    {
                        // The full exception, including its stack trace, goes to the log before
                        // the headless or GUI branch is chosen.
                        Log.LogAdd("Błąd podczas logowania do Optimy: " + e, (int)DokumentLibraryCore.Log.LogLevel.ERROR);

                        // W trybie headless awaria logowania musi iść w górę,
                        // żeby wywołujący ją zauważył, a nie cicho wracał z pustym Login.
                        if (Headless)
                        {
                            // Cleanup errors are swallowed so that the login exception, not a
                            // secondary one, reaches the caller.
                            try { LogOut(); } catch { } // sprzątanie na ile się da, bez wpływu na wynik
                            throw new InvalidOperationException(
                                $"Nie udało się zalogować do Optimy (operator '{user}', firma '{file_dane}', katalog '{Properties.Settings.Default.optimaPath}'). Szczegóły: {e.Message}",
                                e);
                        }

                        // Here the method returns without throwing, so callers must check Login
                        // themselves.
                        MessageBox.Show("Błąd podczas logowania " + e);

                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Example: "true", " True " or "1" give true; "0", "yes", empty or a missing key give
        /// false.
        /// </summary>
        private static bool Czy(string klucz)
        {
            var v = ConfigurationManager.AppSettings[klucz];
            if (string.IsNullOrWhiteSpace(v)) return false;
            if (bool.TryParse(v.Trim(), out var b)) return b;
            return v.Trim() == "1"; // "1" jako prawda w konfigu
        }
        /// <summary>
        /// Wylogowanie i odblokownanie uzytkownika na bazie w systemie erp.
        /// </summary>
        public override void LogOut()
        {
            // In library mode the host owns the session, so nothing is cleared or unlocked.
            if (!Biblioteka)
            {
                try
                {
                    // Login is cleared first so it is null even if UnlockApp throws; any
                    // exception, including calling UnlockApp on a null Application, is swallowed.
                    Login = null;
                    Application.UnlockApp();
                    Application = null;
                }
                catch (Exception)
                {
                    
                }
            }
        }

        /// <summary>
        /// Połączenie z bazą danych Erp z uzyskanym obiektem Login z biblioteki optimaApi2.
        /// </summary>
        /// <returns>true , jeżeli połączono</returns>
        public override bool PolaczSql()
        {
            // To słabe, może być, że mam parametry połączenia, ale jeżeli nawet nie mam to i tak chocby user password powinny być założone na podstawie Login.Firm.
            if (Login != null)
            {
                try
                {
                    bool jestPolaczenie = false;
                    string conncetionstr = "";
                    int i = 0;
                    while (i < Login.Firm.Connection.Properties.Count)
                    {
                        conncetionstr += "\n Properties[" + i + "] " + Login.Firm.Connection.Properties[i].Name + " : " + Login.Firm.Connection.Properties[i].Value;
                        i++;
                    }

                    // Server and database names are read from fixed positions in the Firm
                    // connection's Properties; any exception there reaches the outer catch, which
                    // logs it and returns false.
                    string server = Convert.ToString(Login.Firm.Connection.Properties[15].Value);

                    string db = Convert.ToString(Login.Firm.Connection.Properties[0].Value);

                    // A non-empty value at this position selects Windows authentication unless a
                    // configured SQL user overrides it.
                    bool trusted_conn = !string.IsNullOrEmpty(Convert.ToString(Login.Firm.Connection.Properties[65].Value));

                    // Świadome nadpisanie przez konfigurację (appSettings): Optima.SqlUser/SqlPassword.
                    // Jawny UID/PWD z konfiguracji wygrywa nad SSPI i nad danymi z Login.Firm.
                    var sqlUserOverride = ConfigurationManager.AppSettings["Optima.SqlUser"];
                    var sqlPassOverride = ConfigurationManager.AppSettings["Optima.SqlPassword"];
                    // The override applies only when Optima.SqlUser is non-blank; a missing
                    // Optima.SqlPassword becomes an empty password.
                    bool sqlOverrideApplied = !string.IsNullOrWhiteSpace(sqlUserOverride);

                    string userName = "";
                    string password = "";
                    if (sqlOverrideApplied)
                    {
                        userName = sqlUserOverride.Trim();
                        password = sqlPassOverride ?? "";
                        trusted_conn = false;
                        // Only the user name is logged, never the password.
                        Log.LogAdd($"PolaczSql: uzywam konta SQL z konfiguracji (Optima.SqlUser={userName})",
                            (int)DokumentLibraryCore.Log.LogLevel.ERROR);
                    }
                    else if (!trusted_conn)
                    {
                        // Without integrated security, credentials come from the Firm properties;
                        // if either one is empty, both are replaced by a built-in account.
                        userName = Convert.ToString(Login.Firm.Connection.Properties[68].Value);
                        password = Convert.ToString(Login.Firm.Connection.Properties[66].Value);

                        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                        {
                            userName = "optimaedi";
                            password = "<haslo-sql>";
                        }
                    }
                    // Example: server "SRV" and database "DB" with integrated security give "Data
                    // Source=SRV;Initial Catalog=DB;Integrated
                    // Security=SSPI;TrustServerCertificate=True".
                    if (trusted_conn)
                    {
                        conncetionstr = "Data Source=" + server + ";Initial Catalog=" + db
                                            + ";Integrated Security=SSPI";
                    }
                    else
                    {
                        conncetionstr = "Data Source=" + server + ";Initial Catalog=" + db
                                            + ";User Id = " + userName + "; Password = " + password;
                    }
                    // Dla lokalnego połączenia z kontenera SQL (self-signed cert) wystarczy TrustServerCertificate.
                    // Nie używamy Encrypt=False (to "wyłącz szyfrację" — antywzorzec, kompromituje produkcję gdy
                    // ktoś ustawi serwer produkcyjny). TrustServerCertificate=True sam w sobie rozwiązuje lokalny błąd TLS.
                    conncetionstr += ";TrustServerCertificate=True";

                    // The mask works only because the replaced text uses the same "Password = "
                    // spacing as the string built above; an empty password is logged unchanged.
                    Log.LogAdd(string.IsNullOrEmpty(password) ? conncetionstr : conncetionstr.Replace("Password = " + password, "Password = ***"));

                    // Erp.conn is static and shared, so the previous connection is closed before
                    // it is replaced; if remoteConn pointed at it, that one is closed too.
                    if (Erp.conn != null && Erp.conn.State == ConnectionState.Open)
                    {
                        Erp.conn.Close();
                    }

                    // An open failure is only logged; jestPolaczenie stays false and Erp.conn
                    // keeps the unopened object.
                    try
                    {
                        Erp.conn = new SqlConnection(conncetionstr);
                        Erp.conn.Open();
                        jestPolaczenie = true;
                    }
                    catch (Exception e)
                    {
                        Log.LogAdd("Błąd otwarcia połączenia" + e);
                    }

                    // If remoteConn is missing or closed, for example because it aliased the conn
                    // just closed above, it is pointed at the new conn and both names then share
                    // one connection.
                    if (Erp.remoteConn == null || Erp.remoteConn.State != ConnectionState.Open)
                    {
                        // Brak osobnego połączenia zdalnego — używany wspólny conn,
                        // bez fallbacku na remoteConn z konfiguracji.
                        if (Erp.conn != null && Erp.conn.State == ConnectionState.Open)
                        {
                            Erp.remoteConn = Erp.conn;
                            jestPolaczenie = true;
                        }
                    }

                    // True when the new conn opened; false when it failed, even if an older
                    // remoteConn is still open.
                    return jestPolaczenie;
                }
                catch (Exception e)
                {
                    Log.LogAdd("Błąd tworzenia połączenia z bazą danych :" + e);
                    return false;
                }
            }
            else
            {
                // Without a Login object no connection is attempted.
                return false;
            }
        }


        /// <summary>
        /// Returns an empty OperatorErp when there is no Login; Akronim and Nazwa are filled only
        /// when OperatorParam exists, and Nazwa is taken from Nazwisko.
        /// </summary>
        public override Erp.OperatorErp getOperator()
        {
            var operatorErp = new OperatorErp();
            if (Login != null)
            {
                operatorErp.Id = Login.OperatorID;
                if (Login.OperatorParam != null)
                {
                    operatorErp.Akronim = Login.OperatorParam.Akronim;
                    operatorErp.Nazwa = Login.OperatorParam.Nazwisko;

                }
            }
            return operatorErp;
        }
    }
}
