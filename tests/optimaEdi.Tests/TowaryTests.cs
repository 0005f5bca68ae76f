/*
 * Exports goods to text files for a data collector and a scale, lists goods that appear in
 * documents, and prints fixed assets whose inventory numbers come from the clipboard. The
 * constructor seeds four goods with prices and stock and points both device directories at one
 * fresh folder. WOknie runs each operation on an STA thread and drives the first window it opens.
 * Dispose releases the ErpZastepczy instance after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DokumentLibrary;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    /// <summary>Eksport towarów do kolektora (E16) i na wagę (E15), wydruk środków trwałych ze schowka (E10).</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class TowaryTests : IDisposable
    {
        readonly ErpZastepczy erp = new ErpZastepczy();
        readonly string katalog;

        public TowaryTests()
        {
            katalog = Path.Combine(erp.Katalog, "urzadzenie");
            Ustawienia.Default.FirstRun = false;
            Ustawienia.Default.KolektorKatalog = katalog;
            Ustawienia.Default.WagaKatalog = katalog;
            // A1, B1 and C1 are in group 5 with default price number 2. D1 is in group 7 with
            // price number 1 and an empty EAN.
            Sql("INSERT INTO CDN.Towary (Twr_Kod, Twr_Nazwa, Twr_EAN, Twr_JM, Twr_TwGGIDNumer, Twr_TwCNumer) VALUES " +
                "('A1', 'Jabłka', '5901', 'kg', 5, 2), ('B1', 'Banany', '5902', 'KG', 5, 2), ('C1', 'Cukier', '5903', 'szt', 5, 2), ('D1', 'Inna', '', 'kg', 7, 1)");
            Sql("INSERT INTO CDN.TwrCeny (TwC_TwrId, TwC_TwCNumer, TwC_Wartosc) VALUES (1, 1, 4), (1, 2, 4.99), (2, 1, 32.9), (2, 2, 6.5), (3, 1, 39.99), (3, 2, 3), (4, 1, 9)");
            Sql("INSERT INTO CDN.TwrIlosci (TwI_TwrId, TwI_MagId, TwI_Ilosc) VALUES (1, 1, 10), (1, 2, 5), (2, 1, 3.5), (3, 1, 7)");
        }

        public void Dispose() => erp.Dispose();


        /// <summary>Runs start on an STA thread; the first window of type T gets obsluga once shown and is then closed.</summary>
        internal static void WOknie<T>(Action start, Action<T> obsluga) where T : Form
        {
            Exception blad = null;
            // Windows Forms windows and the clipboard need a single-threaded apartment, so the
            // work runs on a separate STA thread that is joined before returning.
            var watek = new Thread(() =>
            {
                EventHandler h = null;
                h = (s, e) =>
                {
                    T f = Application.OpenForms.OfType<T>().FirstOrDefault(o => o.Visible);
                    if (f == null) return;
                    Application.Idle -= h;
                    // An exception from obsluga is kept, and the window is still closed so that
                    // start can return.
                    try { obsluga(f); } catch (Exception ex) { blad = ex; }
                    f.Close();
                };
                Application.Idle += h;
                // An error from obsluga takes precedence over one from start. Either is rethrown
                // on the test thread, where xUnit can report it.
                try { start(); } catch (Exception ex) { blad = blad ?? ex; }
                Application.Idle -= h;
            });
            watek.SetApartmentState(ApartmentState.STA);
            watek.Start();
            watek.Join();
            if (blad != null) throw new Exception(blad.Message, blad);
        }

        internal static void Kliknij(Form f, string przycisk) => ((Button)f.Controls.Find(przycisk, true)[0]).PerformClick();

        [Fact]
        public void EksportTowarowPoZatwierdzeniuZapisujePaczkiDlaKolektora()
        {
            WOknie<TowaryForm>(() => OperacjeStarter.EksportTowarow(1, 1, 5, 2, false), f => Kliknij(f, "bWyslij"));

            string[] pliki = Directory.GetFiles(katalog, "Towary_*.txt").OrderBy(p => p).ToArray();
            Assert.Equal(2, pliki.Length);
            // Lines carry price number 1 and warehouse 1 stock, so A1 shows 4.00 and 10 rather
            // than 4.99 and 15. With these arguments, the three group-5 goods fill two files: two
            // lines, then one.
            Assert.Equal(new[] { "A1;5901;Jabłka;kg;4.00;10", "B1;5902;Banany;KG;32.90;3.5" }, File.ReadAllLines(pliki[0]));
            Assert.Equal(new[] { "C1;5903;Cukier;szt;39.99;7" }, File.ReadAllLines(pliki[1]));
        }

        [Fact]
        public void EksportTowarowBezZatwierdzeniaNicNieZapisuje()
        {
            // The window closes without bWyslij being clicked, so the device folder is never
            // created.
            WOknie<TowaryForm>(() => OperacjeStarter.EksportTowarow(0, 0, 0, 10, false), f => { });
            Assert.False(Directory.Exists(katalog));
        }

        [Fact]
        public void TowaryZRotacjaMajaCeneDomyslnaIStanWszystkichMagazynow()
        {
            Sql("INSERT INTO CDN.TraElem (TrE_TrNId, TrE_TwrId) VALUES (1, 1), (1, 4)");
            var ds = new dsTowary();
            // Only A1 and D1 appear in a document line. Each shows its own default price (A1 4.99,
            // D1 9) and stock summed over warehouses (A1 10 + 5 = 15, D1 none).
            ds.getFromDataBase(Erp.conn, 0, 0, 0, false, true);

            Assert.Equal(new[] { "A1:4.99:15", "D1:9.00:0" }, Enumerable.Range(0, ds.Towary.Count).Select(i => ds.Towary[i])
                .Select(t => t.Kod + ":" + t.Cena.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ":" + t.Stan));
        }

        [Fact]
        public void EksportNaWageZapisujePlikPluTowarowNaWage()
        {
            WOknie<TowaryNaWageForm>(OperacjeStarter.EksportNaWage, f => Kliknij(f, "bWyslij"));

            // Only goods in kg, matched regardless of case, reach PLU.txt. Each is numbered by its
            // goods id and priced by its default price number.
            Assert.Equal(new[] { "1;A1;Jabłka;4.99", "2;B1;Banany;6.50", "4;D1;Inna;9.00" }, File.ReadAllLines(Path.Combine(katalog, "PLU.txt")));
        }

        [Fact]
        public void WydrukTrwalePokazujeSrodkiZeSchowkaZaRokBezNieznanych()
        {
            Sql("INSERT INTO CDN.Trwale (SrT_NrInwent, SrT_Nazwa, SrT_Wartosc) VALUES ('T-1', 'Koparka', 100000), ('T-2', 'Laptop', 6000)");
            Sql("INSERT INTO CDN.TrwaleHist (SrH_SrTId, SrH_Data, SrH_Kwota) VALUES (1, '2024-12-31', 20000), (1, '2025-06-30', 10000), " +
                "(1, '2025-12-31', 10000), (1, '2026-06-30', 5000), (2, '2025-12-31', 3000)");
            string[] wydruk = null;
            // The clipboard text mixes line endings and includes an unknown BRAK-9, which is
            // dropped. The printout keeps the clipboard order.
            WOknie<TrwaleWydrukForm>(() => { Clipboard.SetText("T-2\r\nBRAK-9\nT-1\n"); OperacjeStarter.WydrukTrwale(2025); },
                f => wydruk = Enumerable.Range(0, f.dsTrwale1.Trwale.Count).Select(i => f.dsTrwale1.Trwale[i])
                    .Select(t => t.NrInwent + ":" + t.Wartosc + ":" + t.UmorzenieRok + ":" + t.WartoscNetto).ToArray());

            // For 2025, T-1's depreciation is 10000 + 10000 = 20000. Its net value is 100000 −
            // 20000 − 10000 − 10000 = 60000, and the 2026 entry is ignored.
            Assert.Equal(new[] { "T-2:6000:3000:3000", "T-1:100000:20000:60000" }, wydruk);
        }
    }
}
