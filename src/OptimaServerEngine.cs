/*
 * Keeps one shared Optima session for the process and runs import schemas through it. EnsureLogin
 * logs in lazily under _gate: it checks the COM registration, opens the session and the SQL
 * connection, and only then sets _loggedIn. Each Run method holds _uruchomienie for the whole run.
 * It logs in, refreshes the schema list no more often than OdswiezSchematyCoSek, gives
 * Erp.ERP.ResultsList a fresh result object, runs, and returns what was collected. Logout takes
 * _uruchomienie and then _gate, the same order a run uses through EnsureLogin, and a run can call
 * it afterwards through logoutAfter.
 */
using System;
using Microsoft.Win32;
using DokumentLibraryCore;
using DokumentLibrary;

namespace optimaEdi
{
    /// <summary>
    /// Silnik serwerowy: loguje się raz do Optimy i wykonuje schematy importu (uruchomSchemat/uruchomSchematy).
    /// Logowanie leniwe (przy pierwszym wykonaniu).
    /// </summary>
    public static class OptimaServerEngine
    {
        /// <summary>
        /// Guards _loggedIn and _ostatnieOdswiezenie. The code only takes it while already holding
        /// _uruchomienie or on its own, never the other way round, so the two locks are always
        /// taken in one order.
        /// </summary>
        private static readonly object _gate = new object();
        // Held for a whole run and by Logout: the result list Erp.ERP.ResultsList and the session are shared by all
        // requests, so one request runs at a time and no logout ends a session mid-run.
        private static readonly object _uruchomienie = new object();
        /// <summary>
        /// Set only after both the session and the SQL connection succeed. IsLoggedIn reads it
        /// without a lock.
        /// </summary>
        private static bool _loggedIn = false;
        public static bool IsLoggedIn { get { return _loggedIn; } }

        // odświeżamy schematy nie częściej niż co N sekund
        public static int OdswiezSchematyCoSek = 30;
        /// <summary>
        /// MinValue makes the first call always refresh.
        /// </summary>
        private static DateTime _ostatnieOdswiezenie = DateTime.MinValue;

        private static void OdswiezSchematy()
        {
            lock (_gate)
            {
                // With the interval at 30, a call 12 s after the last refresh returns at once,
                // while a call 31 s after it refreshes. An interval of zero or less refreshes on
                // every call. The stamp is set before Odswiez, so a refresh that throws is not
                // retried until the interval passes.
                if (OdswiezSchematyCoSek > 0 && (DateTime.UtcNow - _ostatnieOdswiezenie).TotalSeconds < OdswiezSchematyCoSek)
                    return;
                _ostatnieOdswiezenie = DateTime.UtcNow;
            }
            // Runs outside _gate, so a slow refresh does not block login.
            dsSchematyImportu.Odswiez(null);
        }

        /// <summary>
        /// Returns at once once logged in. Any failure leaves _loggedIn false, so the next call
        /// repeats the full login.
        /// </summary>
        public static void EnsureLogin()
        {
            lock (_gate)
            {
                if (_loggedIn)
                    return;

                // Headless: bez okien przy błędach — błąd wychodzi wyjątkiem.
                OptimaErp.Headless = true;

                // Program.ERP is installed only when the current object is not an OptimaErp; the
                // cast below depends on this.
                if (!(Erp.ERP is OptimaErp)) Erp.ERP = Program.ERP;
                var erp = (OptimaErp)Erp.ERP;
                Program.checkConfig();
                Log.initLog(true, true, false, "OptimaServer", 5, new PostepOperacji());
                // Runs before LogIn so that a missing or wrong-bitness COM registration fails with
                // its own message instead of a generic login error.
                SprawdzRejestracjeOptimy();

                erp.LogIn();

                if (erp.Login == null)
                {
                    // Errors from LogOut are swallowed so that the exception below is the one the
                    // caller sees.
                    try { erp.LogOut(); } catch { }
                    throw new System.InvalidOperationException("Logowanie do Optimy nie utworzyło sesji — sprawdź operatora/hasło/firmę (ustawienia silnika: user/password/database) oraz moduły (ModulHandel/ModulKH/ModulKHP/ModulCRM/ModulSerwis).");
                }

                if (!erp.PolaczSql())
                {
                    try { erp.LogOut(); } catch { }
                    throw new System.InvalidOperationException("Zalogowano do Optimy, ale nie udało się otworzyć połączenia SQL z bazą firmy — sprawdź uprawnienia konta do bazy i dostępność serwera SQL (szczegóły w logu konsoli).");
                }

                _loggedIn = true;
                Log.LogAdd("OptimaServer: zalogowano do Optimy i połączono z bazą.");
            }
        }

        // Optima to serwer COM in-process — proces Optima.Server.exe musi być w bitności zarejestrowanej Optimy.
        private const string OptimaProgId = "CDNBASE.Application";

        /// <summary>
        /// Throws InvalidOperationException when the ProgID cannot be resolved, when no server
        /// subkey exists in this process's registry view, or when the registered server path points
        /// to a missing file.
        /// </summary>
        private static void SprawdzRejestracjeOptimy()
        {
            string bitnosc = Environment.Is64BitProcess ? "64-bit" : "32-bit";

            string clsid = null;
            // The default value of the ProgID's CLSID subkey holds the class id.
            using (var k = Registry.ClassesRoot.OpenSubKey(OptimaProgId + "\\CLSID"))
                if (k != null) clsid = k.GetValue("") as string;
            if (Type.GetTypeFromProgID(OptimaProgId) == null || string.IsNullOrEmpty(clsid))
                throw new System.InvalidOperationException("Optima (" + OptimaProgId + ") nie jest zarejestrowana na tej maszynie — serwer nie może się zalogować. Uruchom serwer na maszynie z zainstalowaną i skonfigurowaną Optimą.");

            bool istniejeKomponent = false;
            string sciezkaSerwera = null;
            // The first subkey found, in this order, decides the server path.
            foreach (string podklucz in new string[] { "InprocServer32", "LocalServer32", "InprocServer" })
            {
                using (var k = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\" + podklucz))
                {
                    if (k != null)
                    {
                        istniejeKomponent = true;
                        sciezkaSerwera = k.GetValue("") as string;
                        break;
                    }
                }
            }

            if (istniejeKomponent && !string.IsNullOrEmpty(sciezkaSerwera))
            {
                string plik = sciezkaSerwera.Trim('"');
                // Only paths containing a backslash are checked for existence; a bare file name is
                // not tested.
                if (plik.IndexOf('\\') >= 0 && !System.IO.File.Exists(plik))
                    throw new System.InvalidOperationException("Rejestracja COM Optimy widoczna dla tego procesu (" + bitnosc + ") wskazuje na NIEISTNIEJĄCY plik '" + plik + "' — to zwykle pozostałość po starszej instalacji o innej bitności. Wgraj paczkę serwera w bitności aktualnie zainstalowanej Optimy (x64 dla Optimy 64-bit, x86 dla 32-bit) albo napraw instalację Optimy. CLSID: " + clsid + ".");
            }
            if (!istniejeKomponent)
                throw new System.InvalidOperationException("Optima jest zarejestrowana, ale NIE w bitności tego procesu (" + bitnosc + ") — COM Optimy działa in-process, więc bitność Optima.Server.exe musi odpowiadać bitności Optimy. Dla Optimy 64-bit użyj builda x64 (katalog bin\\x64\\...), dla Optimy 32-bit — builda x86 (bin\\...). ProgID: " + OptimaProgId + ", CLSID: " + clsid + ".");
        }

        /// <summary>
        /// Returns the first result line. If the run produced none, it builds an OK line. An
        /// unknown schema id gives an error line with Error = 1 instead of an exception.
        /// </summary>
        public static DokumentLibraryCore.ResultLine RunSchema(SchemaInfo info, Boolean logoutAfter)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            // The lock also covers the finally block, so Logout runs inside it. Monitor locks are
            // reentrant, so Logout taking _uruchomienie again does not deadlock.
            lock (_uruchomienie)
            try
            {
                EnsureLogin();
                OdswiezSchematy();
                var schemat = dsSchematyImportu.getSchemat(info.SchemaId);
                if (schemat == null)
                {
                    return new DokumentLibraryCore.ResultLine { SchemaId = info.SchemaId, ObjectId = info.ObjectId, ObjectType = info.ObjectType, Resoult = "BŁĄD", Error = 1, Info = "Nie znaleziono schematu o id " + info.SchemaId };
                }

                // A fresh result object keeps lines from a previous request out of this one.
                Erp.ERP.ResultsList = Erp.ERP.GetResoultObject();
                Erp.ERP.uruchomSchemat(schemat, new dokForm(), new ImportZdalnyForm(), false, false, true, true, "", info.ObjectId);

                var rs = Erp.ERP.ResultsList != null ? Erp.ERP.ResultsList.Results : null;
                // Any further result lines are dropped.
                if (rs != null && rs.Count > 0) return rs[0];
                return new DokumentLibraryCore.ResultLine { SchemaId = schemat.Isc_Id, SchemaName = schemat.Isc_Name, ObjectId = info.ObjectId, ObjectType = info.ObjectType, Resoult = "OK", Error = 0, Info = "Schemat wykonany (brak pozycji wyniku)." };
            }
            finally
            {
                if (logoutAfter) Logout();
            }
        }

        /// <summary>Wykonuje schematy o podanych id i zwraca listę wyników.</summary>
        public static DokumentLibraryCore.SchemaResultList RunSchemas(string ids, bool logoutAfter)
        {
            lock (_uruchomienie)
            try
            {
                EnsureLogin();
                OdswiezSchematy();
                Erp.ERP.ResultsList = Erp.ERP.GetResoultObject();
                // Null or blank ids still log in and refresh, then return the empty fresh list.
                if (!string.IsNullOrWhiteSpace(ids))
                    Erp.ERP.uruchomSchematy(ids);
                return Erp.ERP.ResultsList;
            }
            finally
            {
                if (logoutAfter) Logout();
            }
        }

        /// <summary>
        /// Wykonuje jeden schemat wg id (scheduler wewnętrzny).
        /// </summary>
        public static DokumentLibraryCore.SchemaResultList RunSchemaById(int schemaId, string parms, bool logoutAfter)
        {
            lock (_uruchomienie)
            try
            {
                EnsureLogin();
                OdswiezSchematy();
                Erp.ERP.ResultsList = Erp.ERP.GetResoultObject();
                var schemat = dsSchematyImportu.getSchemat(schemaId);
                // Runs without forms and with object id 0. An unknown id is only logged at level
                // 4, and the returned list stays empty.
                if (schemat != null)
                    Erp.ERP.uruchomSchemat(schemat, null, null, false, false, true, true, parms ?? "", 0);
                else
                    Log.LogAdd("OptimaServer: scheduler — nie znaleziono schematu id " + schemaId, 4);
                return Erp.ERP.ResultsList;
            }
            finally
            {
                if (logoutAfter) Logout();
            }
        }

        /// <summary>
        /// Waits for any running request before logging out. Calling it while logged out does
        /// nothing.
        /// </summary>
        public static void Logout()
        {
            lock (_uruchomienie)
            lock (_gate)
            {
                if (!_loggedIn) return;
                try
                {
                    if (Erp.ERP is OptimaErp) ((OptimaErp)Erp.ERP).LogOut();
                    Log.LogAdd("OptimaServer: wylogowano z Optimy.");
                }
                catch (Exception ex)
                {
                    Log.LogAdd("OptimaServer: błąd wylogowania: " + ex.Message, 4);
                }
                finally
                {
                    // The flag is cleared even when LogOut throws, so the next EnsureLogin
                    // performs a full login.
                    _loggedIn = false;
                }
            }
        }
    }
}
