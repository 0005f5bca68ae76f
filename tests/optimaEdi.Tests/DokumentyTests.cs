/*
 * Tests the document import paths end to end against fresh ERP databases created per test with
 * `using`. Dane seeds an import schema over dbo.ApiDocuments plus contractor ABC and item T1, and
 * Dokument adds incoming documents. Each test then drives one OperacjeStarter or Program entry
 * point: schema run, remote import, collector files, EDI files, quick plan import or PCM export.
 * It checks the rows written in the CDN tables and the files moved on disk. Settings that the
 * tests change are restored in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    [Collection(ErpZastepczy.Kolekcja)]
    public class DokumentyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so these values are read before that test
        /// changes them and written back in Dispose.
        /// </summary>
        readonly bool headless = OptimaErp.Headless;
        readonly string kolektor = Ustawienia.Default.KolektorKatalog, grupa = Ustawienia.Default.GrupaDomyslnaTwrImport;

        public DokumentyTests() => OptimaErp.Headless = true;

        public void Dispose()
        {
            OptimaErp.Headless = headless;
            Ustawienia.Default.KolektorKatalog = kolektor;
            Ustawienia.Default.GrupaDomyslnaTwrImport = grupa;
        }



        // Schemat dokumentów (domyślny 1) na dbo.ApiDocuments, kontrahent ABC (NIP 5250001009) i towar T1 w ERP.
        static void Dane(int domyslny = 1, string parm1 = "", string preQuery = "", string parm3 = "")
        {
            // The schema reads documents with ErpId = 0 and their elements by DocumentId, then
            // writes the new ERP id and number back. It creates type 302 documents in warehouse 1,
            // which the assertions check. The domyslny argument goes to Isc_Domyslny, and the
            // tests pass 0, 1, 4 or 5.
            Ustawienia.Default.FirstRun = false;
            Ustawienia.Default.GrupaDomyslnaTwrImport = "IMPORT";
            Program.ERP.PolaczSql();
            Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Domyslny, Isc_Parm1, Isc_PreQuery, Isc_ImpNagQuery, Isc_ImpNagCond, " +
                "Isc_ImpElemQuery, Isc_ImpElemCond, Isc_PostQuery, Isc_ImpTyp, Isc_ImpMag, Isc_Parm3) VALUES (1, 'Dokumenty', 1, @p0, @p1, @p2, " +
                "'SELECT * FROM dbo.ApiDocuments', 'ErpId = 0', 'SELECT * FROM dbo.ApiDocumentElements', 'DocumentId = @Id', " +
                "'UPDATE dbo.ApiDocuments SET ErpId = @ErpId, ErpNumberString = @Numer WHERE Id = @Id', 302, 1, @p3)", domyslny, parm1, preQuery, parm3);
            dsSchematyImportu.Odswiez(null);
            // ABC is the first contractor and T1 the first item, so the later assertions on
            // TrN_PodId = 1 and TrE_TwrId = 1 refer to them.
            Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_Nazwa1, Knt_NIP) VALUES ('ABC', 'Abc', '5250001009')");
            Sql("INSERT INTO CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_EAN) VALUES ('T1', 'Towar 1', '5901234123457')");
        }

        static void Dokument(string numer, string nip, string nazwa, string ean)
        {
            Sql("INSERT INTO dbo.ApiDocuments (InvoiceNumber, SellerTaxID, SellerName) VALUES (@p0, @p1, @p2)", numer, nip, nazwa);
            // The tests run serially, so MAX(Id) is the row just inserted. Each document gets two
            // elements: one found by EAN and one by code T1.
            int id = Int("SELECT MAX(Id) FROM dbo.ApiDocuments");
            Sql("INSERT INTO dbo.ApiDocumentElements (DocumentId, EAN, Name, InvoiceQuantity, InvoiceUnitNetPrice) VALUES (@p0, @p1, 'Nowy', 3, 2.5)", id, ean);
            Sql("INSERT INTO dbo.ApiDocumentElements (DocumentId, Code, InvoiceQuantity) VALUES (@p0, 'T1', 1)", id);
        }

        [Fact]
        public void SchematDokumentowZapisujeDokumentyZNowymKontrahentemITowarem()
        {
            using (new ErpZastepczy())
            {
                // With Parm3 "CRM:5,6" the test expects one contact per saved document, with
                // Kon_OpiekunId 5 and KoU_PodmiotId 6.
                Dane(1, "", "", "CRM:5,6");
                // The "PL" prefix must still match ABC's NIP. Only FV/2's NIP is new, so
                // contractors go from 1 to 2, and the unknown EAN creates an item in group IMPORT.
                Dokument("FV/1", "PL5250001009", "Abc", "5901234123457");
                Dokument("FV/2", "1234563218", "Nowy Sp. z o.o.", "5900000000017");
                Program.Main(new[] { "SCHEMAT", "1" });

                Assert.Equal(0, Int("SELECT COUNT(*) FROM dbo.ApiDocuments WHERE ErpId = 0 OR ErpNumberString IS NULL"));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.TraNag WHERE TrN_TypDokumentu = 302 AND TrN_MagZrdId = 1"));
                // Four elements come from two documents with two elements each.
                Assert.Equal(4, Int("SELECT COUNT(*) FROM CDN.TraElem"));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.Kontrahenci"));
                Assert.Equal("FV/2", Sql("SELECT TrN_NumerObcy FROM CDN.TraNag JOIN CDN.Kontrahenci ON Knt_KntId = TrN_PodId WHERE Knt_NIP = '1234563218'"));
                Assert.Equal(2, Int("SELECT COUNT(*) FROM CDN.Kontakty JOIN CDN.KontaktyDokumenty ON KoD_KonId = Kon_KonId JOIN CDN.TraNag " +
                    "ON TrN_TrNId = KoD_DokumentId JOIN CDN.KontaktyUczestnicy ON KoU_KonId = Kon_KonId WHERE Kon_OpiekunId = 5 AND KoU_PodmiotId = 6"));
                Assert.Equal("IMPORT", Sql("SELECT TwG_Kod FROM CDN.Towary JOIN CDN.TwrGrupy ON TwG_GIDNumer = Twr_TwGGIDNumer WHERE Twr_EAN = '5900000000017'"));
            }
        }

        [Fact]
        public void ImportZOdleglejBazyZapisujeDokumentSchematuDomyslnego()
        {
            using (new ErpZastepczy())
            {
                Dane();
                Dokument("FV/3", "5250001009", "Abc", "5901234123457");
                OperacjeStarter.UruchomImportZOdleglejBazy(0);
                Assert.Equal("FV/3", Sql("SELECT TrN_NumerObcy FROM CDN.TraNag JOIN dbo.ApiDocuments ON ErpId = TrN_TrNId"));
            }
        }

        [Fact]
        public void ImportZOdleglejBazyBierzeWskazanySchemat()
        {
            using (new ErpZastepczy())
            {
                Dane(0);   // schemat 1 nie jest domyślny
                Dokument("FV/5", "5250001009", "Abc", "5901234123457");
                // The schema id is passed explicitly because Dane(0) leaves no default schema. The
                // previous test covers the default-schema path with 0.
                OperacjeStarter.UruchomImportZOdleglejBazy(1);
                Assert.Equal("FV/5", Sql("SELECT TrN_NumerObcy FROM CDN.TraNag JOIN dbo.ApiDocuments ON ErpId = TrN_TrNId"));
            }
        }

        [Fact]
        public void DokumentCzekaNaZlecenieSerwisoweBezErpId()
        {
            using (new ErpZastepczy())
            {
                Dane(1, "CzekajNaSchemat=17");
                Dokument("FV/4", "5250001009", "Abc", "5901234123457");
                // With CzekajNaSchemat=17 the document is linked to a task whose ErpId is still 0.
                // The run must then save nothing and leave the document's ErpId at 0, so it is
                // picked up on a later run.
                Sql("INSERT INTO dbo.ApiCrmTasks (Title, ErpId) VALUES ('Zlecenie', 0)");
                Sql("INSERT INTO dbo.ApiObjectRelations (ObjectId, ObjectType, RelObjectId, RelObjectType) VALUES (1, 1, 1, 0)");
                Program.Main(new[] { "SCHEMAT", "1" });
                Assert.Equal(0, Int("SELECT COUNT(*) FROM CDN.TraNag"));
                Assert.Equal(0, Int("SELECT ErpId FROM dbo.ApiDocuments"));
            }
        }

        [Fact]
        public void KontrahentSzukanyPoGlnPotemKodziePotemNip()
        {
            using (var erp = new ErpZastepczy())
            {
                Dane();
                Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_GLN) VALUES ('GLN', '5909000000001')");
                Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_NIP) VALUES ('KOD', '1111111111')");
                dynamic sesja = erp.Login.CreateSession();
                var dok = new dsDokumentOpt { SellerTaxID = "5250001009", SellerILN = "5909000000001", SellerCode = "KOD" };
                // The lookup order is checked by clearing one key at a time: GLN wins over code,
                // and code wins over NIP. Only when GLN is empty and the code is unknown does NIP
                // find ABC.
                Assert.Equal("GLN", (string)dok.getKnt(sesja).Akronim);
                dok.SellerILN = "";
                Assert.Equal("KOD", (string)dok.getKnt(sesja).Akronim);
                dok.SellerCode = "X";
                Assert.Equal("ABC", (string)dok.getKnt(sesja).Akronim);
            }
        }

        static string Katalog(string nazwa)
        {
            // A Guid suffix gives each test its own empty folder, so file counts see only that
            // test's files.
            string k = Path.Combine(Path.GetTempPath(), "optimaEdiDok" + nazwa + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(k);
            return k;
        }

        [Fact]
        public void KolektorZapisujeDokumentKontrahentaIPrzenosiPliki()
        {
            using (new ErpZastepczy())
            {
                Dane();
                string k = Katalog("Kol");
                // Lines are code or EAN, then quantity, and "1,5" uses a decimal comma, so the
                // quantities sum to 2 + 1.5 = 3.5. The empty b.txt must still be moved, which
                // gives 2 files in Zaimportowane.
                File.WriteAllText(Path.Combine(k, "a.txt"), "T1;2\n5900000000024;1,5\n");
                File.WriteAllText(Path.Combine(k, "b.txt"), "");
                Ustawienia.Default.KolektorKatalog = k;
                OperacjeStarter.DokumentZKolektoraKnt(1);

                Assert.Equal(1, Int("SELECT TrN_PodId FROM CDN.TraNag"));
                Assert.Equal(3.5m, Convert.ToDecimal(Sql("SELECT SUM(TrE_Ilosc) FROM CDN.TraElem")));
                Assert.Empty(Directory.GetFiles(k));
                Assert.Equal(2, Directory.GetFiles(Path.Combine(k, "Zaimportowane")).Length);
            }
        }

        [Fact]
        public void KolektorDopisujePozycjeDoOtwartegoDokumentuGospodarza()
        {
            using (var erp = new ErpZastepczy())
            {
                Dane();
                string k = Katalog("Obj");
                File.WriteAllText(Path.Combine(k, "a.txt"), "T1;2\n");
                Ustawienia.Default.KolektorKatalog = k;
                dynamic sesja = erp.Login.CreateSession();
                // The 308 document is only created in the session, not saved. The collector call
                // must add the file's positions to it and save it, so the joined row carries type
                // 308.
                dynamic dok = sesja.CreateObject("CDN.DokumentyHaMag", null).AddNew(null);
                dok.TypDokumentu = 308;
                OperacjeStarter.DokumentZKolektoraObjekt(sesja, dok);
                Assert.Equal(308, Int("SELECT TrN_TypDokumentu FROM CDN.TraNag JOIN CDN.TraElem ON TrE_TrNId = TrN_TrNId"));
            }
        }

        [Fact]
        public void ImportEdiPobieraPlikIZapisujeDokument()
        {
            using (new ErpZastepczy())
            {
                Dane(5);
                string k = Katalog("Edi");
                string robocze = DokumentLibrary.dsPobieraniePlikow.KatalogRoboczy;
                // The shared working folder is removed first so that the file counts below see
                // only this run.
                if (Directory.Exists(robocze)) Directory.Delete(robocze, true);
                File.WriteAllText(Path.Combine(k, "fv5.xml"), "<Dokument><Naglowek><InvoiceNumber>FV/5</InvoiceNumber><SellerTaxID>5250001009</SellerTaxID></Naglowek>" +
                    "<Elements><Code>T1</Code><InvoiceQuantity>2.5</InvoiceQuantity></Elements></Dokument>");
                File.WriteAllText(Path.Combine(k, "pusty.xml"), "");
                Ustawienia.Default.EdiKatalog = k;
                // The folder setting is cleared in finally, because Dispose does not restore
                // EdiKatalog.
                try { OperacjeStarter.ImportEdi(); }
                finally { Ustawienia.Default.EdiKatalog = ""; }

                Assert.Equal("FV/5", Sql("SELECT TrN_NumerObcy FROM CDN.TraNag WHERE TrN_PodId = 1"));
                // 2.5 parses from the XML with a decimal point. Both the valid file and the empty
                // file end up in Zaimportowane.
                Assert.Equal(2.5m, Convert.ToDecimal(Sql("SELECT TrE_Ilosc FROM CDN.TraElem")));
                Assert.Empty(Directory.GetFiles(robocze));
                Assert.Equal(2, Directory.GetFiles(Path.Combine(robocze, "Zaimportowane")).Length);
            }
        }

        [Fact]
        public void SzybkiImportPlanowImportujeIWykonujeZapytanieWstepne()
        {
            using (new ErpZastepczy())
            {
                // The pre-query runs before the documents are read, so the first import already
                // sees InvoiceNumber PLAN/6. On the second run it overwrites ErpNumberString
                // again. The post query had set ErpId, so the document no longer meets ErpId = 0
                // and is not imported twice. That leaves one TraNag and "po imporcie" instead of
                // the saved number.
                Dane(4, "", "UPDATE dbo.ApiDocuments SET ErpNumberString = 'po imporcie', InvoiceNumber = 'PLAN/6'");
                Dokument("FV/6", "5250001009", "Abc", "5901234123457");
                OperacjeStarter.SzybkiImportPlanow();
                Assert.Equal("PLAN/6", Sql("SELECT TrN_NumerObcy FROM CDN.TraNag"));   // zapytanie wstępne przed importem
                OperacjeStarter.SzybkiImportPlanow();
                Assert.Equal(1, Int("SELECT COUNT(*) FROM CDN.TraNag"));
                Assert.Equal(Int("SELECT TrN_TrNId FROM CDN.TraNag"), Int("SELECT ErpId FROM dbo.ApiDocuments"));
                Assert.Equal("po imporcie", Sql("SELECT ErpNumberString FROM dbo.ApiDocuments"));
            }
        }

        [Fact]
        public void EksportPcmZapisujePlikIOznaczaDokument()
        {
            using (new ErpZastepczy())
            {
                Dane(5);
                // For export, the header and element queries read ERP tables by @TrNId. The post
                // query stores @Numer in TrN_Opis, and the last assertion expects the written
                // file's path there.
                Sql("UPDATE dbo.ImportSchematy SET Isc_ImpNagQuery = 'SELECT TrN_NumerPelny AS InvoiceNumber, Knt_NIP AS SellerTaxID FROM CDN.TraNag " +
                    "JOIN CDN.Kontrahenci ON Knt_KntId = TrN_PodId WHERE TrN_TrNId = @TrNId', Isc_ImpElemQuery = 'SELECT Twr_Kod AS Code, TrE_Ilosc AS " +
                    "InvoiceQuantity FROM CDN.TraElem JOIN CDN.Towary ON Twr_TwrId = TrE_TwrId WHERE TrE_TrNId = @TrNId', " +
                    "Isc_PostQuery = 'UPDATE CDN.TraNag SET TrN_Opis = @Numer WHERE TrN_TrNId = @Id'");
                dsSchematyImportu.Odswiez(null);
                Sql("INSERT INTO CDN.TraNag (TrN_NumerPelny, TrN_TypDokumentu, TrN_PodId) VALUES ('FS/1/2026', 302, 1)");
                Sql("INSERT INTO CDN.TraElem (TrE_TrNId, TrE_TwrId, TrE_Ilosc) VALUES (1, 1, 4)");
                string k = Katalog("Pcm");
                OperacjeStarter.EksportDokPCM(1, 0, false, k, "", true);

                string plik = Path.Combine(k, "Doc_FS_1_2026.txt");
                // The file name is the full number with '/' replaced by '_', giving FS/1/2026 →
                // Doc_FS_1_2026.txt. It holds one NAG line and one POZ line per element.
                Assert.Equal(new[] { "NAG;FS/1/2026;5250001009;;;", "POZ;1;;T1;;;4;0;0" }, File.ReadAllLines(plik));
                Assert.Equal(plik, Sql("SELECT TrN_Opis FROM CDN.TraNag"));
            }
        }

        [Fact]
        public void DodajTestowyTowarZapisujeTowar()
        {
            using (new ErpZastepczy())
            {
                dsDokumentOpt.DodajTestowyTowar();
                Program.ERP.PolaczSql();
                // The saved code is expected to start with the fixed prefix "TEST_C#_".
                Assert.StartsWith("TEST_C#_", (string)Sql("SELECT Twr_Kod FROM CDN.Towary"));
            }
        }
    }
}
