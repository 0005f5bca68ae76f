/*
 * Drives the production windows through their real controls: the planning matrix and list,
 * ingredient swaps and removals in recipes, and the production settlement of a receipt. Baza seeds
 * each test's database with fixed ids, and Dokument adds documents with their lines. Steruj feeds
 * steps to whatever window is on top, using a UI timer while the operation runs modally. The
 * expected counts and sums are traced from the seeded data, so any change to Baza changes most of
 * the assertions.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    /// <summary>Planowanie produkcji (E2), zmiany kompletacji (E23) i rozliczenie produkcji (E22).</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class ProdukcjaTests
    {
        static readonly string dzis = DateTime.Today.ToString("yyyy-MM-dd"), jutro = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"),
            pojutrze = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), dawno = DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd");

        // Kontrahenci: 1 ZETA (HURT), 2 ALFA (DETAL); magazyny 2 MG, 3 PR, 4 DR; towary 1 CHLEB, 2 BULKA (z recepturami),
        // 3 MAKA, 4 DROZDZE, 5 MAKA2; plany (308) na trzy dni, FS (302) i stary plan poza zakresem; przyjęcie (303) id 7.
        static ErpZastepczy Baza()
        {
            // The ids listed above depend on rows being numbered 1, 2, 3 in insertion order, so
            // the order of these inserts matters.
            var erp = new ErpZastepczy();
            Program.ERP.PolaczSql();
            // Schema 40 imports plans (type 308) from ApiDocuments rows with ErpId 0 and writes
            // the new ErpId back. Its PreQuery stamps every type-308 document with the description
            // 'plan'. Recipe 1 makes one CHLEB from 0.5 MAKA and 0.01 DROZDZE. Recipe 2 makes 10
            // BULKA from 2 MAKA and 0.1 DROZDZE.
            Wykonaj("insert into dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Domyslny, Isc_ImpTyp, Isc_ImpMag, Isc_PreQuery, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_ImpElemQuery, Isc_ImpElemCond, Isc_PostQuery) " +
                "values (40, 'Plany', 1, 4, 308, 2, 'update CDN.TraNag set TrN_Opis = ''plan'' where TrN_TypDokumentu = 308', 'select * from dbo.ApiDocuments', 'ErpId = 0', " +
                "'select * from dbo.ApiDocumentElements', 'DocumentId = @Id', 'update dbo.ApiDocuments set ErpId = @ErpId where Id = @Id')",
                "insert into CDN.Magazyny (Mag_Symbol) values ('MG')", "insert into CDN.Magazyny (Mag_Symbol) values ('PR')", "insert into CDN.Magazyny (Mag_Symbol) values ('DR')",
                "insert into CDN.Kontrahenci (Knt_Kod, Knt_Grupa) values ('ZETA', 'HURT')", "insert into CDN.Kontrahenci (Knt_Kod, Knt_Grupa) values ('ALFA', 'DETAL')",
                "insert into CDN.TwrGrupy (TwG_Kod) values ('PIEKARNIA')", "insert into CDN.TwrGrupy (TwG_Kod) values ('CUKIERNIA')",
                "insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM, Twr_TwGGIDNumer, Twr_Produkt) values ('CHLEB', 'Chleb', 'szt', 1, 1)",
                "insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM, Twr_TwGGIDNumer, Twr_Produkt) values ('BULKA', 'Bułka', 'szt', 2, 1)",
                "insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM) values ('MAKA', 'Mąka', 'kg')", "insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM) values ('DROZDZE', 'Drożdże', 'kg')",
                "insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM) values ('MAKA2', 'Mąka żytnia', 'kg')",
                "insert into CDN.TwrIlosci (TwI_TwrId, TwI_MagId, TwI_Ilosc) values (3, 2, 100)", "insert into CDN.TwrIlosci (TwI_TwrId, TwI_MagId, TwI_Ilosc) values (3, 3, 5)",
                "insert into CDN.TwrIlosci (TwI_TwrId, TwI_MagId, TwI_Ilosc) values (4, 4, 2)", "insert into CDN.TwrCeny (TwC_TwrId, TwC_TwCNumer, TwC_Wartosc) values (3, 1, 2.5)",
                "insert into CDN.ProdReceptury (PdR_TwrId, PdR_Ilosc) values (1, 1)", "insert into CDN.ProdReceptury (PdR_TwrId, PdR_Ilosc) values (2, 10)",
                "insert into CDN.ProdSkladniki (PdS_PdRId, PdS_TwrId, PdS_Ilosc) values (1, 3, 0.5)", "insert into CDN.ProdSkladniki (PdS_PdRId, PdS_TwrId, PdS_Ilosc) values (1, 4, 0.01)",
                "insert into CDN.ProdSkladniki (PdS_PdRId, PdS_TwrId, PdS_Ilosc) values (2, 3, 2)", "insert into CDN.ProdSkladniki (PdS_PdRId, PdS_TwrId, PdS_Ilosc) values (2, 4, 0.1)");
            // Plans 1 to 4 are: ZETA today in MG with 10 CHLEB and 5 BULKA; ALFA today in PR with
            // 4 CHLEB; ALFA tomorrow in MG with 7 BULKA; ZETA the day after with 1 CHLEB.
            Dokument(308, 1, 2, dzis, 1, 10, 2, 5);
            Dokument(308, 2, 3, dzis, 1, 4);
            Dokument(308, 2, 2, jutro, 2, 7);
            Dokument(308, 1, 2, pojutrze, 1, 1);
            // The invoice and the 40-day-old plan each hold 100 CHLEB, so if either leaked into
            // the matrix it would show in today's Chleb totals.
            Dokument(302, 1, 2, dzis, 1, 100);
            Dokument(308, 1, 2, dawno, 1, 100);
            // Receipt 7, with 4 CHLEB and 20 BULKA, is the input of the settlement test.
            Dokument(303, 0, 2, dzis, 1, 4, 2, 20);
            dsSchematyImportu.Odswiez(null);
            return erp;
        }

        static void Wykonaj(params string[] polecenia)
        {
            foreach (string p in polecenia) Sql(p);
        }

        /// <summary>
        /// Adds one header numbered DOK/typ/data/kntId, then one line per (towarId, ilosc) pair.
        /// Each line is linked to the newest header through MAX(TrN_TrNId), and lines are numbered
        /// from 1. An odd number of values makes towarIlosc[i + 1] go out of range.
        /// </summary>
        static void Dokument(int typ, int kntId, int magId, string data, params int[] towarIlosc)
        {
            Wykonaj($"insert into CDN.TraNag (TrN_NumerPelny, TrN_TypDokumentu, TrN_PodId, TrN_MagZrdId, TrN_DataDok) values ('DOK/{typ}/{data}/{kntId}', {typ}, {kntId}, {magId}, '{data}')");
            for (int i = 0; i < towarIlosc.Length; i += 2)
                Wykonaj($"insert into CDN.TraElem (TrE_TrNId, TrE_Lp, TrE_TwrId, TrE_Ilosc) values ((select MAX(TrN_TrNId) from CDN.TraNag), {i / 2 + 1}, {towarIlosc[i]}, {towarIlosc[i + 1]})");
        }

        /// <summary>Runs start, and on a UI timer the steps in turn against the topmost open window, until all are done.</summary>
        static void Steruj(Action start, params Func<Form, bool>[] kroki)
        {
            int krok = 0;
            // A Windows Forms timer ticks on this thread's message loop, so steps run only while
            // start keeps a window or a modal loop pumping messages.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Visible);
                // A step returns false to be retried on the next tick against whichever window is
                // on top then. Only a return of true advances to the next step.
                if (krok < kroki.Length && f != null && kroki[krok](f)) krok++;
            };
            timer.Start();
            try { start(); } finally { timer.Dispose(); }
            Assert.Equal(kroki.Length, krok);
        }

        /// <summary>
        /// Searches child controls recursively. Single throws unless exactly one control has the
        /// name, and the cast throws if that control is of another type.
        /// </summary>
        static T Kontrolka<T>(Form f, string nazwa) where T : Control => (T)f.Controls.Find(nazwa, true).Single();

        [Fact]
        public void PlanujPokazujeMacierzIFiltrujeListePoOdbiorcach()
        {
            using (Baza())
            {
                int[] wiersze = new int[3];
                decimal chleb = -1;
                string grupy = null;
                // With HURT and PIEKARNIA selected, only ZETA's CHLEB lines remain. That gives one
                // matrix row, 10 for today, and two list lines (plans 1 and 4).
                Steruj(OperacjeStarter.Planuj, f =>
                {
                    var lista = Kontrolka<DataGridView>(f, "dataGridView1");
                    var macierz = (WysylkiDGV)Kontrolka<DataGridView>(f, "wysylkiDGV1");
                    Kontrolka<ComboBox>(f, "cbGrupa").SelectedIndex = 2;      // HURT
                    Kontrolka<ComboBox>(f, "cbGrupProd").SelectedIndex = 2;   // PIEKARNIA: sam Chleb ZETY
                    grupy = macierz.Rows.Count + ":" + macierz.getCell(DateTime.Today.ToShortDateString(), "Chleb").Value + ":" + lista.Rows.Count;
                    Kontrolka<ComboBox>(f, "cbGrupa").SelectedIndex = 0;
                    Kontrolka<ComboBox>(f, "cbGrupProd").SelectedIndex = 0;
                    var odb = Kontrolka<ComboBox>(f, "cbOdb");
                    odb.SelectedIndex = 2;   // ZETA (id 1)
                    odb.SelectedIndex = 1;   // ALFA (id 2): indeks równy poprzedniemu id
                    // ALFA keeps its two plan lines, 4 CHLEB today in PR and 7 BULKA tomorrow, so
                    // today's Chleb cell holds 4 and not 14 or 104.
                    wiersze[0] = lista.Rows.Count;
                    chleb = (decimal)macierz.getCell(DateTime.Today.ToShortDateString(), "Chleb").Value;
                    macierz.ClearSelection();
                    macierz.getCell(DateTime.Today.ToShortDateString(), "Chleb").Selected = true;
                    Kontrolka<Button>(f, "bPokazWszystkie").PerformClick();   // filtr komórek macierzy
                    // The selected cell narrows the list to the single CHLEB line of plan 2.
                    // Choosing MG then empties the list, because that plan is in PR.
                    wiersze[1] = lista.Rows.Count;
                    Kontrolka<ComboBox>(f, "cbMag").SelectedIndex = 1;   // MG
                    wiersze[2] = lista.Rows.Count;
                    f.Close();
                    return true;
                });
                Assert.Equal("1:10:2", grupy);
                Assert.Equal(new[] { 2, 1, 0 }, wiersze);
                Assert.Equal(4m, chleb);
                // The description on plan 1 shows that schema 40's PreQuery ran during the
                // session.
                Assert.Equal("plan", Sql("select TrN_Opis from CDN.TraNag where TrN_TrNId = 1"));
            }
        }

        [Fact]
        public void KomorkaTowaruZPrzecinkiemFiltrujeListeAMacierzBezPlanuJestPusta()
        {
            using (Baza())
            {
                // ROGAL gets id 6, which the plan below uses. Its name contains a comma, and
                // selecting its cell must still filter the list to that single line.
                Wykonaj("insert into CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_JM) values ('ROGAL', 'Rogal, maślany', 'szt')");
                Dokument(308, 2, 2, dzis, 6, 3);
                int wiersze = -1;
                Steruj(OperacjeStarter.Planuj, f =>
                {
                    var macierz = (WysylkiDGV)Kontrolka<DataGridView>(f, "wysylkiDGV1");
                    macierz.ClearSelection();
                    macierz.getCell(DateTime.Today.ToShortDateString(), "Rogal, maślany").Selected = true;
                    Kontrolka<Button>(f, "bPokazWszystkie").PerformClick();
                    wiersze = Kontrolka<DataGridView>(f, "dataGridView1").Rows.Count;
                    f.Close();
                    return true;
                });
                Assert.Equal(1, wiersze);

                // A grid filled with no plan loaded is expected to leave Obliczenia false.
                var bezPlanu = new WysylkiDGV();
                bezPlanu.FillUp();
                Assert.False(bezPlanu.Obliczenia);
            }
        }

        [Fact]
        public void ImportPlanowDopisujePlanIWczytujeOknoOdNowa()
        {
            using (Baza())
            {
                // ApiDocuments row 1 is a new ALFA plan with 3 CHLEB. It is loaded when bPW is
                // clicked.
                Wykonaj("insert into dbo.ApiDocuments (InvoiceNumber, SellerCode, SellerName) values ('PL/9', 'ALFA', 'Alfa')",
                    "insert into dbo.ApiDocumentElements (DocumentId, Code, InvoiceQuantity) values (1, 'CHLEB', 3)");
                int[] wiersze = new int[2];
                decimal chleb = -1;
                // Okno otwiera metoda obiektu OperacjeStarter, wołana przez ERP (ErpHost --call).
                Steruj(() => Assert.Equal(0, ErpHost.Host.Wywolaj(new[] { "UruchomPlanowanie" })), f =>
                {
                    var lista = Kontrolka<DataGridView>(f, "dataGridView1");
                    Kontrolka<ComboBox>(f, "cbOdb").SelectedIndex = 2;   // ZETA
                    // Before the import, ZETA shows three lines: CHLEB and BULKA of plan 1, and
                    // CHLEB of plan 4.
                    wiersze[0] = lista.Rows.Count;
                    Kontrolka<Button>(f, "bPW").PerformClick();
                    wiersze[1] = lista.Rows.Count;
                    // After the import, today's Chleb sums all customers: 10 + 4 + 3 = 17, with
                    // the imported 3 counted today.
                    chleb = (decimal)((WysylkiDGV)Kontrolka<DataGridView>(f, "wysylkiDGV1")).getCell(DateTime.Today.ToShortDateString(), "Chleb").Value;
                    f.Close();
                    return true;
                });
                Assert.Equal(new[] { 3, 6 }, wiersze);   // filtr odbiorcy zdjęty, nowy plan na liście
                Assert.Equal(17m, chleb);
            }
        }

        [Fact]
        public void GetTowaryListujeProduktyZRecepturaAlboWszystkieTowaryZeStanamiICena()
        {
            using (Baza())
            {
                // Produkty lists only goods that have a recipe, here BULKA then CHLEB, while
                // Towary lists all five goods.
                var ds = new dsTowaryProdModal { TypList = dsTowaryProdModal.TypListyType.Produkty };
                ds.GetTowary();
                Assert.Equal(new[] { "BULKA", "CHLEB" }, ds.Towary.Select(t => t.TwrKod));

                ds.TypList = dsTowaryProdModal.TypListyType.Towary;
                ds.GetTowary();
                Assert.Equal(5, ds.Towary.Count);
                var maka = ds.Towary.Single(t => t.TwrKod == "MAKA");
                // The stock columns follow the seeded warehouses. StanMG is warehouse 2 (100),
                // StanPR is warehouse 3 (5), and Drobnica is warehouse 4, where only DROZDZE has
                // 2. Cena is price number 1 (2.5).
                Assert.Equal(new[] { 100m, 5m, 0m, 2.5m }, new[] { maka.StanMG, maka.StanPR, maka.Drobnica, maka.Cena });
                Assert.Equal(2m, ds.Towary.Single(t => t.TwrKod == "DROZDZE").Drobnica);
            }
        }

        [Fact]
        public void KompletacjaZamieniaSkladnikWRecepturzeWybranegoProduktu()
        {
            using (Baza())
            {
                // Waits for the goods picker to have its rows loaded, selects the row whose second
                // cell equals kod, and confirms it.
                Func<Form, bool> wybierz(string kod) => f =>
                {
                    if (!(f is WybierzTowarModal)) return false;
                    var grid = Kontrolka<DataGridView>(f, "dataGridView1");
                    if (grid.Rows.Count == 0) return false;
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == kod).Selected = true;
                    Kontrolka<Button>(f, "bWybierz").PerformClick();
                    return true;
                };
                // The click is posted with BeginInvoke so that the step returns true and Steruj
                // advances before the button opens its modal picker. A direct click would keep
                // this tick inside the dialog's loop with the step counter unchanged.
                Func<Form, bool> klik(string przycisk) => f => { if (!(f is ZmianyKompletacjiForm)) return false; f.BeginInvoke((Action)(() => Kontrolka<Button>(f, przycisk).PerformClick())); return true; };
                // Picks CHLEB as the product, MAKA as the ingredient to replace and MAKA2 as its
                // replacement. It then runs the swap and closes the following window and the main
                // window.
                Steruj(OperacjeStarter.UruchomOperacjeKompletacja,
                    klik("bWybierzProdukt"), wybierz("CHLEB"), klik("bTowar"), wybierz("MAKA"), klik("bTowar2"), wybierz("MAKA2"),
                    f => { if (!(f is ZmianyKompletacjiForm)) return false; Kontrolka<RadioButton>(f, "rZamien").Checked = true; return true; },
                    klik("bWykonaj"),
                    f => { if (f is ZmianyKompletacjiForm) return false; f.Close(); return true; },   // "Zamieniono: 1 surowców"
                    f => { f.Close(); return true; });

                // In CHLEB's recipe, the 0.5 MAKA line now points to MAKA2 (id 5). BULKA's 2 MAKA
                // line keeps MAKA (id 3).
                Assert.Equal(5L, Convert.ToInt64(Sql("select PdS_TwrId from CDN.ProdSkladniki where PdS_PdRId = 1 and PdS_Ilosc = 0.5")));
                Assert.Equal(3L, Convert.ToInt64(Sql("select PdS_TwrId from CDN.ProdSkladniki where PdS_PdRId = 2 and PdS_Ilosc = 2")));
            }
        }

        [Fact]
        public void UsuniecieSkladnikaZmieniaTylkoRecepturyWybranychProduktow()
        {
            using (Baza())
            {
                var form = new ZmianyKompletacjiForm();
                // Removing DROZDZE (4) with BULKA's id 2 deletes one line. The repeat finds
                // nothing to delete, which leaves 3 of the 4 lines and keeps CHLEB's DROZDZE.
                Assert.Equal(1, form.UsunTowary(2, 4));
                Assert.Equal(0, form.UsunTowary(2, 4));
                Assert.Equal(3L, Convert.ToInt64(Sql("select COUNT(*) from CDN.ProdSkladniki")));
                Assert.Equal(1L, Convert.ToInt64(Sql("select COUNT(*) from CDN.ProdSkladniki where PdS_TwrId = 4 and PdS_PdRId = 1")));

                Erp.conn.Close();   // polecenie na bazie nie wykonuje się: błąd zgłoszony, nie liczony jako 0
                // Headless is reset in finally so that a failing assertion does not leave it set
                // for later tests.
                OptimaErp.Headless = true;
                try
                {
                    Assert.StartsWith("Nie zamieniono", Assert.Throws<InvalidOperationException>(() => form.ZamienTowary(1, 3, 5)).Message);
                    Assert.StartsWith("Nie usunięto", Assert.Throws<InvalidOperationException>(() => form.UsunTowary(1, 4)).Message);
                }
                finally { OptimaErp.Headless = false; }
            }
        }

        [Fact]
        public void RozliczenieProdukcjiPokazujeZuzycieSkladnikowPrzyjecia()
        {
            using (Baza())
            {
                ProdukcjaForm okno = null;
                // The settlement window is closed as soon as it shows, and its Produkty and
                // Skladniki tables are read afterwards from the captured form.
                Steruj(() => OperacjeStarter.UruchomRozliczenieProdukcji(7), f => { okno = (ProdukcjaForm)f; f.Close(); return true; });

                Assert.Equal(new[] { "CHLEB:4", "BULKA:20" }, okno.Produkty.Rows.Cast<DataRow>().Select(r => r["Kod"] + ":" + (decimal)r["Ilość"]));
                // Usage scales each recipe by quantity over recipe size. MAKA is 4 × 0.5 + 20 / 10
                // × 2 = 6, and DROZDZE is 4 × 0.01 + 20 / 10 × 0.1 = 0.24. The invariant "0.##"
                // format keeps the text free of culture-specific separators and trailing zeros.
                Assert.Equal(new[] { "DROZDZE:0.24", "MAKA:6" }, okno.Skladniki.Rows.Cast<DataRow>().Select(r => r["Kod"] + ":" + ((decimal)r["Ilość"]).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));

                OptimaErp.Headless = true;
                // Receipt 99 does not exist, and the call is expected to throw.
                try { Assert.Throws<InvalidOperationException>(() => OperacjeStarter.UruchomRozliczenieProdukcji(99)); }
                finally { OptimaErp.Headless = false; }
            }
        }
    }
}
