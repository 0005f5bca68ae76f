/*
 * Shows the Towary table of a caller-supplied dsTowary in a read-only grid and records in zapisz
 * whether the user confirmed sending. The caller must assign dsTowary1 before the form loads,
 * because Load binds its table. After the form closes, the caller reads zapisz; the dialog result
 * does not carry the choice.
 */
using System;
using System.Windows.Forms;

namespace DokumentLibrary
{
    /// <summary>Towary do wysłania na kolektor; "Wyślij do kolektora" zatwierdza (zapisz = true).</summary>
    public class TowaryForm : Form
    {
        public dsTowary dsTowary1;
        public bool zapisz;
        private DataGridView dataGridView1;
        private Button bWyslij;
        private Button bAnuluj;

        public TowaryForm()
        {
            this.dataGridView1 = new DataGridView();
            this.bWyslij = new Button();
            this.bAnuluj = new Button();
            // dataGridView1
            this.dataGridView1.Dock = DockStyle.Top;
            // The grid is docked to the top with a fixed height of 400, leaving a strip from y 410
            // of the 450-high client area for the absolutely placed buttons.
            this.dataGridView1.Height = 400;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // bWyslij
            this.bWyslij.Name = "bWyslij";
            this.bWyslij.Text = "Wyślij do kolektora";
            this.bWyslij.SetBounds(10, 410, 160, 30);
            this.bWyslij.Click += new EventHandler(this.bWyslij_Click);
            // bAnuluj
            this.bAnuluj.Text = "Anuluj";
            this.bAnuluj.SetBounds(180, 410, 100, 30);
            this.bAnuluj.DialogResult = DialogResult.Cancel;
            // TowaryForm
            this.ClientSize = new System.Drawing.Size(700, 450);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.bWyslij);
            this.Controls.Add(this.bAnuluj);
            // Anuluj and the Esc key both close the modal dialog with Cancel and leave zapisz as
            // it was.
            this.CancelButton = this.bAnuluj;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Eksport towarów do kolektora";
            this.Load += new EventHandler(this.TowaryForm_Load);
        }

        private void TowaryForm_Load(object sender, EventArgs e)
        {
            dataGridView1.DataSource = dsTowary1.Towary;
        }

        private void bWyslij_Click(object sender, EventArgs e)
        {
            // This is the only place zapisz is set, and it is never cleared, so a reused instance
            // keeps true once confirmed.
            zapisz = true;
            Close();
        }
    }
}
