/*
 * Checks the order-correction flow: orders of type 308 are settled by corrections of earlier 302
 * invoices, driven either by an import schema or by an order id. Each test opens ErpZastepczy
 * through Start and builds documents with Dok. It then calls an OperacjeStarter entry point and
 * reads the corrections back with Korekta, which lists one invoice's correction items. Start
 * restores the look-back window to 30 days on every test because one test changes it on the shared
 * Settings.Default.
 */
using System;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    // Korekty zamówień (E13, S11): zamówienia 308 korygowane korektami faktur 302 tego samego kontrahenta i magazynu.
    [Collection(ErpZastepczy.Kolekcja)]
    public class KorektyZamowienTests
    {


        // Dokument kontrahenta 1 w magazynie 1 sprzed dni dni; pozycje: pary (TwrId, ilość), Lp kolejno.
        static int Dok(int typ, int dni, params int[] pozycje)
        {
            // The full number joins type and day offset, e.g. Dok(302, 3, ...) gives "302/3" dated
            // three days before today; every header gets contractor 1, warehouse 1 and TrN_Bufor
            // 0.
            Sql("INSERT INTO CDN.TraNag (TrN_NumerPelny, TrN_TypDokumentu, TrN_Bufor, TrN_PodId, TrN_MagZrdId, TrN_DataDok) " +
                "VALUES (@p0, @p1, 0, 1, 1, DATEADD(DAY, @p2, GETDATE()))", typ + "/" + dni, typ, -dni);
            // The new id is taken by MAX, so this relies on the row just inserted having the
            // highest TrN_TrNId; the unsaved-correction test also relies on ids rising by one when
            // it addresses fs2 + 1.
            int id = Int("SELECT MAX(TrN_TrNId) FROM CDN.TraNag");
            // Walks pozycje two at a time, so it needs an even count, or pozycje[i + 1] goes out
            // of range; Dok(308, 0, 1, 2, 2, 3) adds Lp 1 = good 1 x2 and Lp 2 = good 2 x3, each
            // at price 10, and no pairs leave the header without items.
            for (int i = 0; i < pozycje.Length; i += 2)
                Sql("INSERT INTO CDN.TraElem (TrE_TrNId, TrE_Lp, TrE_TwrId, TrE_Ilosc, TrE_Cena) VALUES (@p0, @p1, @p2, @p3, 10)",
                    id, i / 2 + 1, pozycje[i], pozycje[i + 1]);
            return id;
        }

        /// <summary>
        /// Creates ErpZastepczy before touching settings or the connection and returns it for the
        /// test's using block to dispose.
        /// </summary>
        static ErpZastepczy Start()
        {
            var erp = new ErpZastepczy();
            Ustawienia.Default.FirstRun = false;
            // Settings.Default is shared between tests, so the 30-day window is set again here
            // after a test that changed it to 0.
            Ustawienia.Default.KorektyZamowienDniWstecz = 30;
            Program.ERP.PolaczSql();
            return erp;
        }

        // Pozycje korekty faktury: "TwrId:ilość" po Lp.
        static string Korekta(int faktura) => Convert.ToString(Sql("SELECT GROUP_CONCAT(TrE_TwrId || ':' || CAST(TrE_Ilosc AS INT), ' ') FROM " +
            "(SELECT TrE_TwrId, TrE_Ilosc FROM CDN.TraElem JOIN CDN.TraNag ON TrN_TrNId = TrE_TrNId WHERE TrN_ZwrId = @p0 ORDER BY TrE_Lp)", faktura));

        [Fact]
        public void SchematKorektKorygujeFakturyOdNajnowszejAzDoPokryciaZamowienia()
        {
            using (Start())
            {
                // Schema 1 has Isc_ImpTyp 308 and Isc_ImpDokCheckIn 1; with it the buffer check
                // below expects no correction left in the buffer.
                Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Domyslny, Isc_ImpTyp, Isc_ImpDokCheckIn) VALUES (1, 'Korekty', 12, 3, 308, 1)");
                dsSchematyImportu.Odswiez(null);
                int zam = Dok(308, 0, 1, 2, 2, 3);
                // Order: good 1 x2, good 2 x3. Newest invoice first: fs1 covers all 3 of good 2,
                // giving 2:-3; good 1 then comes from fs2 as 1:-2; nothing is left for fs3. The
                // five linked KorektyZamowien units match 2 + 3.
                int fs1 = Dok(302, 1, 3, 1, 2, 4), fs2 = Dok(302, 3, 1, 5, 2, 1), fs3 = Dok(302, 5, 1, 1);
                OperacjeStarter.pobierzIrealizujZamowienieKorekta();

                Assert.Equal("2:-3", Korekta(fs1));
                Assert.Equal("1:-2", Korekta(fs2));
                // An invoice with no correction reads back as an empty string, because
                // Convert.ToString turns a NULL result into "".
                Assert.Equal("", Korekta(fs3));
                Assert.Equal(0, Int("SELECT SUM(TrN_Bufor) FROM CDN.TraNag WHERE TrN_Korekta = 1"));
                Assert.Equal(5, Int("SELECT SUM(Kzm_Ilosc) FROM CDN.KorektyZamowien WHERE Kzm_TrNId = @p0 AND Kzm_KorEId IS NOT NULL", zam));
            }
        }

        [Fact]
        public void ZamowieniaZOdleglejBazyImportowaneRazPrzyKazdymUruchomieniu()
        {
            using (Start())
            {
                // Order headers come from dbo.ApiDocuments rows with ErpId = 0 and items by
                // DocumentId; the post query writes ErpId and the number back into the source row.
                Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Domyslny, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_ImpElemQuery, " +
                    "Isc_ImpElemCond, Isc_PostQuery, Isc_ImpTyp, Isc_ImpMag) VALUES (1, 'Zwroty', 1, 3, 'SELECT * FROM dbo.ApiDocuments', 'ErpId = 0', " +
                    "'SELECT * FROM dbo.ApiDocumentElements', 'DocumentId = @Id', 'UPDATE dbo.ApiDocuments SET ErpId = @ErpId, ErpNumberString = @Numer " +
                    "WHERE Id = @Id', 308, 1)");
                dsSchematyImportu.Odswiez(null);
                Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_NIP) VALUES ('ABC', '5250001009')");
                Sql("INSERT INTO CDN.Towary (Twr_Kod, Twr_Nazwa) VALUES ('T1', 'Towar 1')");
                // ZW/1 carries ABC's NIP as SellerTaxID and item code T1, which the import is
                // expected to match to the rows inserted above.
                Sql("INSERT INTO dbo.ApiDocuments (InvoiceNumber, SellerTaxID) VALUES ('ZW/1', '5250001009')");
                Sql("INSERT INTO dbo.ApiDocumentElements (DocumentId, Code, InvoiceQuantity) VALUES (1, 'T1', 2)");
                int fs = Dok(302, 1, 1, 5);
                OperacjeStarter.pobierzIrealizujZamowienieKorekta();
                // The second run must not import ZW/1 again: once the post query has set ErpId,
                // the row no longer meets ErpId = 0, so one 308 order and one 1:-2 correction
                // remain.
                OperacjeStarter.pobierzIrealizujZamowienieKorekta();

                Assert.Equal(1, Int("SELECT COUNT(*) FROM CDN.TraNag WHERE TrN_TypDokumentu = 308"));
                Assert.Equal("1:-2", Korekta(fs));
                Assert.Equal(0, Int("SELECT COUNT(*) FROM dbo.ApiDocuments WHERE ErpId = 0 OR ErpNumberString IS NULL"));
            }
        }

        [Fact]
        public void ZamowieniePoIdZatwierdzaKorekteLubZostawiaWBuforze()
        {
            using (Start())
            {
                // Two orders of good 1 x1 against one invoice holding 5: both are covered from fs,
                // so it gets two corrections, 1:-1 each.
                int zam1 = Dok(308, 0, 1, 1), zam2 = Dok(308, 0, 1, 1), fs = Dok(302, 1, 1, 5);
                OperacjeStarter.realizujZamowienieNaKorekte(zam1, false);
                // Only the second argument differs; the buffer flags read in header-id order are
                // expected as 1 for zam1 (false) and 0 for zam2 (true).
                OperacjeStarter.realizujZamowienieNaKorekte(zam2, true);

                Assert.Equal("1:-1 1:-1", Korekta(fs));
                Assert.Equal("1,0", Sql("SELECT GROUP_CONCAT(TrN_Bufor) FROM (SELECT TrN_Bufor FROM CDN.TraNag WHERE TrN_ZwrId = @p0 ORDER BY TrN_TrNId)", fs));
            }
        }

        [Fact]
        public void ZamowienieBezIlosciDoKorektyNieDajeKorekty()
        {
            using (Start())
            {
                int zam = Dok(308, 0, 1, 2), fs = Dok(302, 1, 1, 5);
                // A KorektyZamowien row of another order (999) already points at fs with quantity
                // 1; after all the calls it is expected to remain the only row in that table.
                Sql("INSERT INTO CDN.KorektyZamowien (Kzm_TrNId, Kzm_TrEId, Kzm_KorId, Kzm_Ilosc) VALUES (999, 999, @p0, 1)", fs);
                OperacjeStarter.realizujZamowienieNaKorekte(zam, true);
                // Repeating the call for the same order and calling with id 0 must add nothing, so
                // fs keeps its single 1:-2.
                OperacjeStarter.realizujZamowienieNaKorekte(zam, true);
                OperacjeStarter.realizujZamowienieNaKorekte(0, true);

                Assert.Equal("1:-2", Korekta(fs));
                Assert.Equal(1, Int("SELECT COUNT(*) FROM CDN.KorektyZamowien"));
            }
        }

        [Fact]
        public void FakturyStarszeNizDniWsteczNieSaKorygowane()
        {
            using (Start())
            {
                // The invoice is 40 days old, beyond the 30-day window Start sets.
                int zam = Dok(308, 0, 1, 1), fs = Dok(302, 40, 1, 1);
                OperacjeStarter.realizujZamowienieNaKorekte(zam, true);
                Assert.Equal("", Korekta(fs));
                // With 0 the asserts expect no age limit, so the same order now corrects the old
                // invoice.
                Ustawienia.Default.KorektyZamowienDniWstecz = 0;
                OperacjeStarter.realizujZamowienieNaKorekte(zam, true);
                Assert.Equal("1:-1", Korekta(fs));
            }
        }

        [Fact]
        public void NiezapisanaKorektaNieZmniejszaIlosciDoKorekty()
        {
            using (Start())
            {
                // Order: good 1 x2. fs1 (1 day) has good 1 x2 and good 2 x1, fs2 (2 days) has good
                // 1 x5, so fs1 is the newer candidate.
                int zam = Dok(308, 0, 1, 2), fs1 = Dok(302, 1, 1, 2, 2, 1), fs2 = Dok(302, 2, 1, 5);
                Dok(302, 0, 2, -1);
                // The extra document, id fs2 + 1, becomes an existing correction of fs1; the
                // unique index on TrN_ZwrId then makes any further correction header for fs1 fail
                // to insert.
                Sql("UPDATE CDN.TraNag SET TrN_Korekta = 1, TrN_ZwrId = @p0 WHERE TrN_TrNId = @p1", fs1, fs2 + 1);
                Sql("CREATE UNIQUE INDEX KorektaFaktury ON CDN.TraNag (TrN_ZwrId)");
                OperacjeStarter.realizujZamowienieNaKorekte(zam, true);

                // The failed save for fs1 must not count as corrected quantity, so fs2 carries the
                // whole 2.
                Assert.Equal("1:-2", Korekta(fs2));
            }
        }
    }
}
