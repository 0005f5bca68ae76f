using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;

namespace optimaEdi.Tests
{
    /// <summary>Uprawnienia serwisantów (E7): lista, edycja, zapis, nowe, usunięcie.</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class UprawnieniaTests : IDisposable
    {
        readonly ErpZastepczy erp = new ErpZastepczy();

        public UprawnieniaTests()
        {
            // Operators go into the configuration database named by the login, not through
            // ErpZastepczy.Sql. The assertions expect them to get ids 2 and 3, which the
            // permission rows below refer to.
            using (var konfig = new SqlConnection(StandInDatabase.ConnectionString(erp.Login.Application.Configuration.Database)))
            using (var c = new SqlCommand("INSERT INTO CDN.Operatorzy (Ope_Kod, Ope_Nazwisko) VALUES ('JKOW', 'Jan Kowalski'), ('ANOW', 'Anna Nowak')", konfig))
            {
                konfig.Open();
                c.ExecuteNonQuery();
            }
            ErpZastepczy.Sql("INSERT INTO CDN.Producenci (Prd_Kod) VALUES ('ABB'), ('SIEMENS')");
            ErpZastepczy.Sql("INSERT INTO dbo.UprawnieniaSerwisantow (UpS_OpId, UpS_ProdId, UpS_DataWaznosci, UpS_Numer) VALUES " +
                "(2, 1, '2026-12-31', 'U-1'), (3, 2, '2027-06-30', 'U-2')");
        }

        public void Dispose() => erp.Dispose();

        /// <summary>
        /// Reads permissions ordered by id and flattens each row to comma-joined fields, separating
        /// rows with spaces. For example, the seeded data gives "1,2,1,U-1 2,3,2,U-2".
        /// </summary>
        static string Uprawnienia()
        {
            var t = new DataTable();
            using (var da = new SqlDataAdapter("SELECT UpS_Id, UpS_OpId, UpS_ProdId, UpS_Numer FROM dbo.UprawnieniaSerwisantow ORDER BY UpS_Id", Erp.conn)) da.Fill(t);
            return string.Join(" ", t.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        [Fact]
        public void OknoListujeZmieniaDodajeIUsuwaUprawnienia()
        {
            string lista = null, poOtwarciu = null;
            TowaryTests.WOknie<UprawnieniaForm>(OperacjeStarter.UprawnieniaSerwisowe, f =>
            {
                // Saving before any edit must leave the table unchanged, which the poOtwarciu
                // assertion checks.
                TowaryTests.Kliknij(f, "bZapisz");
                poOtwarciu = Uprawnienia();
                var siatka = (DataGridView)f.Controls.Find("dataGridView1", true)[0];
                // Skips the grid's blank new-row placeholder. Columns 3 and 5 hold the operator
                // and producer codes, giving "JKOW/ABB ANOW/SIEMENS".
                lista = string.Join(" ", siatka.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .Select(r => r.Cells[3].Value + "/" + r.Cells[5].Value));
                siatka.CurrentCell = siatka.Rows[1].Cells[3];
                f.Controls.Find("tNumer", true)[0].Text = "U-2B";
                TowaryTests.Kliknij(f, "bZapisz");
                ((ComboBox)f.Controls.Find("cbProducent", true)[0]).SelectedValue = 1;
                f.Controls.Find("tNumer", true)[0].Text = "U-3";
                // The final assertion expects the new record to take operator 3 from the
                // still-selected second row and producer 1 from the combo box.
                TowaryTests.Kliknij(f, "bNowy");
                siatka.CurrentCell = siatka.Rows[0].Cells[3];
                // Deleting the first row removes U-1, leaving only the edited U-2B and the new row
                // with id 3.
                TowaryTests.Kliknij(f, "bUsun");
            });

            Assert.Equal("1,2,1,U-1 2,3,2,U-2", poOtwarciu);
            Assert.Equal("JKOW/ABB ANOW/SIEMENS", lista);
            Assert.Equal("2,3,2,U-2B 3,3,1,U-3", Uprawnienia());
        }

        [Fact]
        public void NowyBezProducentaZglaszaBlad()
        {
            ErpZastepczy.Sql("DELETE FROM CDN.Producenci");
            // Headless is switched on only for this test and reset in finally, so later tests
            // sharing the collection see it off.
            OptimaErp.Headless = true;
            try
            {
                var ex = Assert.Throws<Exception>(() => TowaryTests.WOknie<UprawnieniaForm>(OperacjeStarter.UprawnieniaSerwisowe, f => TowaryTests.Kliknij(f, "bNowy")));
                Assert.IsType<InvalidOperationException>(ex.InnerException);
            }
            finally { OptimaErp.Headless = false; }
        }
    }
}
