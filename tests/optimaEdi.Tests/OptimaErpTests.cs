/*
 * Checks that PolaczSql opens the shared Erp.conn on the CDN_Firma database and that a plain query
 * over that connection reads the symbol of warehouse 1.
 */
using System;
using System.Data;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;

namespace optimaEdi.Tests
{
    [Collection(ErpZastepczy.Kolekcja)]
    public class OptimaErpTests : IClassFixture<ErpZastepczy>
    {
        [Fact]
        public void PolaczSqlOtwieraBazeFirmyZLoginuErp()
        {
            Assert.True(Program.ERP.PolaczSql());

            Assert.Equal(ConnectionState.Open, Erp.conn.State);
            Assert.Equal("CDN_Firma", Erp.conn.Database);
            using (var polecenie = new SqlCommand("SELECT Mag_Symbol FROM CDN.Magazyny WHERE Mag_MagId = 1", Erp.conn))
                Assert.Equal("MAGAZYN", polecenie.ExecuteScalar());
        }
    }
}
