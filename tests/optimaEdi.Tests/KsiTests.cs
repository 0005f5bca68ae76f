/*
 * Runs import schemas 31 (VAT register entries with items) and 41 (cash operations, no item query)
 * through Program.Main with the SCHEMAT argument. It then checks what lands in CDN tables and what
 * the post queries write back into the source rows. Start connects and inserts both schemas and
 * contractor ALFA, so each test starts from the same setup; VAT source rows go in through the
 * shared ZapisVat column list.
 */
using System;
using System.Linq;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    /// <summary>Zapisy rejestru VAT (schemat rodzaju 3) i operacje kasowe (rodzaj 4) z bazy integracyjnej do ERP.</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class KsiTests
    {
        /// <summary>
        /// Column prefix for dbo.ApiVatEntries inserts; each appended tuple must give eleven values
        /// in this order, the last two feeding the payment form and due date checked below.
        /// </summary>
        const string ZapisVat = "INSERT INTO dbo.ApiVatEntries (VaN_Rejestr, VaN_Dokument, VaN_DeklRokMies, VaN_DataWys, VaN_DataZap, VaN_DataOpe, VaN_KntNipE, VaN_KntNipKraj, VaN_KntNazwa1, Sposob, Termin) VALUES ";


        /// <summary>
        /// A NULL result makes Convert.ToInt32 throw, so the queries passed here must return a
        /// value.
        /// </summary>
        static int Liczba(string sql) => Convert.ToInt32(Sql(sql));

        static void Schematy()
        {
            // Both schemas read only rows with ErpId = 0 and their post queries write ErpId and
            // the number (into SyncInfo) back by Id.
            Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_ImpElemQuery, Isc_ImpElemCond, Isc_PostQuery) VALUES "
                + "(31, 'Rejestr VAT', 3, 'select * from dbo.ApiVatEntries', 'ErpId = 0', 'select * from dbo.ApiVatEntryItems', 'NagId = @Id', 'update dbo.ApiVatEntries set ErpId = @ErpId, SyncInfo = @Numer where Id = @Id'),"
                + "(41, 'Kasa', 4, 'select * from dbo.ApiCashOperations', 'ErpId = 0', null, null, 'update dbo.ApiCashOperations set ErpId = @ErpId, SyncInfo = @Numer where Id = @Id')");
            dsSchematyImportu.Odswiez(null);
            // ALFA's NIP 5250000001 is reused by entries meant to attach to an existing
            // contractor; as the first contractor it is expected under id 1.
            Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_Nazwa1, Knt_NIP) VALUES ('ALFA', 'Alfa sp. z o.o.', '5250000001')");
        }

        static ErpZastepczy Start()
        {
            var erp = new ErpZastepczy();
            Program.ERP.PolaczSql();
            Schematy();
            return erp;
        }

        [Fact]
        public void SchematRejestruVatZapisujeZapisyZElementamiIKontrahentami()
        {
            using (var erp = Start())
            {
                // FZ/1 has an unknown NIP written with dashes: the asserts expect a new contractor
                // coded with that text and stored with digits only, 1130000002. FZ/2 uses ALFA's
                // NIP and attaches to contractor 1.
                Sql(ZapisVat + "('ZAKUP', 'FZ/1', 202603, '2026-03-02', '2026-03-03', '2026-03-02', '113-000-00-02', 'PL', 'Beta', 'przelew', '2026-03-16'),"
                    + "('ZAKUP', 'FZ/2', 0, '2026-03-04', '2026-03-04', '2026-03-04', '5250000001', 'PL', 'Alfa', null, null)");
                // NagId points items at the entries' ids: two rates for FZ/1 and one for FZ/2,
                // matching the VatTab counts below.
                Sql("INSERT INTO dbo.ApiVatEntryItems (NagId, VaT_Stawka, VaT_Netto, VaT_VAT) VALUES (1, 23, 100, 23), (1, 8, 50, 4), (2, 23, 10, 2.3)");

                Program.Main(new[] { "SCHEMAT", "31" });

                Assert.Equal(2, Liczba("select count(*) from dbo.ApiVatEntries where ErpId > 0"));
                Assert.Equal("1130000002", Sql("select Knt_NIP from CDN.Kontrahenci where Knt_Kod = '113-000-00-02'"));
                Assert.Equal(Liczba("select Knt_KntId from CDN.Kontrahenci where Knt_Kod = '113-000-00-02'"),
                    Liczba("select VaN_PodID from CDN.VatNag where VaN_Dokument = 'FZ/1'"));
                Assert.Equal(1, Liczba("select VaN_PodID from CDN.VatNag where VaN_Dokument = 'FZ/2'"));
                // One query checks that 'przelew' was resolved to its FormyPlatnosci id, the due
                // date kept and period 202603 stored.
                Assert.Equal(new DateTime(2026, 3, 16), Sql("select VaN_Termin from CDN.VatNag where VaN_Dokument = 'FZ/1' and VaN_FPlId = (select FPl_FPlId from CDN.FormyPlatnosci where FPl_Nazwa = 'przelew') and VaN_DeklRokMies = 202603"));
                Assert.Equal(2, Liczba("select count(*) from CDN.VatTab join CDN.VatNag on VaT_VaNID = VaN_VaNID where VaN_Dokument = 'FZ/1'"));
                Assert.Equal(1, Liczba("select count(*) from CDN.VatTab join CDN.VatNag on VaT_VaNID = VaN_VaNID where VaN_Dokument = 'FZ/2'"));
                Assert.Contains("CDN.RejestryVAT", erp.Dziennik);
            }
        }

        [Fact]
        public void DuplikatToTenSamKontrahentIDokumentZapisBezNipuIBlednyOkresNie()
        {
            using (Start())
            {
                // This existing entry, FZ/7 for contractor 1, is what the first source row
                // duplicates.
                Sql("INSERT INTO CDN.VatNag (VaN_Dokument, VaN_PodID) VALUES ('FZ/7', 1)");
                // Rows 1 to 5: FZ/7 with ALFA's NIP repeats the existing entry; FZ/7 with another
                // NIP and FZ/7 with no NIP are not repeats; FZ/8 has month 13 in 202613; FZ/9 is
                // plain.
                Sql(ZapisVat + "('ZAKUP', 'FZ/7', 0, '2026-03-02', '2026-03-02', '2026-03-02', '5250000001', 'PL', 'Alfa', null, null),"
                    + "('ZAKUP', 'FZ/7', 0, '2026-03-02', '2026-03-02', '2026-03-02', '7770000003', 'PL', 'Gamma', null, null),"
                    + "('ZAKUP', 'FZ/7', 0, '2026-03-02', '2026-03-02', '2026-03-02', null, null, null, null, null),"
                    + "('ZAKUP', 'FZ/8', 202613, '2026-03-02', '2026-03-02', '2026-03-02', '5250000001', 'PL', 'Alfa', null, null),"
                    + "('ZAKUP', 'FZ/9', 0, '2026-03-02', '2026-03-02', '2026-03-02', '5250000001', 'PL', 'Alfa', null, null)");
                // Cleared so that ResultsList after Main holds only this run's five results.
                Program.ERP.ResultsList = null;

                Program.Main(new[] { "SCHEMAT", "31" });

                // The duplicate is expected to get ErpId -10, while the bad-period row keeps 0.
                Assert.Equal(new[] { -10, 0 }, new[] { Liczba("select ErpId from dbo.ApiVatEntries where Id = 1"), Liczba("select ErpId from dbo.ApiVatEntries where Id = 4") });
                Assert.Equal(3, Liczba("select count(*) from dbo.ApiVatEntries where Id in (2, 3, 5) and ErpId > 0"));
                // The entry without a NIP is saved with no contractor, a NULL VaN_PodID.
                Assert.Equal(DBNull.Value, Sql("select VaN_PodID from CDN.VatNag where VaN_VaNID = (select ErpId from dbo.ApiVatEntries where Id = 3)"));
                // Only the fourth result, period 202613, counts as an error; the duplicate does
                // not.
                Assert.Equal(new[] { 0, 0, 0, 1, 0 }, Program.ERP.ResultsList.Results.Select(r => r.Error).ToArray());
            }
        }

        [Fact]
        public void SchematKasyDodajeKwDlaKierunkuMinusJedenInaczejKpWRaporcieDnia()
        {
            using (Start())
            {
                // Report 1 already covers 2026-03-02, so that day's operation is expected to join
                // it, while 2026-03-05 needs a new report.
                Sql("INSERT INTO CDN.BnkRaporty (BRp_BRaID, BRp_NumerPelny, BRp_DataDok, BRp_DataZam) VALUES (1, 'RKB/1', '2026-03-02 00:00:00.000', '2026-03-02 00:00:00.000')");
                // Directions 1, -1 and 0: only -1 is expected to give KW, while 1 and 0 both give
                // KP, read as the SyncInfo prefix before '/'.
                Sql("INSERT INTO dbo.ApiCashOperations (CashRegistryCode, Date, Direction, CustCode, Value, Description, DocumentNumber) VALUES "
                    + "('KASA', '2026-03-02', 1, 'ALFA', 100, 'wpłata', 'W/1'), ('KASA', '2026-03-05', -1, '', 40, 'wypłata', 'W/2'), ('KASA', '2026-03-05', 0, '', 5, 'zwrot', '')");

                Program.Main(new[] { "SCHEMAT", "41" });

                var numery = new[] { 1, 2, 3 }.Select(id => (string)Sql("select SyncInfo from dbo.ApiCashOperations where Id = @p0", id)).ToArray();
                Assert.Equal(new[] { "KP", "KW", "KP" }, numery.Select(n => n.Split('/')[0]).ToArray());
                Assert.Equal(1, Liczba("select BZp_BRpID from CDN.BnkZapisy where BZp_NumerObcy = 'W/1' and BZp_PodmiotID = 1"));
                // Two reports: the existing one plus one for 2026-03-05, which holds both
                // operations of that day.
                Assert.Equal(2, Liczba("select count(*) from CDN.BnkRaporty"));
                Assert.Equal(2, Liczba("select count(*) from CDN.BnkZapisy z join CDN.BnkRaporty r on BZp_BRpID = BRp_BRpID where BRp_DataDok = '2026-03-05 00:00:00.000'"));
            }
        }
    }
}
