/*
 * Checks migration imports fed by inline SELECT queries: contractors through MigracjaForm, goods,
 * prices and opening stock through dsMigracja. Each test writes its source rows as UNION ALL
 * selects and runs the import against a fresh ErpZastepczy. It then reads CDN tables back. Towary
 * is the shared goods query, imported first or passed along by the price and stock tests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    /// <summary>
    /// Shares the ErpZastepczy collection with the other test classes, so xUnit does not run these
    /// tests in parallel with them.
    /// </summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class MigracjaTests
    {
        /// <summary>
        /// MLEKO has an EAN, unit szt and group NABIAL; MAKA has unit kg and an empty EAN and
        /// group.
        /// </summary>
        const string Towary = "SELECT 'MLEKO' AS Kod, 'Mleko' AS Nazwa, '5901234123457' AS EAN, 'szt' AS JM, 'NABIAL' AS Grupa "
            + "UNION ALL SELECT 'MAKA', 'Mąka', '', 'kg', ''";



        [Fact]
        public void OknoMigracjiImportujeKontrahentowIZapamietujeZapytanie()
        {
            using (new ErpZastepczy())
            {
                // Settings.Default is shared, so this saved query is what the form is expected to
                // load into tKntSql.
                Ustawienia.Default.KntSql = "SELECT 'ALFA' AS Kod, 'Alfa' AS Nazwa, '5250001009' AS NIP, 'Warszawa' AS Miasto "
                    + "UNION ALL SELECT 'BETA', 'Beta', '1234563218', 'Kraków'";
                using (var okno = new MigracjaForm())
                {
                    okno.Show();
                    var tekst = (TextBox)okno.Controls.Find("tKntSql", true)[0];
                    // Appends a second ALFA row with another name; the asserts expect the known
                    // code to create no new contractor.
                    tekst.Text += " UNION ALL SELECT 'ALFA', 'Alfa 2', '', ''";
                    ((Button)okno.Controls.Find("bImpKnt", true)[0]).PerformClick();
                    okno.Close();
                    // The edited text, not the original setting, must be stored back in KntSql.
                    Assert.Equal(tekst.Text, Ustawienia.Default.KntSql);
                }
                // ALFA drugi raz (ten sam kod) nie jest zakładany ponownie.
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.Kontrahenci"));
                Assert.Equal("Kraków", Sql("SELECT Knt_Miasto FROM CDN.Kontrahenci WHERE Knt_Kod = 'BETA' AND Knt_NIP = '1234563218'"));
            }
        }

        [Fact]
        public void TowaryZakladaneZGrupaEanIJmAIstniejaceZmienianeTylkoPrzyAktualizacji()
        {
            using (new ErpZastepczy())
            {
                var m = new dsMigracja();
                // MLEKO's group, EAN and unit szt are expected on the created good, and MAKA's
                // unit kg once among CDN.Grupy rows with Gru_Typ 32.
                m.importTowary(Towary, false);
                Assert.Equal("NABIAL", Sql("SELECT TwG_Kod FROM CDN.Towary JOIN CDN.TwrGrupy ON TwG_GIDNumer = Twr_TwGGIDNumer WHERE Twr_EAN = '5901234123457' AND Twr_JM = 'szt'"));
                Assert.Equal(1, Int("SELECT COUNT(*) FROM CDN.Grupy WHERE Gru_Typ = 32 AND Gru_Nazwa = 'kg'"));

                m.importTowary("SELECT 'MLEKO' AS Kod, 'Mleko 2%' AS Nazwa", false);
                Assert.Equal("Mleko", Sql("SELECT Twr_Nazwa FROM CDN.Towary WHERE Twr_Kod = 'MLEKO'"));
                // With false an existing good keeps its name; with true it is overwritten; neither
                // adds a good, so the count stays 2.
                m.importTowary("SELECT 'MLEKO' AS Kod, 'Mleko 2%' AS Nazwa", true);
                Assert.Equal("Mleko 2%", Sql("SELECT Twr_Nazwa FROM CDN.Towary WHERE Twr_Kod = 'MLEKO'"));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.Towary"));
            }
        }

        [Fact]
        public void CenyZakladajaBrakujaceTowaryABlednyWierszNieZatrzymujeReszty()
        {
            using (new ErpZastepczy())
            {
                // Prices come before their goods exist, with Towary as the query to create them.
                // The Hurtowa row and the BRAK row leave no nonzero price, while the MAKA row
                // after them is still saved: two nonzero prices, 3.49 and 2.5.
                new dsMigracja().importCeny("SELECT 'MLEKO' AS Kod, 'detaliczna' AS NazwaCeny, 3.49 AS Cena "
                    + "UNION ALL SELECT 'MLEKO', 'Hurtowa', 3 UNION ALL SELECT 'BRAK', 'Detaliczna', 1 "
                    + "UNION ALL SELECT 'MAKA', 'Zakupu', 2.5", Towary);
                Assert.Equal(3.49m, Convert.ToDecimal(Sql("SELECT TwC_Wartosc FROM CDN.TwrCeny JOIN CDN.Towary ON Twr_TwrId = TwC_TwrId WHERE Twr_Kod = 'MLEKO' AND TwC_Nazwa = 'Detaliczna'")));
                Assert.Equal(2.5m, Convert.ToDecimal(Sql("SELECT TwC_Wartosc FROM CDN.TwrCeny JOIN CDN.Towary ON Twr_TwrId = TwC_TwrId WHERE Twr_Kod = 'MAKA' AND TwC_Nazwa = 'Zakupu'")));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.TwrCeny WHERE TwC_Wartosc <> 0"));
            }
        }

        /// <summary>
        /// Three stock lines with quantities 1, 2, 3: paczka 1 from Lp 2 skips MLEKO and gives one
        /// document per line, "2|3"; paczka 0 gives one document with all three, "1,2,3".
        /// </summary>
        [Theory]
        [InlineData(1, 2, "2|3")]         // paczki po 1 pozycji od Lp 2
        [InlineData(0, 0, "1,2,3")]      // 0: jeden dokument
        public void StanyDzielonePaczkamiOdLp(int paczka, int lp, string oczekiwane)
        {
            using (new ErpZastepczy())
            {
                // CUKIER is added so each of the three stock lines has a good.
                new dsMigracja().importTowary(Towary + " UNION ALL SELECT 'CUKIER', 'Cukier', '', 'kg', ''", false);
                new dsMigracja().importStany("SELECT 'MLEKO' AS Kod, 1 AS Ilosc, 2.1 AS Cena UNION ALL SELECT 'MAKA', 2, 2.8 "
                    + "UNION ALL SELECT 'CUKIER', 3, 3.5", paczka, lp);
                var dokumenty = new System.Collections.Generic.List<string>();
                // Only type 303 documents with TrN_Bufor 0 count; ordering by header and Lp fixes
                // the order the grouping below renders.
                using (var cmd = new SqlCommand("SELECT TrE_TrNId, TrE_Ilosc FROM CDN.TraElem JOIN CDN.TraNag ON TrN_TrNId = TrE_TrNId "
                    + "WHERE TrN_TypDokumentu = 303 AND TrN_Bufor = 0 ORDER BY TrE_TrNId, TrE_Lp", Erp.conn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) dokumenty.Add(r.GetInt32(0) + ":" + Convert.ToInt32(r.GetValue(1)));
                // Groups by header id in first-seen order, joining quantities within a document by
                // ',' and documents by '|'.
                string wynik = string.Join("|", dokumenty.GroupBy(d => d.Split(':')[0]).Select(g => string.Join(",", g.Select(d => d.Split(':')[1]))));
                Assert.Equal(oczekiwane, wynik);
            }
        }

        [Fact]
        public void PaczkaStanowZNieznanymTowaremNieJestZapisanaABledneZapytanieZglaszane()
        {
            using (new ErpZastepczy())
            {
                new dsMigracja().importTowary(Towary, false);
                // Batches of 2: [MLEKO, BRAK] holds an unknown good and none of it is saved,
                // [MAKA] is, so one header with quantity 3 remains.
                new dsMigracja().importStany("SELECT 'MLEKO' AS Kod, 1 AS Ilosc, 0 AS Cena UNION ALL SELECT 'BRAK', 2, 0 "
                    + "UNION ALL SELECT 'MAKA', 3, 0", 2, 0);
                Assert.Equal(1, Int("SELECT COUNT(*) FROM CDN.TraNag"));
                Assert.Equal(3, Int("SELECT TrE_Ilosc FROM CDN.TraElem"));

                // The exception is expected with Headless on; the earlier value is restored in
                // finally because the flag is shared by all tests.
                bool headless = OptimaErp.Headless;
                OptimaErp.Headless = true;
                try { Assert.Throws<InvalidOperationException>(() => new dsMigracja().importKnt("SELECT * FROM dbo.NieMaTakiej")); }
                finally { OptimaErp.Headless = headless; }
            }
        }
    }
}
