/*
 * Drives a planning window with a matrix grid (wysylkiDGV1) on top and a read-only list of
 * PozycjePlanu rows below, both fed from the one dsPlanowanie1 dataset. Each of the four lists
 * (cbOdb, cbGrupa, cbMag, cbGrupProd) first reaggregates the matrix through the dataset and then
 * swaps its own fragment of the item list's row filter. When cell filtering is on, the selected
 * matrix cells add one more fragment. dodajFiltr joins all fragments with AND in
 * pozycjePlanuBindingSource.Filter and usunFiltr takes them out again by text, so each CurrFiltr
 * field must hold exactly the text that was added. The refresh flag keeps the list handlers idle
 * during Load and during a reimport.
 */
using System;
using optimaEdi.Properties;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class PlanForm : global::System.Windows.Forms.Form
    {
        public PlanForm()
        {
            this.InitializeComponent();
            // InitializeComponent creates dsPlanowanie1, so the matrix can only be given the
            // dataset after it; from then on the matrix and the item list read the same dataset
            // instance.
            this.wysylkiDGV1.Plan = this.dsPlanowanie1;
        }

        /// <summary>
        /// While true, the four list handlers do nothing. It starts true so that binding and the
        /// index resets in PlanForm_Load cause no reaggregation, and bPW_Click raises it again
        /// while the tables are reloaded.
        /// </summary>
        public bool refresh = true;
        /// <summary>
        /// Each CurrFiltr field holds the exact fragment last added to the item filter, because
        /// usunFiltr finds it by text; empty means that source adds no condition.
        /// </summary>
        public string CurrFiltrCell = string.Empty;   // filtr z maciery
        public string CurrFiltrOdb = string.Empty;   // filtr odbiorcy
        public string CurrFiltrKntGrup = string.Empty;    // filtr grupy kontrachentów
        public string CurrFiltrProdGrup = string.Empty;    // filtr grupy produkcyjnej

        public string CurrFiltrMag = string.Empty;    // filtr magazynu

        /// <summary>
        /// Whether cell filtering is on; bPokazWszystkie_Click toggles it and every matrix
        /// selection change checks it.
        /// </summary>
        private bool filtr;

        private void splitContainer1_Panel1_Paint(object sender, global::System.Windows.Forms.PaintEventArgs e)
        {
        }

        private void wysylkiDGV1_SelectionChanged(object sender, global::System.EventArgs e)
        {
            // A new matrix selection rebuilds the cell fragment only while cell filtering is on;
            // otherwise selecting cells leaves the item list alone.
            if (this.filtr)
            {
                this.Filtruj();
            }
        }

        /// <summary>
        /// Replaces the cell fragment: the old one is taken out first, then the getCellFiltr
        /// conditions of all selected cells are joined with OR. Example: two cells giving A and B
        /// yield " ( A OR B ) ", which is then ANDed onto the other fragments.
        /// </summary>
        private void Filtruj()
        {
            usunFiltr(this.CurrFiltrCell, this.pozycjePlanuBindingSource);   // Filtr na Macierzy
            bool pierwszy = true;
            this.CurrFiltrCell = string.Empty;
            foreach (DataGridViewCell dataGridViewCell in this.wysylkiDGV1.SelectedCells)
            {
                if (!pierwszy)
                {
                    this.CurrFiltrCell += " OR ";
                }
                else
                {
                    pierwszy = false;
                }
                this.CurrFiltrCell += this.wysylkiDGV1.getCellFiltr(dataGridViewCell);
            }
            // With no cells selected the string stays empty, so nothing is added and the next
            // removal has nothing to look for.
            if (this.CurrFiltrCell.Length > 1)
            {
                this.CurrFiltrCell = " ( " + this.CurrFiltrCell + " ) ";
                dodajFiltr(this.CurrFiltrCell, this.pozycjePlanuBindingSource);
            }
        }

        private void button1_Click(object sender, global::System.EventArgs e)
        {
            this.Filtruj();
        }

        private void PlanForm_Load(object sender, global::System.EventArgs e)
        {
            // Because refresh is still true here, setting SelectedIndex does not run the handlers;
            // index 0 is the entry the handlers treat as no condition.
            this.wysylkiDGV1.FillUp();
            // Mono zostawia listy wypełnione po związaniu bez zaznaczenia (-1): pierwszy wiersz = wszystkie.
            foreach (ComboBox cb in new[] { this.cbOdb, this.cbGrupa, this.cbMag, this.cbGrupProd }) cb.SelectedIndex = cb.Items.Count > 0 ? 0 : -1;
            // From here on list changes reaggregate and filter; TopMost, set in the designer, is
            // dropped once the form has loaded.
            this.refresh = false;
            this.TopMost = false;
        }

        /// <summary>
        /// Takes a fragment out of the filter by text. Example: from "( KntId = 5) AND ( MagId =
        /// 2)", removing "( MagId = 2)" finds it past index 0 and strips " AND ( MagId = 2)".
        /// Removing "( KntId = 5)" finds it at index 0, so the longer expression loses "( KntId =
        /// 5) AND ". An expression no longer than the fragment is cleared.
        /// </summary>
        public static void usunFiltr(string filtr, BindingSource bs)
        {
            if (!string.IsNullOrEmpty(filtr))
            {
                string wyrazenie = bs.Filter;
                if (!string.IsNullOrEmpty(wyrazenie))
                {
                    if (wyrazenie.IndexOf(filtr) > 0)
                    {
                        wyrazenie = wyrazenie.Replace(" AND " + filtr, string.Empty);
                    }
                    else if (wyrazenie.Length > filtr.Length)
                    {
                        wyrazenie = wyrazenie.Replace(filtr + " AND ", string.Empty);
                    }
                    else
                    {
                        wyrazenie = string.Empty;
                    }
                }
                // If the filter rejects the expression, the filter is reset to empty and the
                // method returns quietly; NotSupportedException, carrying the expression, comes
                // only if that reset fails too.
                try
                {
                    bs.Filter = wyrazenie;
                }
                catch (global::System.Data.InvalidExpressionException ex)
                {
                    try
                    {
                        bs.Filter = string.Empty;
                    }
                    catch
                    {
                        throw new global::System.NotSupportedException("Niepoprawne Wyrazenie w filtrze: " + wyrazenie, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Appends a fragment with AND, or sets it alone when the filter is empty; null or empty
        /// fragments are ignored. Example: "( KntId = 5)" plus "( MagId = 2)" gives "( KntId = 5)
        /// AND ( MagId = 2)", the form usunFiltr expects.
        /// </summary>
        public static void dodajFiltr(string filtr, BindingSource bs)
        {
            if (!string.IsNullOrEmpty(filtr))
            {
                string wyrazenie = bs.Filter;
                if (string.IsNullOrEmpty(wyrazenie))
                {
                    wyrazenie += filtr;
                }
                else
                {
                    wyrazenie = wyrazenie + " AND " + filtr;
                }
                try
                {
                    bs.Filter = wyrazenie;
                }
                catch (global::System.Data.InvalidExpressionException ex)
                {
                    // Unlike usunFiltr, a rejected expression still ends in NotSupportedException
                    // after the filter has been reset to empty.
                    try
                    {
                        bs.Filter = string.Empty;
                    }
                    catch {
                        throw new global::System.NotSupportedException("Niepoprawne Wyrazenie w filtrze: " + wyrazenie, ex);
                    }
                    throw new global::System.NotSupportedException("Niepoprawne Wyrazenie w filtrze: " + wyrazenie, ex);
                }
            }
        }

        /// <summary>
        /// Toggles cell filtering. Turning it off removes only the cell fragment and keeps the list
        /// fragments; turning it on applies the current selection at once. FlatStyle and Image show
        /// the state.
        /// </summary>
        private void bPokazWszystkie_Click(object sender, global::System.EventArgs e)
        {
            if (this.filtr)
            {
                usunFiltr(this.CurrFiltrCell, pozycjePlanuBindingSource);
                this.CurrFiltrCell = string.Empty;
                this.filtr = false;
                this.bPokazWszystkie.FlatStyle = FlatStyle.Standard;
                this.bPokazWszystkie.Image = Resources._04;
                return;
            }
            this.Filtruj();
            this.filtr = true;
            this.bPokazWszystkie.FlatStyle = FlatStyle.Flat;
            this.bPokazWszystkie.Image = Resources._04b;
        }

        private void lcurFiltr_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Shows the combined filter as it stands, with all fragments.
            MessageBox.Show(pozycjePlanuBindingSource.Filter);
        }

        private void cbOdb_SelectedIndexChanged(object sender, global::System.EventArgs e)
        {
            // Acts only after Load, with an item selected, and when the Id value, cast to int,
            // differs from dsPlanowanie1.KntId. The matrix is reaggregated before the list
            // fragment is replaced.
            if (!this.refresh && this.cbOdb.SelectedIndex >= 0 && this.dsPlanowanie1.KntId != (int)this.cbOdb.SelectedValue)
            {
                this.OdswiezWysylki();
                usunFiltr(this.CurrFiltrOdb, this.pozycjePlanuBindingSource);   // Filtr na korekcie odbiorcy
                this.CurrFiltrOdb = string.Empty;
                // Index 0 removes the old fragment and adds nothing in its place. Example: Id 17
                // gives "( KntId = 17)".
                if (this.cbOdb.SelectedIndex != 0)
                {
                    this.CurrFiltrOdb = "( KntId = " + this.cbOdb.SelectedValue + ")";
                    dodajFiltr(this.CurrFiltrOdb, this.pozycjePlanuBindingSource);
                }
            }
        }

        private void OdswiezWysylki()
        {
            // Passes all four current selections at once, so a change in any one list also
            // recomputes the matrix with the others. cbOdb and cbMag pass their Id cast to int,
            // and the two group lists pass their display text.
            this.dsPlanowanie1.agregujInfo((int)this.cbOdb.SelectedValue, this.cbGrupa.Text.ToString(), (int)this.cbMag.SelectedValue, this.cbGrupProd.Text.ToString());
            this.wysylkiDGV1.FillUp();
        }

        private void labodb_Click(object sender, global::System.EventArgs e)
        {

        }

        private void wysylkiDGV1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void cbGrupa_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same flow as cbOdb_SelectedIndexChanged, but SelectedValue is checked for null first
            // and compared with dsPlanowanie1.KntGr.
            if (!this.refresh && this.cbGrupa.SelectedValue != null && this.cbGrupa.SelectedIndex >= 0 && this.dsPlanowanie1.KntGr != this.cbGrupa.SelectedValue)
            {
                this.OdswiezWysylki();
                usunFiltr(this.CurrFiltrKntGrup, this.pozycjePlanuBindingSource);
                this.CurrFiltrKntGrup = string.Empty;
                if (this.cbGrupa.SelectedIndex != 0)
                {
                    // Single quotes are doubled for the filter's string literal; for example, text
                    // A'B gives "( KntGrupa = 'A''B')".
                    this.CurrFiltrKntGrup = "( KntGrupa = '" + this.cbGrupa.Text.Replace("'", "''") + "')";
                    dodajFiltr(this.CurrFiltrKntGrup, this.pozycjePlanuBindingSource);
                }
            }
        }

        private void cbMag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same flow as for cbOdb, comparing the int Id of cbMag with dsPlanowanie1.MagId;
            // index 0 again means no MagId condition.
            if (!this.refresh && this.cbMag.SelectedIndex >= 0 && this.dsPlanowanie1.MagId != (int)this.cbMag.SelectedValue)
            {
                this.OdswiezWysylki();
                usunFiltr(this.CurrFiltrMag, this.pozycjePlanuBindingSource);
                this.CurrFiltrMag = string.Empty;
                if (this.cbMag.SelectedIndex != 0)
                {
                    this.CurrFiltrMag = "( MagId = " + this.cbMag.SelectedValue + ")";
                    dodajFiltr(this.CurrFiltrMag, this.pozycjePlanuBindingSource);
                }
            }
        }

        private void cbSumowanie_CheckedChanged(object sender, EventArgs e)
        {
            // The matrix's Sumowanie follows the check box, so both the box and the context-menu
            // item go through here.
            this.wysylkiDGV1.Sumowanie = cbSumowanie.Checked;
        }

        private void zaznaczWierszToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.wysylkiDGV1.ZaznaczWiersz();
        }

        private void zaznaczKolumnęToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.wysylkiDGV1.ZnaczKolumne();
        }

        private void sumujToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Flipping the box raises CheckedChanged, which hands the new value to the matrix.
            this.cbSumowanie.Checked = !this.cbSumowanie.Checked;
        }

        private void bEksportToExcel_Click(object sender, EventArgs e)
        {
            // Offers Plan.csv as the default name; cancelling writes nothing.
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "Plik CSV (Excel)|*.csv", FileName = "Plan.csv" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    this.eksportujCsv(dlg.FileName);
            }
        }

        /// <summary>
        /// Zapisuje macierz (wiersz nagłówków dni, potem towar i ilości) jako CSV ze średnikami, który otwiera Excel.
        /// </summary>
        public void eksportujCsv(string plik)
        {
            // The header row is "Towar" followed by each matrix column's Name after a semicolon,
            // so the header and the data rows have matching field counts.
            var sb = new global::System.Text.StringBuilder("Towar");
            foreach (DataGridViewColumn c in this.wysylkiDGV1.Columns)
                sb.Append(';').Append(c.Name);
            sb.AppendLine();
            foreach (DataGridViewRow r in this.wysylkiDGV1.Rows)
            {
                // The row header is cast to string, and only the part before the first '|' is
                // kept; double quotes in it are doubled inside the quoted field. Example: a"b|x
                // becomes "a""b".
                sb.Append('"').Append(((string)r.HeaderCell.Value).Split('|')[0].Replace("\"", "\"\"")).Append('"');
                // Cell values are appended as their text, with null adding nothing, and are not
                // quoted.
                foreach (DataGridViewCell c in r.Cells)
                    sb.Append(';').Append(c.Value);
                sb.AppendLine();
            }
            // An existing file is overwritten, and Encoding.UTF8 puts a byte order mark ahead of
            // the text.
            global::System.IO.File.WriteAllText(plik, sb.ToString(), global::System.Text.Encoding.UTF8);
            Log.LogAdd("Plan zapisany do pliku " + plik, 0);
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void cbGrupProd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same flow as cbGrupa_SelectedIndexChanged, compared with dsPlanowanie1.GrpProd; the
            // fragment tests the GrupaProdukcja column, with quotes doubled.
            if (!this.refresh && this.cbGrupProd.SelectedValue != null && this.cbGrupProd.SelectedIndex >= 0 && this.dsPlanowanie1.GrpProd != this.cbGrupProd.SelectedValue)
            {
                this.OdswiezWysylki();
                usunFiltr(this.CurrFiltrProdGrup, this.pozycjePlanuBindingSource);
                this.CurrFiltrProdGrup = string.Empty;
                if (this.cbGrupProd.SelectedIndex != 0)
                {
                    this.CurrFiltrProdGrup = "( GrupaProdukcja = '" + this.cbGrupProd.Text.Replace("'", "''") + "')";
                    dodajFiltr(this.CurrFiltrProdGrup, this.pozycjePlanuBindingSource);
                }
            }
        }

        private void bPW_Click(object sender, EventArgs e)
        {
            this.refresh = true;   // jak przed Load: handlery list nic nie robią, gdy tabele są wypełniane od nowa
            dsDokumentOpt.importPlany();
            // Reloads from the database starting PlanDniWstecz days before today (for example, 7
            // goes back one week), then redraws the matrix.
            this.dsPlanowanie1.getNagFromDataBase(DokumentLibraryCore.Erp.conn, DateTime.Today.AddDays(-optimaEdi.Properties.Settings.Default.PlanDniWstecz));
            this.wysylkiDGV1.FillUp();
            // Listy wracają na "wszystkie", więc ich filtry listy pozycji też znikają.
            foreach (ComboBox cb in new[] { this.cbOdb, this.cbGrupa, this.cbMag, this.cbGrupProd }) cb.SelectedIndex = cb.Items.Count > 0 ? 0 : -1;
            // The chained assignment clears the whole item filter and every fragment together, so
            // later removals never look for text that was wiped here. filtr keeps its state, so
            // with cell filtering on, the next matrix selection rebuilds the cell fragment.
            this.pozycjePlanuBindingSource.Filter = this.CurrFiltrCell = this.CurrFiltrOdb = this.CurrFiltrKntGrup = this.CurrFiltrMag = this.CurrFiltrProdGrup = string.Empty;
            // Lowered only after the lists were reset, so those resets neither reaggregated nor
            // filtered.
            this.refresh = false;
            this.TopMost = false;
        }
    }
}
