/*
 * Modal picker that loads copies of the given rows into a grid and maps the rows the user selects
 * back to the original DataRow objects by their position.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DokumentLibrary
{
    /// <summary>
    /// Lista wierszy źródła schematu do wyboru przed importem.
    /// </summary>
    public class ImportZdalnyForm : Form
    {
        readonly DataGridView siatka = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        readonly Button bImportuj = new Button { Text = "Importuj", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public ImportZdalnyForm()
        {
            Text = "Import z odległej bazy";
            Width = 800;
            Height = 500;
            Controls.Add(siatka);
            Controls.Add(bImportuj);
            // Enter acts as the Importuj button, whose DialogResult of OK closes the dialog.
            AcceptButton = bImportuj;
        }

        /// <summary>Pokazuje wiersze; zwraca zaznaczone (wszystkie, gdy nic nie zaznaczono), pustą listę po anulowaniu.</summary>
        public List<DataRow> Wybierz(DataTable tabela, IEnumerable<DataRow> wiersze)
        {
            // Clone copies only the schema, so the grid shows imported copies and the caller's
            // table is never bound to the grid.
            DataTable widok = tabela.Clone();
            var pary = new List<DataRow>();
            foreach (DataRow r in wiersze) { widok.ImportRow(r); pary.Add(r); }
            siatka.DataSource = widok;
            // Cancelling or closing the window any other way gives an empty list.
            if (ShowDialog() != DialogResult.OK) return new List<DataRow>();
            var zaznaczone = siatka.SelectedRows.Cast<DataGridViewRow>().Select(g => g.Index).OrderBy(i => i).ToList();
            // For example, selected grid indexes 2 and 0 are sorted to 0, 2 and return pary[0],
            // pary[2].
            return zaznaczone.Count == 0 ? pary : zaznaczone.Select(i => pary[i]).ToList();
        }
    }
}
