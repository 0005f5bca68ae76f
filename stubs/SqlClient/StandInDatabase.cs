// Stand-in for SQL Server over SQLite: the stand-in's own helper, not part of the real Microsoft.Data.SqlClient API.
// It says where the database files are (environment variable OPTIMAEDI_DB, default "db" under the current folder)
// and creates a stand-in database by running SQL Server scripts (batches split on GO lines) through the stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Data.SqlClient
{
    public static class StandInDatabase
    {
        public const string EnvironmentVariable = "OPTIMAEDI_DB";

        // The folder of the database files, read from the environment on every call.
        public static string Folder
        {
            get
            {
                string f = Environment.GetEnvironmentVariable(EnvironmentVariable);
                return Path.GetFullPath(string.IsNullOrWhiteSpace(f) ? Path.Combine(Environment.CurrentDirectory, "db") : f);
            }
        }

        // The SQLite file of a catalog: <Folder>/<catalog>.db.
        public static string DatabaseFile(string catalog)
        {
            string nazwa = new string((catalog ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            return Path.Combine(Folder, nazwa + ".db");
        }

        // A connection string that opens the catalog's stand-in database (and names the catalog on a real server).
        public static string ConnectionString(string catalog) =>
            "Data Source=.;Initial Catalog=" + catalog + ";Integrated Security=True;TrustServerCertificate=True";

        // Runs each script as SQL Server would run it in SSMS/sqlcmd: batch by batch, split on lines that are GO. A
        // CREATE PROCEDURE runs to the end of its batch (next GO or end of file) and is stored, not run.
        public static void RunScripts(string catalog, params string[] scriptFiles)
        {
            using (var polaczenie = new SqlConnection(ConnectionString(catalog)))
            {
                polaczenie.Open();
                foreach (string plik in scriptFiles)
                {
                    foreach (string wsad in Regex.Split(File.ReadAllText(plik), @"^[ \t]*GO[ \t]*(?:\d+[ \t]*)?;?[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        if (string.IsNullOrWhiteSpace(wsad)) continue;
                        try
                        {
                            using (var polecenie = new SqlCommand(wsad, polaczenie)) polecenie.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidOperationException(Path.GetFileName(plik) + ": " + ex.Message + Environment.NewLine + wsad.Trim(), ex);
                        }
                    }
                }
            }
        }
    }
}
