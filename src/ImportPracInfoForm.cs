/*
 * Read-only grid bound at construction to the Pracownicy table of its own dsPracownicy1 instance,
 * so the rows callers put into that table are the rows shown.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace optimaEdi
{
    /// <summary>
    /// Wyniki importu pracowników: siatka wierszy (pracownik, kwota, wartość poprzednia i nowa, wynik).
    /// </summary>
    public class ImportPracInfoForm : Form
    {
        private IContainer components;

        private DataGridView dataGridView1;

        /// <summary>
        /// Public so callers can fill its table. The grid stays bound to this instance's table.
        /// </summary>
        public DokumentLibraryCore.dsPracownicy dsPracownicy1;

        public ImportPracInfoForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dsPracownicy1 = new DokumentLibraryCore.dsPracownicy();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            base.SuspendLayout();
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.DataSource = this.dsPracownicy1.Pracownicy;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(760, 320);
            base.Controls.Add(this.dataGridView1);
            base.Name = "ImportPracInfoForm";
            this.Text = "Wyniki importu pracowników";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
