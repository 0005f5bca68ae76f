/*
 * Covers employee imports from semicolon-separated CSV files, which raise contract gross amounts
 * and set payout elements. The imports are started either through OperacjeStarter or through
 * Program.Main with a schema id. Plik writes the input file, and ZamknijOknoWynikow runs an import
 * while reading and closing the results window it opens. Outcomes are checked both in that window
 * and directly in the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using Xunit;

namespace optimaEdi.Tests
{
    /// <summary>Pracownicy (S10, E20, E21): podwyżki umów i elementy wypłat z pliku CSV.</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class PracownicyTests : IClassFixture<ErpZastepczy>
    {
        readonly ErpZastepczy erp;

        /// <summary>
        /// xUnit builds a new instance for every test, so this reset and the two employees K01 (id
        /// 1) and K02 (id 2) form the starting state of each test.
        /// </summary>
        public PracownicyTests(ErpZastepczy erp)
        {
            this.erp = erp;
            OptimaErp.Headless = true;
            Program.ERP.PolaczSql();
            ErpZastepczy.Sql("DELETE FROM CDN.Pracownicy; DELETE FROM CDN.Umowy; DELETE FROM CDN.Wyplaty; DELETE FROM CDN.WypElementy");
            ErpZastepczy.Sql("INSERT INTO CDN.Pracownicy (Pra_PraId, Pra_Kod) VALUES (1, 'K01'), (2, 'K02')");
        }

        /// <summary>
        /// Gives each test a file with a unique name under the fixture's directory and returns its
        /// full path.
        /// </summary>
        string Plik(string tresc)
        {
            string plik = Path.Combine(erp.Katalog, Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(plik, tresc);
            return plik;
        }

        // Okno wyników (ShowDialog) zamykane zaraz po pokazaniu; zwraca jego wiersze: kod|poprzednia|nowa|info.
        static string ZamknijOknoWynikow(Action akcja)
        {
            string wiersze = null;
            EventHandler zamknij = null;
            // Runs on every idle pass of the UI loop until an ImportPracInfoForm is open. It
            // unsubscribes before reading, so the rows are captured only once. Closing the form
            // lets the modal call inside akcja return. If no such window ever opens, the method
            // returns null.
            zamknij = (s, e) =>
            {
                var okno = Application.OpenForms.OfType<ImportPracInfoForm>().FirstOrDefault();
                if (okno == null) return;
                Application.Idle -= zamknij;
                wiersze = string.Join(";", okno.dsPracownicy1.Pracownicy.Select(p => p.PracKod + "|" + p.WartoscPoprzenia + "|" + p.WartoscNowa + "|" + p.Info));
                okno.Close();
            };
            Application.Idle += zamknij;
            akcja();
            return wiersze;
        }

        [Fact]
        public void UruchomImportUmowyZleceniaPodnosiBruttoBiezacejUmowy()
        {
            // K02 has an expired contract UZ/2 and a current one UZ/3, so the raise must land only
            // on the contract with no end date.
            ErpZastepczy.Sql("INSERT INTO CDN.Umowy (UMW_PraId, UMW_NumerPelny, UMW_OkresDo, UMW_Brutto) VALUES "
                + "(1, 'UZ/1', NULL, 3000), (2, 'UZ/2', DATEADD(month, -2, GETDATE()), 1000), (2, 'UZ/3', NULL, 2000)");
            // 50,50 uses a decimal comma and gives 2000 + 50.50 = 2050.50. X99 matches no employee
            // and is reported with zeros.
            string plik = Plik("PracKod;Kwota\nK01;200\nK02;50,50\nX99;10\n");

            string okno = ZamknijOknoWynikow(() => OperacjeStarter.UruchomImportUmowyZlecenia(plik, 3));

            Assert.Equal("K01|3000|3200|Zmieniono :UZ/1;K02|2000|2050.50|Zmieniono :UZ/3;X99|0|0|nie znaleziono pracownika", okno);
            Assert.Equal("3200;1000;2050.5;", ErpZastepczy.Wiersze("SELECT UMW_Brutto FROM CDN.Umowy ORDER BY UMW_UmwId"));
        }

        [Fact]
        public void UruchomImportDodatkowUstawiaElementWyplatyZListyPlac()
        {
            // Only payout 2 (employee 1, list 5) has a type-7 element. With arguments 5 and 7,
            // K01's value goes from 2 to 150, and payout 1 on list 4 keeps 1. Employee 2's list-5
            // payout has only type 8, so that row reports no element.
            ErpZastepczy.Sql("INSERT INTO CDN.Wyplaty (WPL_WplId, WPL_PraId, WPL_LplId, WPL_Miesiac, WPL_Rok) VALUES (1, 1, 4, 2, 2026), (2, 1, 5, 3, 2026), (3, 2, 5, 3, 2026)");
            ErpZastepczy.Sql("INSERT INTO CDN.WypElementy (WPE_WplId, WPE_Typ, WPE_Wartosc) VALUES (1, 7, 1), (2, 7, 2), (2, 8, 3), (3, 8, 4)");
            string plik = Plik("PracKod;PracId;Kwota\nK01;;150\n;2;60\n");

            string okno = ZamknijOknoWynikow(() => OperacjeStarter.UruchomImportDodatkow(plik, 5, 7));

            Assert.Equal("K01|2|150|OK;|0|0|Nie znaleziono elementu", okno);
            Assert.Equal("1;150;3;4;", ErpZastepczy.Wiersze("SELECT WPE_Wartosc FROM CDN.WypElementy ORDER BY WPE_WpeId"));
        }

        [Fact]
        public void SchematyPracownikowZapisujaUmowyIWyplatyNastepnegoMiesiacaAZerowaKwotePomijaja()
        {
            ErpZastepczy.Sql("INSERT INTO CDN.Umowy (UMW_PraId, UMW_NumerPelny, UMW_Brutto) VALUES (1, 'UZ/1', 3000), (2, 'UZ/2', 3000)");
            // Zapis odrzucony przez ERP (kwoty 9999) to błąd wiersza, nie wynik OK.
            ErpZastepczy.Sql("CREATE TRIGGER IF NOT EXISTS odmowaUmowy BEFORE UPDATE ON CDN.Umowy WHEN NEW.UMW_Brutto > 9000 BEGIN SELECT RAISE(ABORT, 'odmowa'); END");
            ErpZastepczy.Sql("CREATE TRIGGER IF NOT EXISTS odmowaElementu BEFORE UPDATE ON CDN.WypElementy WHEN NEW.WPE_Wartosc = 9999 BEGIN SELECT RAISE(ABORT, 'odmowa'); END");
            // The payouts sit in January 2027 while the CSV rows name December 2026, so rows match
            // the payout of the month after the one in the file.
            ErpZastepczy.Sql("INSERT INTO CDN.Wyplaty (WPL_WplId, WPL_PraId, WPL_LplId, WPL_Miesiac, WPL_Rok) VALUES (1, 2, 5, 1, 2027), (2, 1, 5, 1, 2027)");
            ErpZastepczy.Sql("INSERT INTO CDN.WypElementy (WPE_WplId, WPE_Typ, WPE_Wartosc) VALUES (1, 7, 1), (2, 7, 1)");
            ErpZastepczy.Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj) VALUES (100, 'Umowy', 10), (110, 'Dodatki', 11)");
            dsSchematyImportu.Odswiez(null);
            Erp.ERP.ResultsList = null;

            // Employee 1 goes from 3000 to 3100, while employee 2's raise is refused by the
            // trigger and stays at 3000.
            Program.Main(new[] { "SCHEMAT", "100", Plik("PracId;Kwota\n1;100\n2;9999\n") });
            // Headless is off only for the second run, the one whose results window
            // ZamknijOknoWynikow reads and closes.
            OptimaErp.Headless = false;
            string okno = ZamknijOknoWynikow(() => Program.Main(new[] { "SCHEMAT", "110", Plik("PracKod;PracId;Kwota;ElementId;Miesiac;Rok\n;2;80;7;12;2026\nK01;;60;7;12;2026\nK01;;9999;7;12;2026\n;1;0;7;12;2026\n") }));
            OptimaErp.Headless = true;

            Assert.Equal("3100;3000;", ErpZastepczy.Wiersze("SELECT UMW_Brutto FROM CDN.Umowy ORDER BY UMW_UmwId"));
            Assert.Equal("80;60;", ErpZastepczy.Wiersze("SELECT WPE_Wartosc FROM CDN.WypElementy ORDER BY WPE_WpeId"));
            // The error text after "BŁĄD:" comes from the database, so it is cut off before
            // comparing. The refused 9999 row shows 60 as both old and new value. The zero amount
            // is skipped without a database write.
            Assert.Equal("K02|1|80|OK;K01|1|60|OK;K01|60|60|BŁĄD;|0|0|Zerowa Kwota wypłaty", System.Text.RegularExpressions.Regex.Replace(okno, "BŁĄD:[^;]*", "BŁĄD"));
            // ResultsList, cleared above, collects entries from both runs. Successful entries are
            // compared together with their info, and failed ones by result only.
            Assert.Equal(new[] { "OK 1 Zmieniono :UZ/1", "BŁĄD", "OK 1 OK", "OK 2 OK", "BŁĄD", "OK 0 Zerowa Kwota wypłaty" },
                Erp.ERP.ResultsList.Results.Select(r => r.Error == 0 ? r.Resoult + " " + r.Info : r.Resoult));
        }
    }
}
