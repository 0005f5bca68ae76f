using System;
using System.IO;
using DokumentLibraryCore;
using ErpHost;
using Microsoft.Data.SqlClient;
using Xunit;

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
