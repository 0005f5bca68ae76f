/*
 * Implements Optima-specific document operations for the dsDokument base: SQL lookups and updates
 * against the CDN tables over the shared Erp.conn connection, and export of a document to PDF
 * through an external helper process. Most queries go through PoleceniePoErpConn, which opens the
 * connection if needed and sets a 60-second timeout, while the two private mapping helpers call
 * Program.ERP.PolaczSql instead. The PDF path runs from pobierzPlikDokumentu to
 * PrzygotujKatalogRoboczy, which stages the helper, Optima's config, proxy files and GenRap into a
 * shared temp folder. It then starts the helper with arguments built by Cytuj and settings read by
 * Ustawienie, and finally reads and deletes the output file.
 */
using DokumentLibraryCore.Integracje;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using DokumentLibraryCore;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;

namespace optimaEdi
{
    /* Optima: metody nadpisujące z biblioteki DokumentLibraryCore*/
    public partial class dsDokumentOpt : dsDokument
    {
        // Magazyn źródłowy dokumentu (TrN_MagZrdId); gdy brak — 1.
        private static int MagazynDokumentu(int trnId)
        {
            // Reconnects through Program.ERP.PolaczSql when the shared connection is missing or
            // not open, rather than going through PoleceniePoErpConn.
            if (Erp.conn == null || Erp.conn.State != System.Data.ConnectionState.Open) Program.ERP.PolaczSql();
            using (var cmd = new SqlCommand("SELECT TrN_MagZrdId FROM CDN.TraNag WHERE TrN_TrNID = @Id", Erp.conn))
            {
                cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = trnId;
                object o = cmd.ExecuteScalar();
                // No row and a NULL TrN_MagZrdId both fall back to warehouse 1, so an unknown
                // trnId returns 1 rather than throwing.
                return (o == null || o == DBNull.Value) ? 1 : Convert.ToInt32(o);
            }
        }

        // Mapa: Lp pozycji dokumentu -> pozycja źródłowa. Najpierw relacje elementów;
        // gdy ich brak — dopasowanie po TwrId i kolejności.
        private static Dictionary<int, int> MapaPozycjiZeZrodla(int zrodloTrNId, int dokTrNId)
        {
            if (Erp.conn == null || Erp.conn.State != System.Data.ConnectionState.Open) Program.ERP.PolaczSql();
            var mapa = new Dictionary<int, int>();          // klucz: Lp pozycji dokumentu, wartosc: pozycja źródłowa
            // The batch returns one or two result sets. The first is the relation join. Only when
            // it produced no rows (IF @@ROWCOUNT = 0) does a fallback pair the n-th line of a
            // TwrId in the document with the n-th line of the same TwrId in the source, both
            // ordered by Lp. Example: document Lp 1 and 3 with TwrId 5, and source elements 10 and
            // 12 with TwrId 5, give {1→10, 3→12}. Values are source TrE_TrEID ids in both cases.
            using (var cmd = new SqlCommand(@"
SELECT d.TrE_Lp, r.TeR_ParentId
  FROM CDN.TraElem d
  JOIN CDN.TraElemRelacje r ON r.TeR_ChildId = d.TrE_TrEID
  JOIN CDN.TraElem z ON z.TrE_TrEID = r.TeR_ParentId AND z.TrE_TrNId = @Src
 WHERE d.TrE_TrNId = @Dok;
IF @@ROWCOUNT = 0
    SELECT d.Lp, z.TrE_TrEID
      FROM (SELECT TrE_Lp AS Lp, TrE_TwrId, ROW_NUMBER() OVER (PARTITION BY TrE_TwrId ORDER BY TrE_Lp) AS Nr FROM CDN.TraElem WHERE TrE_TrNId = @Dok) d
      JOIN (SELECT TrE_TrEID, TrE_TwrId, ROW_NUMBER() OVER (PARTITION BY TrE_TwrId ORDER BY TrE_Lp) AS Nr FROM CDN.TraElem WHERE TrE_TrNId = @Src) z
        ON z.TrE_TwrId = d.TrE_TwrId AND z.Nr = d.Nr;", Erp.conn))
            {
                cmd.Parameters.Add("@Src", System.Data.SqlDbType.Int).Value = zrodloTrNId;
                cmd.Parameters.Add("@Dok", System.Data.SqlDbType.Int).Value = dokTrNId;
                // The loop reads the first set, and moves to the second only if the first added
                // nothing. A repeated Lp overwrites its earlier entry, so the last row wins.
                using (var r = cmd.ExecuteReader())
                do
                {                       // pierwszy zbiór = relacje, drugi = dopasowanie po TwrId/kolejności
                    while (r.Read()) mapa[Convert.ToInt32(r.GetValue(0))] = Convert.ToInt32(r.GetValue(1));
                } while (mapa.Count == 0 && r.NextResult());
            }
            // An empty map means neither relations nor TwrId/order matches were found.
            return mapa;
        }


        // Czy Optima ma własny dokument pochodny tego zrodla o danym typie.
        // Sprawdzamy relację TraNagRelacje (TrR_TrNId = źródło, TrR_FaId = pochodny).
        public override (int erpId, string numer)? znajdzDokumentZeZrodla(int zrodloErpId, int typDocelowy)
        {
            // TOP 1 with ORDER BY TrN_TrNID DESC picks the highest-id derived document when
            // several of the requested type exist; no match returns null.
            using (var cmd = PoleceniePoErpConn(@"SELECT TOP 1 n.TrN_TrNID, n.TrN_NumerPelny
  FROM CDN.TraNagRelacje r JOIN CDN.TraNag n ON n.TrN_TrNID = r.TrR_FaId
 WHERE r.TrR_TrNId = @Src AND r.TrR_FaTyp = @Typ
 ORDER BY n.TrN_TrNID DESC"))
            {
                cmd.Parameters.Add("@Src", System.Data.SqlDbType.Int).Value = zrodloErpId;
                cmd.Parameters.Add("@Typ", System.Data.SqlDbType.Int).Value = typDocelowy;
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read()) return null;
                    return (r.GetInt32(0), r.GetString(1));
                }
            }
        }

        // Numer listu przewozowego zapisujemy na dokumencie źródłowym, dokumencie pochodnym
        // i dokumentach powiązanych z pochodnym.
        // Nie ruszamy pól, które już coś mają.
        public override void zapiszNumerListu(int erpId, int? dokumentPochodnyId, string nrListu, string trackingUrl)
        {
            // The ISNULL(...,'') = '' guard limits the update to documents whose waybill field is
            // NULL or empty, so repeating the call never overwrites an existing number. Matched
            // rows also get TrN_TS_Mod set to the server time.
            using (var cmd = PoleceniePoErpConn(@"UPDATE CDN.TraNag SET TrN_NrListuPrzewozowego = @Nr, TrN_TS_Mod = GETDATE()
 WHERE ISNULL(TrN_NrListuPrzewozowego, '') = ''
   AND (TrN_TrNID = @Ro OR TrN_TrNID = @Dok
        OR TrN_TrNID IN (SELECT TrR_FaId FROM CDN.TraNagRelacje WHERE TrR_TrNId = @Dok));"))
            {
                string nr = nrListu ?? "";
                // Null becomes an empty string, and longer values are cut to the 100-character
                // parameter size, e.g. a 120-character number keeps its first 100 characters.
                cmd.Parameters.Add("@Nr", System.Data.SqlDbType.NVarChar, 100).Value = nr.Length <= 100 ? nr : nr.Substring(0, 100);
                cmd.Parameters.Add("@Ro", System.Data.SqlDbType.Int).Value = erpId;
                // Without a derived document, @Dok is sent as 0, both for the derived id and for
                // the relation lookup.
                cmd.Parameters.Add("@Dok", System.Data.SqlDbType.Int).Value = dokumentPochodnyId ?? 0;
                cmd.ExecuteNonQuery();
            }
        }

        // Polecenie SQL na bieżącym połączeniu Erp.conn — zamknięte połączenie jest otwierane.
        private static SqlCommand PoleceniePoErpConn(string sql)
        {
            var conn = Erp.conn;
            // Unlike MagazynDokumentu, this never creates a connection: it only opens an existing
            // one, and throws when Erp.conn is null.
            if (conn == null) throw new InvalidOperationException("Brak połączenia SQL z bazą ERP (Erp.conn).");
            if (conn.State != System.Data.ConnectionState.Open) conn.Open();
            return new SqlCommand(sql, conn) { CommandTimeout = 60 };
        }

        // ----------------------------------------------------------------
        // Wydruk dokumentu z bazy Optimy do PDF — przez osobny proces
        // Optima.PrintHelper.exe uruchamiany w katalogu roboczym
        // z konfiguracją Optimy.
        // ----------------------------------------------------------------
        public override bool ObslugujePlikDokumentu => true;

        /// <summary>
        /// Returns the PDF bytes, or null when the helper exited with code 0 but wrote no file. A
        /// missing Optima folder, a timeout and a non-zero exit code throw.
        /// </summary>
        public override byte[] pobierzPlikDokumentu(int erpId)
        {
            string optimaDir = Properties.Settings.Default.optimaPath;
            if (string.IsNullOrWhiteSpace(optimaDir) || !Directory.Exists(optimaDir))
                throw new InvalidOperationException($"Nie znaleziono katalogu Optimy (Settings optimaPath = '{optimaDir}') — potrzebny do eksportu wydruku.");

            string katRoboczy = PrzygotujKatalogRoboczy(optimaDir);
            // Eight hex characters of a new Guid keep file names distinct when several exports
            // share the same working folder.
            string plik = Path.Combine(katRoboczy, $"dok-{erpId}-{Guid.NewGuid().ToString("N").Substring(0, 8)}.pdf");

            string wydruk = Ustawienie("Print.WydrukId", "");
            // A missing, non-numeric or non-positive Print.TimeoutSek falls back to 180, e.g. "0"
            // or "abc" gives 180 and "30" gives 30.
            int timeoutSek = int.TryParse(Ustawienie("Print.TimeoutSek", "180"), out int t) && t > 0 ? t : 180;

            var args = new StringBuilder();
            // Each free-text value goes through Cytuj so spaces and quotes reach the helper as
            // single arguments. Print.Procedura defaults to TrNEdycjaFS, while --wydruk and
            // --moduly are added only when configured.
            args.Append($"--trn {erpId} --firma {Cytuj(Properties.Settings.Default.database)} --operator {Cytuj(Properties.Settings.Default.user)} --out {Cytuj(plik)} --optima-dir {Cytuj(optimaDir)} --procedura {Cytuj(Ustawienie("Print.Procedura", "TrNEdycjaFS"))}");
            if (wydruk != "") args.Append($" --wydruk {Cytuj(wydruk)}");
            string moduly = Ustawienie("Print.Moduly", "");
            if (moduly != "") args.Append($" --moduly {Cytuj(moduly)}");

            var psi = new ProcessStartInfo(Path.Combine(katRoboczy, "Optima.PrintHelper.exe"), args.ToString())
            {
                WorkingDirectory = katRoboczy,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // The password reaches the helper through an environment variable rather than the
            // argument list; null becomes an empty string.
            psi.EnvironmentVariables["OPTIMA_PRINT_PASSWORD"] = Properties.Settings.Default.password ?? "";

            var wyjscie = new StringBuilder();
            try
            {
                using (var proc = System.Diagnostics.Process.Start(psi))
                {
                    // odczyt strumieni jest niezbędny, inaczej przy dużym wyjściu zapcha się bufor
                    proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (wyjscie) wyjscie.AppendLine(e.Data); };
                    proc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (wyjscie) wyjscie.AppendLine(e.Data); };
                    proc.BeginOutputReadLine();
                    proc.BeginErrorReadLine();

                    // The timeout is in milliseconds, so timeoutSek 180 waits 180000 ms before
                    // killing the process tree and throwing.
                    if (!proc.WaitForExit(timeoutSek * 1000))
                    {
                        ZabijDrzewo(proc.Id);
                        throw new InvalidOperationException($"Eksport wydruku dokumentu {erpId} przekroczył {timeoutSek} s i został przerwany.");
                    }
                    // The parameterless wait lets the asynchronous output handlers finish, so
                    // wyjscie is complete before it goes into the error message.
                    proc.WaitForExit();
                    if (proc.ExitCode != 0)
                        throw new InvalidOperationException($"Eksport wydruku dokumentu {erpId} nie powiódł się (kod {proc.ExitCode}): {Skroc(wyjscie.ToString().Trim(), 400)}");
                }

                // The finally block below deletes the temporary PDF on every path, including
                // timeouts and errors, and ignores deletion failures.
                return File.Exists(plik) ? File.ReadAllBytes(plik) : null;
            }
            finally { try { if (File.Exists(plik)) File.Delete(plik); } catch { } }
        }

        /// <summary>Katalog roboczy (temp) dla Optima.PrintHelper: helper, jego konfiguracja (z konfiguracji Optimy), pliki PrintProxy z katalogu Optimy oraz katalog GenRap.</summary>
        private static string PrzygotujKatalogRoboczy(string optimaDir)
        {
            // The helper must sit next to this assembly. It is staged into a fixed temp folder
            // shared by all calls and recopied only when its source differs.
            string bazowy = Path.GetDirectoryName(typeof(dsDokumentOpt).Assembly.Location);
            string zrodloHelpera = Path.Combine(bazowy, "Optima.PrintHelper.exe");
            if (!File.Exists(zrodloHelpera))
                throw new InvalidOperationException($"Brak Optima.PrintHelper.exe obok biblioteki ({bazowy}) — zbuduj całą solucję i skopiuj cały katalog wyjściowy.");

            string katRoboczy = Path.Combine(Path.GetTempPath(), "OptimaExt-PrintHelper");
            Directory.CreateDirectory(katRoboczy);
            KopiujJesliNowsze(zrodloHelpera, Path.Combine(katRoboczy, "Optima.PrintHelper.exe"));
            // Optima's own config file is copied under the helper's config name, so the helper
            // starts with Optima's configuration.
            KopiujJesliNowsze(Path.Combine(optimaDir, "Comarch OPT!MA.exe.config"), Path.Combine(katRoboczy, "Optima.PrintHelper.exe.config"));

            // PlikiProxy is split on semicolons with empty entries dropped; names absent from the
            // Optima folder are skipped.
            foreach (var plik in PlikiProxy.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string zrodlo = Path.Combine(optimaDir, plik);
                if (File.Exists(zrodlo)) KopiujJesliNowsze(zrodlo, Path.Combine(katRoboczy, plik));
            }

            string genrap = Path.Combine(optimaDir, "GenRap");
            if (Directory.Exists(genrap)) KopiujKatalog(genrap, Path.Combine(katRoboczy, "GenRap"));

            return katRoboczy;
        }

        /// <summary>
        /// Recursively mirrors a folder tree, copying each file through KopiujJesliNowsze so
        /// unchanged files are not copied again.
        /// </summary>
        private static void KopiujKatalog(string zrodlo, string cel)
        {
            Directory.CreateDirectory(cel);
            foreach (var plik in Directory.GetFiles(zrodlo)) KopiujJesliNowsze(plik, Path.Combine(cel, Path.GetFileName(plik)));
            foreach (var podkat in Directory.GetDirectories(zrodlo)) KopiujKatalog(podkat, Path.Combine(cel, Path.GetFileName(podkat)));
        }

        /// <summary>
        /// A missing source is silently skipped. The copy is also skipped when the target exists,
        /// is at least as new by UTC write time and has the same length. A different size or an
        /// older target triggers an overwrite.
        /// </summary>
        private static void KopiujJesliNowsze(string zrodlo, string cel)
        {
            if (!File.Exists(zrodlo)) return;
            if (File.Exists(cel) && File.GetLastWriteTimeUtc(cel) >= File.GetLastWriteTimeUtc(zrodlo)
                && new FileInfo(cel).Length == new FileInfo(zrodlo).Length) return;
            File.Copy(zrodlo, cel, true);
        }

        /// <summary>
        /// Kills the process and its children via taskkill, waiting up to 10 s. Any error is
        /// swallowed, so the caller's timeout exception is still thrown.
        /// </summary>
        private static void ZabijDrzewo(int pid)
        {
            try
            {
                // /T kończy też procesy potomne, /F wymusza
                var k = new ProcessStartInfo("taskkill", $"/PID {pid} /T /F") { UseShellExecute = false, CreateNoWindow = true };
                // Process.Start may return null, hence the null-conditional wait.
                using (var p = System.Diagnostics.Process.Start(k)) p?.WaitForExit(10000);
            }
            catch { }
        }

        /// <summary>
        /// Reads an appSettings value: missing or whitespace-only values give the default, and
        /// others are trimmed.
        /// </summary>
        private static string Ustawienie(string klucz, string domyslna)
        {
            string v = ConfigurationManager.AppSettings[klucz];
            return string.IsNullOrWhiteSpace(v) ? domyslna : v.Trim();
        }
        /// <summary>
        /// One argument of the command line, read back unchanged (Windows rules): a double quote is
        /// escaped, and backslashes before it or before the closing quote are doubled.
        /// </summary>
        private static string Cytuj(string s) => "\"" + System.Text.RegularExpressions.Regex.Replace(
            System.Text.RegularExpressions.Regex.Replace(s ?? "", @"(\\*)""", @"$1$1\"""), @"(\\+)\z", "$1$1") + "\"";
        /// <summary>
        /// Adds an ellipsis only when cut, e.g. a 500-character output with max 400 becomes 400
        /// characters plus "...".
        /// </summary>
        private static string Skroc(string s, int max) => s.Length > max ? s.Substring(0, max) + "..." : s;

        public override (int, string)? znajdzDokumentPoNumerzeObcym(string numerObcy, int typ)
        {
            // Cancelled documents are excluded and the newest matching id wins. A null foreign
            // number is searched as an empty string, with the parameter sized to 40 characters.
            using (var cmd = PoleceniePoErpConn(@"SELECT TOP 1 TrN_TrNID, TrN_NumerPelny FROM CDN.TraNag
 WHERE TrN_TypDokumentu = @Typ AND TrN_NumerObcy = @Nr AND TrN_Anulowany = 0 ORDER BY TrN_TrNID DESC"))
            {
                cmd.Parameters.Add("@Typ", System.Data.SqlDbType.Int).Value = typ;
                cmd.Parameters.Add("@Nr", System.Data.SqlDbType.VarChar, 40).Value = numerObcy ?? "";
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read()) return null;
                    return (r.GetInt32(0), r.GetString(1));
                }
            }
        }

        // Stan dokumentu po TrN_TrNID (nie po numerze).
        public override StatusDokumentuErp pobierzStatusDokumentu(int erpId)
        {
            // The waybill number is read through ISNULL, so NrListu is an empty string rather than
            // NULL when none is set.
            using (var cmd = PoleceniePoErpConn(@"SELECT TrN_NumerPelny, TrN_Bufor, TrN_Anulowany, ISNULL(TrN_NrListuPrzewozowego, '')
 FROM CDN.TraNag WHERE TrN_TrNID = @Id"))
            {
                cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = erpId;
                using (var r = cmd.ExecuteReader())
                {
                    // An unknown id yields Istnieje = false, with the other fields left at their
                    // defaults.
                    if (!r.Read()) return new StatusDokumentuErp { ErpId = erpId, Istnieje = false };
                    // A TrN_Bufor of 0 is reported as Zatwierdzony, and any non-zero TrN_Anulowany
                    // as Anulowany.
                    return new StatusDokumentuErp
                    {
                        ErpId = erpId,
                        Istnieje = true,
                        Numer = r.GetString(0),
                        Zatwierdzony = Convert.ToInt32(r.GetValue(1)) == 0,
                        Anulowany = Convert.ToInt32(r.GetValue(2)) != 0,
                        NrListu = r.GetString(3),
                    };
                }
            }
        }
    }
}
