/*
 * Read-only grid bound, on Load, to the Trwale table of a dsTrwale that the caller assigns to
 * dsTrwale1 before showing the form; the form loads no data itself and returns no result.
 */
using System;
using System.Windows.Forms;

namespace DokumentLibrary
{
    /// <summary>Wydruk środków trwałych za rok (dsTrwale.Trwale).</summary>
    public class TrwaleWydrukForm : Form
    {
        public dsTrwale dsTrwale1;
        private DataGridView dataGridView1;

        public TrwaleWydrukForm()
        {
            this.dataGridView1 = new DataGridView();
            // dataGridView1
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // TrwaleWydrukForm
            this.ClientSize = new System.Drawing.Size(700, 300);
            this.Controls.Add(this.dataGridView1);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.TrwaleWydrukForm_Load);
        }

        private void TrwaleWydrukForm_Load(object sender, EventArgs e)
        {
            // If dsTrwale1 is still null when the form loads, this line throws
            // NullReferenceException.
            dataGridView1.DataSource = dsTrwale1.Trwale;
        }
    }
}
