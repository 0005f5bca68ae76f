using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Portal;
using Xunit;

namespace optimaEdi.Tests
{
    /// <summary>Załączniki (S7): schemat rodzaju 7 uruchamiany poleceniem SCHEMAT, plik z bazy ("DB") albo z portalu ("AP:klucz").</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class ZalacznikiTests : IClassFixture<ErpZastepczy>
    {
        readonly ErpZastepczy erp;

        /// <summary>
        /// The fixture is shared by the whole class, so each test first clears attachments and any
        /// schema 70 left by an earlier test.
        /// </summary>
        public ZalacznikiTests(ErpZastepczy erp)
        {
            this.erp = erp;
            OptimaErp.Headless = true;
            Program.ERP.PolaczSql();
            ErpZastepczy.Sql("DELETE FROM dbo.ApiAttachments; DELETE FROM CDN.Zalaczniki; DELETE FROM dbo.ImportSchematy WHERE Isc_Id = 70");
        }

        static void Schemat(string parm1)
        {
            ErpZastepczy.Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Parm1, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_ImpElemQuery, Isc_ImpElemCond, Isc_PostQuery) "
                + "VALUES (70, 'Załączniki', 7, @p0, 'SELECT Id, ParentId, Name FROM dbo.ApiAttachments WHERE ErpId = 0', "
                + "'SELECT FileData FROM dbo.ApiAttachments WHERE Id = @Id', "
                + "'INSERT INTO CDN.Zalaczniki (Zal_ObiektId, Zal_OpeId, Zal_Nazwa) VALUES (@TrVId, @OperatorId, @FileName); SELECT SCOPE_IDENTITY()', "
                + "'UPDATE CDN.Zalaczniki SET Zal_Plik = @File WHERE Zal_ZalId = @Id', 'UPDATE dbo.ApiAttachments SET ErpId = @ErpId WHERE Id = @Id')", parm1);
            // Refreshes the schema list after the insert and before Program.Main looks up id 70.
            dsSchematyImportu.Odswiez(null);
        }

        /// <summary>
        /// Each row comes back as ObiektId|Nazwa|Plik followed by ';', and the assertions compare
        /// the file bytes as their text.
        /// </summary>
        static string Zapisane() => ErpZastepczy.Wiersze("SELECT Zal_ObiektId, Zal_Nazwa, Zal_Plik FROM CDN.Zalaczniki ORDER BY Zal_ZalId");

        [Fact]
        public void PlikiZBazyIntegracyjnejTrafiajaDoErpAPlikBezTresciJestPomijany()
        {
            Schemat("DB");
            // The third attachment has NULL content and must not produce an ERP record.
            ErpZastepczy.Sql("INSERT INTO dbo.ApiAttachments (Id, ParentId, Name, FileData) VALUES (1, 10, 'a.txt', @p0), (2, 11, 'b.txt', @p1), (3, 12, 'c.txt', NULL)",
                Encoding.UTF8.GetBytes("AAA"), Encoding.UTF8.GetBytes("BBB"));

            Program.Main(new[] { "SCHEMAT", "70" });

            Assert.Equal("10|a.txt|AAA;11|b.txt|BBB;", Zapisane());
            Assert.Equal("1;1;", ErpZastepczy.Wiersze("SELECT Zal_OpeId FROM CDN.Zalaczniki"));   // operator zalogowany w ERP
            // ErpId is written back for the two imported rows. Row 3 keeps 0, so the header query
            // would select it again on a later run.
            Assert.Equal("1|1;2|2;3|0;", ErpZastepczy.Wiersze("SELECT Id, ErpId FROM dbo.ApiAttachments ORDER BY Id"));
        }

        [Fact]
        public void PlikiZPortaluMajaNazweZPortaluAZlyKluczNicNieZapisuje()
        {
            string pliki = Path.Combine(erp.Katalog, "portal");
            // Portal files sit in folders named after the attachment Id (5, 6). The file name
            // found there becomes Zal_Nazwa, not the Name 'x' or 'y'.
            Directory.CreateDirectory(Path.Combine(pliki, "5"));
            Directory.CreateDirectory(Path.Combine(pliki, "6"));
            File.WriteAllText(Path.Combine(pliki, "5", "faktura 5.pdf"), "PDF5");
            File.WriteAllText(Path.Combine(pliki, "6", "paragon.jpg"), "JPG6");
            var gniazdo = new TcpListener(IPAddress.Loopback, 0);
            gniazdo.Start();
            int port = ((IPEndPoint)gniazdo.LocalEndpoint).Port;
            gniazdo.Stop();
            // The configured portal address is saved here and restored after both runs.
            string adres = Properties.Settings.Default.PortalUrl;
            using (var portal = new PortalZastepczy(pliki, port, "klucz1"))
            {
                Properties.Settings.Default.PortalUrl = portal.Adres;
                ErpZastepczy.Sql("INSERT INTO dbo.ApiAttachments (Id, ParentId, Name) VALUES (5, 20, 'x'), (6, 21, 'y')");
                // A key differing from the portal's klucz1 must import nothing.
                Schemat("AP:zly");
                Program.Main(new[] { "SCHEMAT", "70" });
                Assert.Equal("", Zapisane());

                // Schemat always inserts id 70, so the old row is deleted before it is reinserted
                // with the correct key.
                ErpZastepczy.Sql("DELETE FROM dbo.ImportSchematy WHERE Isc_Id = 70");
                Schemat("AP:klucz1");
                Program.Main(new[] { "SCHEMAT", "70" });
                Properties.Settings.Default.PortalUrl = adres;
            }

            Assert.Equal("20|faktura 5.pdf|PDF5;21|paragon.jpg|JPG6;", Zapisane());
        }
    }
}
