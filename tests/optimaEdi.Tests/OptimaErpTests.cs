using System;
using System.Data;
using System.IO;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;

namespace optimaEdi.Tests
{
    [Collection(ErpZastepczy.Kolekcja)]
    public class OptimaErpTests : IClassFixture<ErpZastepczy>
    {
        readonly ErpZastepczy erp;

        public OptimaErpTests(ErpZastepczy erp)
        {
            this.erp = erp;
        }

        [Fact]
        public void PolaczSqlOtwieraBazeFirmyZLoginuErp()
        {
            Assert.True(Program.ERP.PolaczSql());

            Assert.Equal(ConnectionState.Open, Erp.conn.State);
            Assert.Equal("CDN_Firma", Erp.conn.Database);
            Assert.True(File.Exists(Path.Combine(erp.Katalog, "CDN_Firma.db")));
            using (var polecenie = new SqlCommand("SELECT Mag_Symbol FROM CDN.Magazyny WHERE Mag_MagId = 1", Erp.conn))
                Assert.Equal("MAGAZYN", polecenie.ExecuteScalar());
        }

        [Fact]
        public void GetOperatorPodajeOperatoraZalogowanegoWErp()
        {
            Erp.OperatorErp op = Program.ERP.getOperator();

            Assert.Equal(1, op.Id);
            Assert.Equal("ADMIN", op.Akronim);
            Assert.Equal("Administrator", op.Nazwa);
        }
    }
}
