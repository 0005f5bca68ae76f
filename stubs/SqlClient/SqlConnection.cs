// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a connection. "Initial Catalog=X" (or
// "Database=X") opens the SQLite file X.db in StandInDatabase.Folder; Data Source, User Id, Password, Integrated
// Security, TrustServerCertificate and the other keys are accepted and ignored. No transactions.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlConnection : DbConnection
    {
        private string polaczenie = "";
        private string katalog = "master";
        private string zrodlo = "";
        private SqliteConnection wew;

        public SqlConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return polaczenie; }
            set
            {
                if (wew != null) throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
                var b = new DbConnectionStringBuilder { ConnectionString = value ?? "" };
                katalog = Wartosc(b, "Initial Catalog") ?? Wartosc(b, "Database") ?? "master";
                zrodlo = Wartosc(b, "Data Source") ?? Wartosc(b, "Server") ?? "";
                polaczenie = value ?? "";
            }
        }

        public override string Database => katalog;
        public override string DataSource => zrodlo;
        /// <summary>
        /// Real SqlClient throws InvalidOperationException for ServerVersion on a closed
        /// connection; here a text comes back either way.
        /// </summary>
        public override string ServerVersion => "SQLite " + (wew != null ? wew.ServerVersion : "") + " (stand-in)";
        public override ConnectionState State => wew != null ? ConnectionState.Open : ConnectionState.Closed;

        public override void Open()
        {
            if (wew != null) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            string plik = StandInDatabase.DatabaseFile(katalog);
            // A catalog with no file yet gets a new empty database file (and its folder), where
            // SQL Server refuses to open a database that does not exist.
            Directory.CreateDirectory(Path.GetDirectoryName(plik));
            // WAL lets one connection write while another reads (Erp.conn and the ERP stand-in share a file).
            var s = new SqliteConnection("Data Source=" + plik + ";Version=3;Journal Mode=WAL;Default Timeout=10");
            s.Open();
            wew = s;
        }

        public override void Close()
        {
            wew?.Dispose();
            wew = null;
        }

        public override void ChangeDatabase(string database) { throw new NotSupportedException("The SQL Server stand-in does not change databases."); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException("The SQL Server stand-in has no transactions."); }
        protected override DbCommand CreateDbCommand() { return new SqlCommand(null, this); }

        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }

        internal SqliteConnection Wewnetrzne =>
            wew ?? throw new InvalidOperationException("The command requires an open and available Connection. The connection's current state is closed.");

        private static string Wartosc(DbConnectionStringBuilder b, string klucz)
        {
            object v;
            return b.TryGetValue(klucz, out v) && !string.IsNullOrWhiteSpace(v as string) ? ((string)v).Trim() : null;
        }
    }
}
