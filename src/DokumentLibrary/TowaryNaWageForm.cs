/*
 * Loads goods from the ERP database into its own dsTowary when the form loads, shows them
 * read-only, and on the button click calls SendToWaga and closes. Unlike TowaryForm, it needs no
 * data from the caller and reports no result back.
 */
using System;
using System.Windows.Forms;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>Towary sprzedawane na wagę (jednostka kg) z ceną domyślną; "Wyślij na wagę" zapisuje plik wagi.</summary>
    public class TowaryNaWageForm : Form
    {
        public dsTowary dsTowary1;
        private DataGridView dataGridView1;
        private Button bWyslij;

        public TowaryNaWageForm()
        {
            this.dsTowary1 = new dsTowary();
            this.dataGridView1 = new DataGridView();
            this.bWyslij = new Button();
            // dataGridView1
            this.dataGridView1.Dock = DockStyle.Top;
            // The grid is 300 high and docked to the top; the button sits below it at y 310 inside
            // the 350-high client area.
            this.dataGridView1.Height = 300;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // bWyslij
            this.bWyslij.Name = "bWyslij";
            this.bWyslij.Text = "Wyślij na wagę";
            this.bWyslij.SetBounds(10, 310, 160, 30);
            this.bWyslij.Click += new EventHandler(this.bWyslij_Click);
            // TowaryNaWageForm
            this.ClientSize = new System.Drawing.Size(600, 350);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.bWyslij);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Eksport towarów na wagę";
            this.Load += new EventHandler(this.TowaryNaWageForm_Load);
        }

        private void TowaryNaWageForm_Load(object sender, EventArgs e)
        {
            // Data is read in Load rather than in the constructor, so Erp.conn is used only when
            // the form is actually shown. Every argument is passed as it stands.
            dsTowary1.getFromDataBase(Erp.conn, 0, 0, 0, true, false);
            dataGridView1.DataSource = dsTowary1.Towary;
        }

        private void bWyslij_Click(object sender, EventArgs e)
        {
            // No grid selection is passed, so what is sent does not depend on which rows the user
            // highlights. Closing the window any other way sends nothing.
            dsTowary1.SendToWaga();
            Close();
        }
    }
}
