using System;
using System.IO;
using DokumentLibraryCore;
using ErpHost;
using Microsoft.Data.SqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace optimaEdi.Tests
{
    /// <summary>
    /// Fresh stand-in databases (the code of ErpHost --make-db) in a new temporary folder, and the program started as the
    /// ERP starts it: OptimaErp.initLib with the stand-in Login. Use it as IClassFixture&lt;ErpZastepczy&gt; (fresh databases
    /// per test class) or with `using` in a test; a class that uses it goes into [Collection(ErpZastepczy.Kolekcja)],
    /// because the database folder and Erp's static connections are shared by the whole process.
    /// </summary>
    public sealed class ErpZastepczy : IDisposable
    {
        public const string Kolekcja = "ERP";

        public string Katalog { get; }
        public Login Login { get; }

        public ErpZastepczy()
        {
            Katalog = Path.Combine(Path.GetTempPath(), "optimaEdiErp" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(StandInDatabase.EnvironmentVariable, Katalog);
            BazyErp.Utworz();
            Login = new Login();
            OptimaErp.initLib(Login);
        }

        /// <summary>The journal of what the stand-in ERP stored and deleted ("" when nothing yet).</summary>
        public string Dziennik => File.Exists(ErpHost.Dziennik.Plik) ? File.ReadAllText(ErpHost.Dziennik.Plik) : "";

        /// <summary>Polecenie SQL na bazie ERP (Erp.conn, otwierane, gdy trzeba), parametry @p0, @p1, ...; wynik ExecuteScalar.</summary>
        public static object Sql(string sql, params object[] p)
        {
            if (Erp.conn == null || Erp.conn.State != System.Data.ConnectionState.Open) Program.ERP.PolaczSql();
            using (var cmd = new SqlCommand(sql, Erp.conn))
            {
                for (int i = 0; i < p.Length; i++) cmd.Parameters.AddWithValue("@p" + i, p[i]);
                return cmd.ExecuteScalar();
            }
        }

        public static int Int(string sql, params object[] p) => Convert.ToInt32(Sql(sql, p));

        /// <summary>Wiersze wyniku: kolumny rozdzielone '|', każdy wiersz zakończony ';'.</summary>
        public static string Wiersze(string sql)
        {
            var wynik = new System.Text.StringBuilder();
            using (var cmd = new SqlCommand(sql, Erp.conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    for (int i = 0; i < r.FieldCount; i++)
                        wynik.Append(i > 0 ? "|" : "").Append(r[i] is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : Convert.ToString(r[i], System.Globalization.CultureInfo.InvariantCulture));
                    wynik.Append(';');
                }
            return wynik.ToString();
        }

        public void Dispose()
        {
            Erp.conn?.Close();
            Erp.conn = null;
            Erp.remoteConn = null;
            try { Directory.Delete(Katalog, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition(ErpZastepczy.Kolekcja)]
    public class ErpZastepczyKolekcja { }
}

namespace optimaEdi.Tests
{
    static class UstawieniaTestow
    {
        /// <summary>Ustawienia użytkownika (user.config) testów w osobnym katalogu, nie w katalogu domowym.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Inicjuj()
            => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "optimaEdiTesty" + Guid.NewGuid().ToString("N")));
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
