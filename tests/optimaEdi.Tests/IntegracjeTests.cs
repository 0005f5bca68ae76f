/*
 * Tests the integration calls on Erp.ERP.dokument against fresh databases opened by Start: finding
 * related documents, writing a waybill number, reading status, rendering a PDF and building a
 * document from an external order. Dok inserts a confirmed document with two positions and can
 * link it to a source document, so tests build document chains directly in SQL. The order tests
 * read the journal in ErpZastepczy.Dziennik to check address and currency fields the ERP object
 * received.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DokumentLibraryCore;
using DokumentLibraryCore.Integracje;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    // Wywołania modułów integracji na Erp.ERP.dokument (D2–D6).
    [Collection(ErpZastepczy.Kolekcja)]
    public class IntegracjeTests
    {


        /// <summary>
        /// The connection is opened here so that Dok can run SQL at once. Callers dispose the
        /// returned fixture with `using`.
        /// </summary>
        static ErpZastepczy Start()
        {
            var erp = new ErpZastepczy();
            Program.ERP.PolaczSql();
            return erp;
        }

        // Dokument typu typ z dwiema pozycjami; zrodlo: relacja źródło → ten dokument.
        static int Dok(int typ, string numer, int zrodlo = 0, string numerObcy = null, int anulowany = 0, string nrListu = null)
        {
            // TrN_Bufor is 0, so the document counts as confirmed in the status test. Null
            // arguments are sent as DBNull so that the columns stay NULL.
            Sql("INSERT INTO CDN.TraNag (TrN_NumerPelny, TrN_TypDokumentu, TrN_Bufor, TrN_NumerObcy, TrN_Anulowany, TrN_NrListuPrzewozowego) " +
                "VALUES (@p0, @p1, 0, @p2, @p3, @p4)", numer, typ, (object)numerObcy ?? DBNull.Value, anulowany, (object)nrListu ?? DBNull.Value);
            int id = Int("SELECT MAX(TrN_TrNId) FROM CDN.TraNag");
            // The positions are item 1 with quantity 2 at price 10 and item 2 with quantity 1 at
            // price 5. The PDF test looks for the second one.
            Sql("INSERT INTO CDN.TraElem (TrE_TrNId, TrE_Lp, TrE_TwrId, TrE_Ilosc, TrE_Cena) VALUES (@p0, 1, 1, 2, 10), (@p0, 2, 2, 1, 5)", id);
            // The relation row points from the source to the new document and stores the new
            // document's type in TrR_FaTyp.
            if (zrodlo != 0) Sql("INSERT INTO CDN.TraNagRelacje (TrR_TrNId, TrR_FaId, TrR_FaTyp) VALUES (@p0, @p1, @p2)", zrodlo, id, typ);
            return id;
        }

        [Fact]
        public void ZnajdzDokumentDajeNajnowszyPochodnyLubPoNumerzeObcymAlboNull()
        {
            using (Start())
            {
                var dok = Erp.ERP.dokument;
                int ro = Dok(308, "RO/1", numerObcy: "BL-1");
                Dok(302, "FS/1", ro);
                int fs2 = Dok(302, "FS/2", ro);
                Dok(308, "RO/2", numerObcy: "BL-1", anulowany: 1);

                // Both FS/1 and FS/2 come from RO/1, and the higher id FS/2 is expected. No 306
                // document derives from it, so that lookup gives null.
                Assert.Equal((fs2, "FS/2"), dok.znajdzDokumentZeZrodla(ro, 302));
                Assert.Null(dok.znajdzDokumentZeZrodla(ro, 306));
                // RO/2 has the same foreign number and a higher id but is cancelled, so RO/1 is
                // expected.
                Assert.Equal((ro, "RO/1"), dok.znajdzDokumentPoNumerzeObcym("BL-1", 308));
                Assert.Null(dok.znajdzDokumentPoNumerzeObcym("BL-2", 308));
            }
        }

        [Fact]
        public void NumerListuTrafiaNaPustePolaZrodlaPochodnegoIPowiazanych()
        {
            using (Start())
            {
                int ro = Dok(308, "RO/1"), fs = Dok(302, "FS/1", ro), wz = Dok(306, "WZ/1", fs), inny = Dok(306, "WZ/2", nrListu: "STARY");
                Sql("INSERT INTO CDN.TraNagRelacje (TrR_TrNId, TrR_FaId, TrR_FaTyp) VALUES (@p0, @p1, 306)", fs, inny);
                // RO/1 → FS/1 → WZ/1 form a chain, and WZ/2 is also linked to FS/1 but already has
                // a number. Only the three empty fields get LP123 and a modification time, and
                // WZ/2 keeps STARY.
                Erp.ERP.dokument.zapiszNumerListu(ro, fs, "LP123", "https://example.invalid/LP123");

                Assert.Equal("LP123,LP123,LP123,STARY", Sql("SELECT GROUP_CONCAT(TrN_NrListuPrzewozowego) FROM (SELECT TrN_NrListuPrzewozowego FROM CDN.TraNag ORDER BY TrN_TrNId)"));
                Assert.Equal(3, Int("SELECT COUNT(*) FROM CDN.TraNag WHERE TrN_TS_Mod IS NOT NULL AND TrN_TrNId IN (@p0, @p1, @p2)", ro, fs, wz));
            }
        }

        [Fact]
        public void StatusDokumentuZBazyAlboNieistniejacy()
        {
            using (Start())
            {
                int fs = Dok(302, "FS/1", nrListu: "LP9");
                Sql("UPDATE CDN.TraNag SET TrN_Anulowany = 1 WHERE TrN_TrNId = @p0", fs);
                var s = Erp.ERP.dokument.pobierzStatusDokumentu(fs);

                // Bufor 0 reads as confirmed. The cancel flag is set by the update just above.
                Assert.True(s.Istnieje && s.Zatwierdzony && s.Anulowany);
                Assert.Equal("FS/1 LP9", s.Numer + " " + s.NrListu);
                // An id with no row gives Istnieje false.
                Assert.False(Erp.ERP.dokument.pobierzStatusDokumentu(fs + 1).Istnieje);
            }
        }

        [Fact]
        public void PlikDokumentuToPdfZPrintHelpera()
        {
            using (var erp = Start())
            {
                // xunit ładuje optimaEdi z kopii (shadow copy): helper obok tej kopii, jak obok optimaEdi.exe po budowie
                string helper = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(dsDokumentOpt).Assembly.Location), "Optima.PrintHelper.exe");
                // The helper is copied next to the loaded assembly only if it is missing there.
                if (!System.IO.File.Exists(helper)) System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Optima.PrintHelper.exe"), helper);
                Ustawienia.Default.optimaPath = erp.Katalog;
                Ustawienia.Default.database = "CDN_Firma";
                try
                {
                    string pdf = Encoding.ASCII.GetString(Erp.ERP.dokument.pobierzPlikDokumentu(Dok(302, "FS/7/2026")));
                    Assert.StartsWith("%PDF", pdf);
                    Assert.Contains("(Dokument FS/7/2026) '", pdf);
                    // This is the second position Dok inserts, with quantity 1 and price 5.00.
                    Assert.Contains("(2. 2  ilosc 1  cena 5.00) '", pdf);
                    Assert.Throws<InvalidOperationException>(() => Erp.ERP.dokument.pobierzPlikDokumentu(999));
                    // A path ending in a separator must still give a PDF.
                    Ustawienia.Default.optimaPath = System.IO.Path.Combine(erp.Katalog, "Optima\\");   // katalog z ukośnikiem na końcu
                    System.IO.Directory.CreateDirectory(Ustawienia.Default.optimaPath);
                    Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Erp.ERP.dokument.pobierzPlikDokumentu(Dok(302, "FS/8/2026"))));
                }
                finally { Ustawienia.Default.optimaPath = Ustawienia.Default.database = ""; }
            }
        }

        /// <summary>
        /// Only the second position's code varies. Its EAN stays 5901234123457, so it can still be
        /// found by EAN when the code is unknown.
        /// </summary>
        static ZamowienieZewnetrzne Zamowienie(string kod2) => new ZamowienieZewnetrzne
        {
            System = "BL", ZewnetrznyId = "77", NumerObcy = "BL-77", Waluta = "EUR", PunktOdbioru = "WAW01", Uwagi = "Zadzwonić",
            Opcje = new Dictionary<string, string> { ["Magazyn"] = "MAGAZYN" },
            Nabywca = new AdresZewnetrzny { Nip = "5250001009", Firma = "Abc Sp. z o.o.", Ulica = "Długa 12/3", Miasto = "Kraków", KodPocztowy = "30-001" },
            Dostawa = new AdresZewnetrzny { Nazwa = "Jan Nowak", Ulica = "Krótka 5 m. 2", Miasto = "Gdańsk", KodPocztowy = "80-001" },
            Pozycje = new List<PozycjaZamowieniaZewnetrznego>
            {
                new PozycjaZamowieniaZewnetrznego { Kod = "T1", Ilosc = 2, StawkaVat = 23, CenaBrutto = 12.3m },
                new PozycjaZamowieniaZewnetrznego { Kod = kod2, Ean = "5901234123457", Ilosc = 1.5m, CenaBrutto = 4 },
            },
        };

        [Fact]
        public void ZamowienieZewnetrzneDajeRezerwacjeZOdbiorcaIKontrahentemZnalezionymPoNip()
        {
            using (var erp = Start())
            {
                Sql("INSERT INTO CDN.Towary (Twr_Kod) VALUES ('T1'), ('T2')");
                Sql("INSERT INTO CDN.TwrEan (TwE_TwrId, TwE_EAN) VALUES (2, '5901234123457')");
                // Code X matches no item, but the EAN was added to T2 through TwrEan, which gives
                // position 2:1.5. The order is sent twice. Both calls create a document, but the
                // buyer found by NIP and the delivery recipient are reused, so contractors stay at
                // 2.
                var w1 = Erp.ERP.dokument.utworzDokumentZZamowieniaZewnetrznego(Zamowienie("X"), null);
                var w2 = Erp.ERP.dokument.utworzDokumentZZamowieniaZewnetrznego(Zamowienie("X"), null);

                Assert.Equal((0, 308), (w1.ErrStatus, w1.Type));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.Kontrahenci"));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.TraNag WHERE TrN_PodId = 1 AND TrN_OdbId = 2 AND TrN_Bufor = 0 AND TrN_MagZrdId = 1"
                    + " AND TrN_NumerObcy = 'BL-77' AND TrN_eSklepKodPaczkomatuPodst = 'WAW01' AND TrN_Opis = 'Zadzwonić'"));
                Assert.Equal("1:2 2:1.5", Sql("SELECT GROUP_CONCAT(TrE_TwrId || ':' || TrE_Ilosc, ' ') FROM CDN.TraElem WHERE TrE_TrNId = @p0", w2.Id));
                Assert.Equal("5250001009", Sql("SELECT Knt_NIP FROM CDN.Kontrahenci WHERE Knt_KntId = 1"));
                // The street line is split into street, house number and flat number, both for
                // "12/3" and for "5 m. 2".
                Assert.Contains("Adres.Ulica=\"Długa\" Adres.NrDomu=\"12\" Adres.NrLokalu=\"3\"", erp.Dziennik);
                Assert.Contains("Adres.Ulica=\"Krótka\" Adres.NrDomu=\"5\" Adres.NrLokalu=\"2\"", erp.Dziennik);
                Assert.Contains("Waluta=CDN.Waluty#2", erp.Dziennik);
            }
        }

        [Fact]
        public void ZamowienieZNieznanymTowaremNieTworzyDokumentu()
        {
            using (Start())
            {
                Sql("INSERT INTO CDN.Towary (Twr_Kod) VALUES ('T1')");
                var w = Erp.ERP.dokument.utworzDokumentZZamowieniaZewnetrznego(Zamowienie("BRAK"), null);

                // Code BRAK has no item and its EAN is not registered, so the call fails with
                // status 2 and names the code. No document or contractor is left behind.
                Assert.Equal(2, w.ErrStatus);
                Assert.Contains("BRAK", w.ErrMsg);
                Assert.Equal(0, Int("SELECT COUNT(*) FROM CDN.TraNag") + Int("SELECT COUNT(*) FROM CDN.Kontrahenci"));
            }
        }
    }
}
