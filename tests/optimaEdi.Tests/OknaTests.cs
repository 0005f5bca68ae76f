/*
 * Exercises two windows end to end. One test runs an import schema from FormOperacje and reads its
 * results window. The other saves settings from UstawieniaForm and checks that
 * Program.restoreConfig brings them back from the copy directory. Both tests change the shared
 * static Settings object, so the second test puts back what it changed before it returns.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;

namespace optimaEdi.Tests
{
    [Collection(ErpZastepczy.Kolekcja)]
    public class OknaTests
    {
        [Fact]
        public void SchematUruchomionyZOknaGlownegoPokazujeWierszeWynikow()
        {
            using (new ErpZastepczy())
            {
                ErpZastepczy.Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpNagQuery) VALUES (5, 'Cechy', 8, 'SELECT Id, ObiektTyp, DefId, ObiektId, Wartosc FROM dbo.ApiFeatures');"
                    + "INSERT INTO dbo.ApiFeatures (ObiektTyp, DefId, ObiektId, Wartosc) VALUES (3, 7, 21, 'zielony')");
                // Reloads the schema definitions so that getSchemat(5) finds the row inserted just
                // above.
                dsSchematyImportu.Odswiez(null);

                using (var okno = new FormOperacje())
                using (QueryForm wyniki = okno.UruchomSchemat(dsSchematyImportu.getSchemat(5), ""))
                    Assert.Equal("Cechy | 1 | OK | 1 zielony", wyniki.Controls.OfType<RichTextBox>().Single().Lines[0]);
            }
        }

        [Fact]
        public void ZapisUstawienZapisujeIKopiujeKonfiguracje()
        {
            string katalog = Path.Combine(Path.GetTempPath(), "optimaEdiKopia" + System.Guid.NewGuid().ToString("N"));
            Ustawienia.Default.ConfigDirectory = katalog;
            Ustawienia.Default.PlanDniWstecz = 14;
            using (var okno = new UstawieniaForm())
            {
                // Clicks the form's only Button once the form is shown. The test depends on that
                // click ending the dialog, because ShowDialog blocks until the form closes.
                okno.Shown += (s, e) => okno.Controls.OfType<Button>().Single().PerformClick();
                okno.ShowDialog();
            }

            // Saving 20 over the 14 that the dialog stored means that reading 14 back proves the
            // value came from the copy in katalog.
            Ustawienia.Default.PlanDniWstecz = 20;
            Ustawienia.Default.Save();
            Program.restoreConfig();   // pierwsze uruchomienie: kopia z katalogu wraca
            Assert.Equal(14, Ustawienia.Default.PlanDniWstecz);
            // Clears the copy directory and saves again, so later tests do not restore from this
            // temporary folder.
            Ustawienia.Default.ConfigDirectory = "";
            Ustawienia.Default.PlanDniWstecz = 30;
            Ustawienia.Default.Save();
        }
    }
}
