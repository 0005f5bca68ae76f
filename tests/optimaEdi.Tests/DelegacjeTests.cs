/*
 * Tests delegation import from a semicolon-separated CSV file with one row per driver. The class
 * fixture gives this class its own fresh databases. The test seeds employees and a type-9 import
 * schema, runs OperacjeStarter.UruchomImportDelegacji, and checks the resulting delegations,
 * cash-out record and advance link. A second file then checks that a row rejected on save, or a
 * row with an unknown driver, is reported as an error while later rows are still imported.
 */
using System.IO;
using System.Linq;
using DokumentLibraryCore;
using Xunit;

namespace optimaEdi.Tests
{
    /// <summary>Delegacje (S9, E19): plik CSV importowany schematem rodzaju 9 grupy Mechanizmy.</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class DelegacjeTests : IClassFixture<ErpZastepczy>
    {
        readonly ErpZastepczy erp;

        public DelegacjeTests(ErpZastepczy erp)
        {
            this.erp = erp;
            OptimaErp.Headless = true;
        }

        [Fact]
        public void UruchomImportDelegacjiTworzyDelegacjeIZaliczkeKW()
        {
            Program.ERP.PolaczSql();
            ErpZastepczy.Sql("INSERT INTO CDN.Pracownicy (Pra_Kod) VALUES ('K01'), ('K02')");
            ErpZastepczy.Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Domyslny) VALUES (90, 'Delegacje', 9, 2)");
            // Reloaded after the insert so that the schema list is read again with row 90 present.
            dsSchematyImportu.Odswiez(null);
            string plik = Path.Combine(erp.Katalog, "dlg.csv");
            File.WriteAllText(plik, "Kierowca;Poczatek;Koniec;Zaliczki;Diety;Noclegi\n"
                + "K01;2026-03-02 08:00;2026-03-04 18:00;200,00;135,00;300,00\nK02;2026-03-05;2026-03-05;;45.00;\n");

            Erp.ERP.ResultsList = null;
            OperacjeStarter.UruchomImportDelegacji(plik);

            // The first row expects 235 to pay out: allowances 135 plus lodging 300 minus the 200
            // advance. The second row's empty advance and lodging fields leave only 45, and
            // "45.00" parses like "135,00".
            Assert.Equal("1|3|235;2|3|45;", ErpZastepczy.Wiersze("SELECT Dlg_PodmiotId, Dlg_Status, Dlg_DoWyplaty FROM CDN.Delegacje ORDER BY Dlg_DlgId"));
            Assert.Equal("1|200|KW/1/2026;", ErpZastepczy.Wiersze("SELECT BZp_BRaID, BZp_Kwota, BZp_NumerPelny FROM CDN.BnkZapisy"));
            Assert.Equal("1|1;", ErpZastepczy.Wiersze("SELECT DlE_DlgId, DlZ_BZpId FROM CDN.DelegacjeZaliczki JOIN CDN.DelegacjeElem ON DlE_DlEId = DlZ_DlEId"));

            // Delegacja odrzucona przy zapisie i nieznany kierowca to błędy i nie psują następnej delegacji.
            ErpZastepczy.Sql("CREATE TRIGGER odmowa BEFORE INSERT ON CDN.Delegacje WHEN NEW.Dlg_PodmiotId = 2 BEGIN SELECT RAISE(ABORT, 'odmowa'); END");
            File.WriteAllText(plik, "Kierowca;Poczatek;Koniec;Zaliczki;Diety;Noclegi\nK02;2026-03-06;2026-03-06;;45;\nX99;2026-03-06;2026-03-06;;45;\nK01;2026-03-07;2026-03-07;;90;\n");
            OperacjeStarter.UruchomImportDelegacji(plik);

            // Results are not cleared between the two imports, so the list holds both entries from
            // the first run and then the three rows of the second file, in file order.
            Assert.Equal(new[] { "1 DEL/1/2026", "2 DEL/2/2026", "BŁĄD", "BŁĄD", "3 DEL/3/2026" },
                Erp.ERP.ResultsList.Results.Select(r => r.Error == 0 ? r.Info : r.Resoult));
            // Only K01 from the second file is saved. The trigger aborts K02 and X99 matches no
            // employee.
            Assert.Equal("1|90;", ErpZastepczy.Wiersze("SELECT Dlg_PodmiotId, Dlg_DoWyplaty FROM CDN.Delegacje WHERE Dlg_DlgId > 2"));
        }
    }
}
