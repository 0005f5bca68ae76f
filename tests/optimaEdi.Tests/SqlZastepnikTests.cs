using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace optimaEdi.Tests
{
    public class SqlZastepnikTests
    {
        static SqlConnection NowaBaza()
        {
            string katalog = Path.Combine(Path.GetTempPath(), "optimaEdiSql" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(StandInDatabase.EnvironmentVariable, katalog);
            var conn = new SqlConnection("Data Source=SERWER;Initial Catalog=Test;User Id=sa;Password=x");
            conn.Open();
            return conn;
        }

        static object Skalar(SqlConnection conn, string sql, params (string, object)[] p)
        {
            using (var cmd = new SqlCommand(sql, conn))
            {
                foreach (var (n, v) in p) cmd.Parameters.AddWithValue(n, v);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ZapytanieZaznaczenZwracaWstawioneId()
        {
            Erp.conn = NowaBaza();
            Skalar(Erp.conn, "CREATE TABLE CDN.RptZaznaczenia2 (RpZ2_GUID NVARCHAR(50), RPZ2_GIDNumer INT)");
            Skalar(Erp.conn, "INSERT INTO cdn.RptZaznaczenia2 VALUES ('g1', 11), ('g1', 12), ('g2', 13)");
            var pobierz = typeof(OperacjeStarter).GetMethod("PobierzIdZlecen", BindingFlags.NonPublic | BindingFlags.Static);

            try { Assert.Equal(new List<int> { 11, 12 }, (List<int>)pobierz.Invoke(null, new object[] { 0, "g1" })); }
            finally { Erp.conn.Close(); Erp.conn = null; }
        }

        [Fact]
        public void TSqlPrzepisanyNaSqlite()
        {
            SqlConnection conn = NowaBaza();
            Skalar(conn, "CREATE TABLE [CDN].[Raporty] (Id INT IDENTITY(1,1) PRIMARY KEY, Opis NVARCHAR(max) NULL, Data DATETIME NULL, Kwota DECIMAL(18,2) NOT NULL)");
            Skalar(conn, "INSERT INTO CDN.Raporty (Opis, Data, Kwota) VALUES (@o, @d, @k)", ("@o", "a"), ("@d", new DateTime(2024, 3, 1)), ("@k", 12.5m));
            Skalar(conn, "INSERT INTO dbo.Raporty (Opis, Data, Kwota) VALUES (NULL, GETDATE(), 1)");
            Skalar(conn, "CREATE PROCEDURE dbo.Dodaj @opis NVARCHAR(50), @kwota DECIMAL(18,2) AS BEGIN INSERT INTO CDN.Raporty (Opis, Kwota) VALUES (@opis, @kwota) END");

            Assert.Equal(1, Skalar(conn, "SELECT TOP 1 Id FROM CDN.Raporty ORDER BY Id"));
            Assert.Equal("brak", Skalar(conn, "SELECT ISNULL(Opis, 'brak') FROM cdn.Raporty WHERE Id = 2"));
            Assert.Equal(DateTime.Today, ((DateTime)Skalar(conn, "SELECT Data FROM CDN.Raporty WHERE Id = 2")).Date);
            Assert.Equal(new DateTime(2024, 3, 1), Skalar(conn, "SELECT Data FROM [CDN].[Raporty] WHERE Id = 1"));
            Assert.Equal(12.5m, Skalar(conn, "SELECT Kwota FROM CDN.Raporty WHERE Id = 1"));
            Assert.Equal(1, Skalar(conn, "SELECT COUNT(*) FROM CDN.Raporty WHERE Data < DATEADD(year, -1, CURRENT_TIMESTAMP)"));
            Assert.Equal(31, Skalar(conn, "SELECT DATEDIFF(day, Data, DATEADD(month, 1, Data)) FROM CDN.Raporty WHERE Id = 1"));
            Skalar(conn, "exec dbo.Dodaj 'b', 3");
            Skalar(conn, "EXEC [dbo].[Dodaj] @o, @k", ("@o", "c"), ("@k", 4m));
            Assert.Equal(7m, Convert.ToDecimal(Skalar(conn, "SELECT SUM(Kwota) FROM CDN.Raporty WHERE Opis IN ('b', 'c')")));
            Skalar(conn, "delete CDN.Raporty where Opis = 'b'");
            Assert.Equal(3, Skalar(conn, "SELECT COUNT(*) FROM CDN.Raporty"));
        }
    }
}
