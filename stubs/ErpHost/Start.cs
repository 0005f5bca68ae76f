// Stand-in for the ERP host program (not the ERP itself): its start, doing the host's part and no more.
//   ErpHost.exe --make-db                  creates the stand-in databases in $OPTIMAEDI_DB anew
//   ErpHost.exe [KONFIG|DEKRETY|SCHEMAT ids [param]]   stand-in Login, OptimaErp.initLib(login), Program.Main(args)
//   ErpHost.exe --call <Method> [args...]  stand-in Login, OptimaErp.initLib(login), OperacjeStarter.<Method>(args)
//                                          (an instance method on a new OperacjeStarter, as the ERP calls it)
//   --headless before these sets OptimaErp.Headless (errors to the log, no MessageBox waiting for a click)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.SqlClient;
using optimaEdi;

namespace ErpHost
{
    public static class Host
    {
        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length > 0 && args[0] == "--make-db")
                {
                    Console.WriteLine("Bazy zastępcze utworzone w " + BazyErp.Utworz());
                    return 0;
                }
                if (args.Length > 0 && args[0] == "--headless")
                {
                    OptimaErp.Headless = true;
                    args = args.Skip(1).ToArray();
                }
                OptimaErp.initLib(new Login());
                if (args.Length > 0 && args[0] == "--call") return Wywolaj(args.Skip(1).ToArray());
                Program.Main(args);
                // As the program's own exe: Main is void, so the exit code is what it set in Environment.ExitCode.
                return Environment.ExitCode;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ErpHost: " + ex);
                return 1;
            }
        }

        /// <summary>Calls the public OperacjeStarter method (static, or on a new OperacjeStarter) with the arguments converted to its parameter types.</summary>
        public static int Wywolaj(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Użycie: ErpHost.exe --call <Metoda> [argumenty...]");
                return 2;
            }
            var argumenty = args.Skip(1).ToArray();
            var wszystkie = typeof(OperacjeStarter).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            var metody = wszystkie
                .Where(m => m.Name.Equals(args[0], StringComparison.OrdinalIgnoreCase)).ToList();
            var metoda = metody.FirstOrDefault(m => m.GetParameters().Length >= argumenty.Length
                && m.GetParameters().Skip(argumenty.Length).All(p => p.HasDefaultValue));
            if (metoda == null)
            {
                Console.Error.WriteLine("Brak metody OperacjeStarter." + args[0] + " dla " + argumenty.Length + " argumentów. Są:");
                foreach (var m in (metody.Count > 0 ? metody : wszystkie.ToList()))
                    Console.Error.WriteLine("  " + m.Name + "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")");
                return 2;
            }
            var parametry = metoda.GetParameters();
            var wartosci = new object[parametry.Length];
            for (int i = 0; i < parametry.Length; i++)
            {
                try
                {
                    wartosci[i] = i < argumenty.Length ? Konwertuj(argumenty[i], parametry[i].ParameterType) : parametry[i].DefaultValue;
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is InvalidCastException)
                {
                    Console.Error.WriteLine("Argument " + (i + 1) + " (" + parametry[i].ParameterType.Name + " " + parametry[i].Name + "): " + ex.Message);
                    return 2;
                }
            }
            object wynik;
            try
            {
                wynik = metoda.Invoke(metoda.IsStatic ? null : new OperacjeStarter(), wartosci);
            }
            catch (TargetInvocationException ex)
            {
                Console.Error.WriteLine("OperacjeStarter." + metoda.Name + ": " + ex.InnerException);
                return 1;
            }
            if (metoda.ReturnType != typeof(void)) Console.WriteLine(wynik);
            // The ERP's own message loop keeps a window that the call showed (Show, not ShowDialog) open until it is closed.
            var okno = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                .LastOrDefault(f => !(f is DokumentLibraryCore.PostepOperacji));
            if (okno != null) System.Windows.Forms.Application.Run(okno);
            return 0;
        }

        public static object Konwertuj(string tekst, Type typ)
        {
            typ = Nullable.GetUnderlyingType(typ) ?? typ;
            if (typ == typeof(string) || typ == typeof(object)) return tekst;
            if (typ.IsEnum) return Enum.Parse(typ, tekst, true);
            if (typ == typeof(bool))
            {
                switch (tekst.Trim().ToLowerInvariant())
                {
                    case "true": case "1": case "tak": return true;
                    case "false": case "0": case "nie": return false;
                    default: throw new FormatException("Nie wartość logiczna: " + tekst);
                }
            }
            if (typ == typeof(DateTime)) return DateTime.Parse(tekst, CultureInfo.InvariantCulture);
            return Convert.ChangeType(tekst, typ, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The stand-in databases: the ERP database from stubs/ErpHost/*.sql and sql/*.sql, the configuration
    /// database from stubs/ErpHost/Konfiguracja/*.sql, made anew in StandInDatabase.Folder ($OPTIMAEDI_DB).</summary>
    public static class BazyErp
    {
        public static string Utworz(string katalogRepozytorium = null)
        {
            string repo = katalogRepozytorium ?? KatalogRepozytorium();
            string host = Path.Combine(repo, "stubs", "ErpHost");
            Directory.CreateDirectory(StandInDatabase.Folder);
            foreach (string baza in new[] { Login.BazaErp, Login.BazaKonfiguracji })
                foreach (string koncowka in new[] { "", "-wal", "-shm" })
                    File.Delete(StandInDatabase.DatabaseFile(baza) + koncowka);
            StandInDatabase.RunScripts(Login.BazaErp, Skrypty(host).Concat(Skrypty(Path.Combine(repo, "sql"))).ToArray());
            StandInDatabase.RunScripts(Login.BazaKonfiguracji, Skrypty(Path.Combine(host, "Konfiguracja")));
            return StandInDatabase.Folder;
        }

        /// <summary>The first folder, up from the program's folder or the current one, that holds sql/ and stubs/ErpHost/.</summary>
        public static string KatalogRepozytorium()
        {
            foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "sql")) && Directory.Exists(Path.Combine(d.FullName, "stubs", "ErpHost")))
                        return d.FullName;
            throw new DirectoryNotFoundException("Nie znaleziono katalogu repozytorium (z sql/ i stubs/ErpHost/)");
        }

        static string[] Skrypty(string katalog) =>
            Directory.Exists(katalog) ? Directory.GetFiles(katalog, "*.sql").OrderBy(p => p, StringComparer.Ordinal).ToArray() : new string[0];
    }
}
