/*
 * Shows a plan as a grid with one row per item and one column per day, and can put the sums of the
 * selected cells into the row and column headers. FillUp rebuilds the whole grid from Plan.Towary,
 * a hashtable of item name to a hashtable of day key to decimal amount, and it tries to keep the
 * selected cell's row index and day column. The obliczenia flag is shared by every method: while
 * it is set, selection changes neither raise SelectionChanged nor recompute sums, so bulk work
 * runs once and summing is done afterwards. Sumuj writes each sum after a "|" in the header text,
 * and later calls split on "|" to recover the plain name or date.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace optimaEdi
{
    public class WysylkiDGV : DataGridView
    {
        dsPlanowanie plan = null;
        /// <summary>
        /// Maps each item name from Plan.Towary to its row index; it is null until FillUp runs.
        /// </summary>
        Hashtable indeksyWierszy = null;
        bool sumowanie = false;
        /// <summary>
        /// While true, OnSelectionChanged does nothing and Sumuj returns without work.
        /// </summary>
        bool obliczenia = false;
        Boolean mouseWasPressed = false;
        Point mouseLastPos;
        Boolean shiftPressed = false;

        private DataGridView.HitTestInfo PressedPosition = null;
        private DataGridViewCell selectedCell = null;

        /// <summary>
        /// When obliczenia is set even the base call is skipped, so SelectionChanged subscribers
        /// are not notified either.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!obliczenia)
            {
                base.OnSelectionChanged(e);
                if (Sumowanie)
                {
                    Sumuj();
                }
            }
        }
        public WysylkiDGV()
        {
            
        }
        
        public Boolean Sumowanie
        {
            get { return sumowanie; }
            // Calling Sumuj here adds the sums to the headers or strips them as soon as the mode
            // changes.
            set { sumowanie = value; Sumuj(); }
        }
        public Boolean Obliczenia
        {
            get { return obliczenia; }
            set { obliczenia = value; }
        }
        public dsPlanowanie Plan
        {
            get { return plan; }
            set { plan = value;  }
        }
        /// <summary>
        /// Rebuilds columns and rows from Plan, fills amounts, then restores the selection;
        /// obliczenia stays true throughout, so no summing runs during the rebuild.
        /// </summary>
        public void FillUp()
        {
            obliczenia = true;
            Int32 rowIndex = 0;
            // Without a prior selection, the cell in row 0 under today's column is selected.
            String colName = System.DateTime.Today.ToShortDateString();
            if (SelectedCells != null && SelectedCells.Count > 0)
            {
                rowIndex = SelectedCells[0].RowIndex;
                colName = SelectedCells[0].OwningColumn.Name;
            }
            CleanUp();
            // Without a plan the grid stays empty.
            if (Plan == null) { obliczenia = false; return; }
            DateTime start = Plan.pierwszyDzien;
            DateTime end = Plan.ostatniDzien;
            // The range always reaches today: a plan covering days 1 to 3 with today on day 10
            // gives ten columns, so the default column exists.
            if (end < DateTime.Today)
                end = DateTime.Today;
            for (DateTime dt = start; dt <= end; dt = dt.AddDays(1))
            {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                // The header shows the date and the English DayOfWeek name, but lookups use Name,
                // the short date string alone.
                column.HeaderText = dt.ToShortDateString() +" "+ dt.DayOfWeek.ToString();
                column.FillWeight = 200;
                column.Name = dt.ToShortDateString();
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.ReadOnly = true;
                this.Columns.Add(column);
            }
            //Wiersze - grupowanie
            
            // hash Towar=>indeksWiersza
            indeksyWierszy = new Hashtable();
            if (Plan != null && plan.Towary != null)
            {
                foreach (String twrNazwa in Plan.Towary.Keys)
                {
                    DataGridViewRow row = this.Rows[this.Rows.Add()];
                    row.Height = 35;
                    // Commas are replaced in the displayed name only; indeksyWierszy and the row's
                    // Tag keep the original name.
                    row.HeaderCell.Value = twrNazwa.Replace(",", ".");
                    row.Tag = twrNazwa;
                    indeksyWierszy.Add(twrNazwa, row.Index);
                }
                foreach (String twrNazwa in Plan.Towary.Keys)
                {
                    Hashtable dni = (Hashtable)Plan.Towary[twrNazwa];
                    foreach (String strDni in dni.Keys)
                    {
                        // Each day key must equal a column Name, so it must be a short date string
                        // inside the range, or the lookup throws. Math.Round uses banker's
                        // rounding, so 2.5 shows as 2 and 3.5 as 4.
                        this.getCell(strDni, twrNazwa).Value = Math.Round((decimal)dni[strDni], 0);
                    }
                }
                this.ReadOnly = true;
                this.AllowDrop = true;
                this.AllowUserToAddRows = false;
                this.AllowUserToDeleteRows = false;
                this.AllowUserToOrderColumns = false;
                this.RowHeadersWidth = 200;
                this.ColumnHeadersHeight = 50;
                // Clears the cell that became current on its own when rows were added, so that
                // only the restored cell stays selected.
                if (this.CurrentCell != null)
                    this.CurrentCell.Selected = false;
                if (this.Rows.Count > 0)
                {
                    // If the grid now has fewer rows, the selection falls back to row 0; a day
                    // column no longer in range means nothing is selected.
                    if (rowIndex >= this.Rows.Count)
                        rowIndex=0;
                    if (this.Columns.Contains(colName))
                        this.Rows[rowIndex].Cells[colName].Selected = true;
                }
                // Makes the restored cell current so keyboard navigation starts there; with
                // obliczenia still set, header sums show only after the next selection change.
                if (this.SelectedCells != null && this.SelectedCells.Count > 0)
                    this.CurrentCell = this.SelectedCells[0];
            }
            obliczenia = false;
        }

        public void CleanUp()
        {
            // Removing from the last index down leaves the remaining indexes unchanged during the
            // loop.
            for (int i = Rows.Count-1; i >=0 ; i--)
            {
                Rows.RemoveAt(i);
            }
            for (int i = Columns.Count-1; i >= 0 ; i--)
            {
                Columns.RemoveAt(i);
            }
        }

        /// <summary>
        /// Requires a prior FillUp and a known item name: a missing key yields null, and unboxing
        /// it to Int32 throws.
        /// </summary>
        public DataGridViewCell getCell(String dt, String TwrNazwa)
        {
            Int32 i = (Int32)indeksyWierszy[TwrNazwa];
            return Rows[i].Cells[dt];
        }

        /// <summary>
        /// Builds a DataTable filter for the cell's item and day; the item is the original name
        /// kept in the row's Tag, and single quotes are doubled.
        /// </summary>
        public String getCellFiltr(DataGridViewCell cell)
        {
            String towar = (String)this.Rows[cell.RowIndex].Tag;
            String dzien = this.Columns[cell.ColumnIndex].Name;
            return "( TwrNazwa = '" + towar.Replace("'", "''") + "' AND Data = '" + dzien + "')";
        }

        /// <summary>
        /// For example, selecting 3 and 5 in item X on two days gives the row header "X|\n8" and
        /// the two column headers "…|\n3" and "…|\n5"; every other header gets "|\n0". Cell values
        /// are cast to Decimal, which holds for cells that FillUp filled.
        /// </summary>
        public void Sumuj()
        {
            if (!obliczenia)
            {
                obliczenia = true;
                Hashtable sumyWierszy = new Hashtable();
                Hashtable sumyKolumn = new Hashtable();
                if(Sumowanie)
                    foreach (DataGridViewCell cell in this.SelectedCells)
                    { 
                        if (cell.Value != null)
                        {
                            Decimal v = (Decimal)cell.Value;
                            String towar = (String)this.Rows[cell.RowIndex].HeaderCell.Value;
                            // The part before "|" is the plain name, so old sums are dropped and
                            // rows are grouped by it.
                            towar = towar.Split('|')[0];
                            if (sumyWierszy.ContainsKey(towar))
                            {
                                Decimal s = (Decimal)sumyWierszy[towar];
                                s += v;
                                sumyWierszy[towar] = s;
                            }
                            else
                            {
                                sumyWierszy.Add(towar, v);
                            }
                            String dzien = this.Columns[cell.ColumnIndex].Name;
                            if (sumyKolumn.ContainsKey(dzien))
                            {
                                Decimal s = (Decimal)sumyKolumn[dzien];
                                s += v;
                                sumyKolumn[dzien] = s;
                            }
                            else
                            {
                                sumyKolumn.Add(dzien, v);
                            }
                        }
                    }
                //ustawienie nagłówków wierszy - sumy wierszy
                foreach (DataGridViewRow row in this.Rows)
                {
                    if (row.HeaderCell.Value != null)
                    {
                        String towar = (String)row.HeaderCell.Value;
                        towar = towar.Split('|')[0];
                        if (Sumowanie)
                        {
                            Decimal s = 0;
                            if (sumyWierszy.ContainsKey(towar))
                                s = (Decimal)sumyWierszy[towar];
                            row.HeaderCell.Value = towar + "|\n" + s.ToString();
                        }
                        else
                        {
                            row.HeaderCell.Value = towar;
                        }

                    }
                }

                //ustawienie nagłówków kolumn - sumy kolumn
                foreach (DataGridViewColumn col in this.Columns)
                {
                    String dzien = col.Name;
                    if (Sumowanie)
                    {
                        Decimal s = 0;
                        if (sumyKolumn.ContainsKey(dzien))
                            s = (Decimal)sumyKolumn[dzien];
                        // Rebuilt from the part before "|" each time, so repeated calls replace
                        // the sum instead of appending more.
                        col.HeaderText = col.HeaderText.Split('|')[0] + "|\n" + s.ToString();
                    }
                    else
                    {
                        col.HeaderText = col.HeaderText.Split('|')[0];
                    }
                }

                obliczenia = false;
            }
        }

        /// <summary>
        /// Selects every cell of the current row with summing held off, then raises one selection
        /// change so Sumuj runs once rather than once per cell.
        /// </summary>
        public void ZaznaczWiersz()
        {
            if (this.CurrentCell != null)
            {
                obliczenia = true;
                foreach (DataGridViewCell Cell in this.CurrentCell.OwningRow.Cells)
                {
                    Cell.Selected = true;
                }
                obliczenia = false;
                this.OnSelectionChanged(null);
            }
        }

        /// <summary>
        /// Same as ZaznaczWiersz, but for every cell in the current cell's column.
        /// </summary>
        public void ZnaczKolumne()
        {
            if (this.CurrentCell != null)
            {
                obliczenia = true;
                foreach (DataGridViewRow row in this.Rows)
                {
                    row.Cells[this.CurrentCell.ColumnIndex].Selected = true;
                }                
                obliczenia = false;
                this.OnSelectionChanged(null);
            }
        }
    }
}
