namespace optimaEdi
{
    partial class InterwencjaForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvZlecenia = new System.Windows.Forms.DataGridView();
            this.dgvPozycje = new System.Windows.Forms.DataGridView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dgvZlecenia);
            this.splitContainer1.Panel2.Controls.Add(this.dgvPozycje);
            this.splitContainer1.Size = new System.Drawing.Size(900, 520);
            this.splitContainer1.SplitterDistance = 220;
            // 
            // dgvZlecenia
            // 
            this.dgvZlecenia.AllowUserToAddRows = false;
            this.dgvZlecenia.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvZlecenia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvZlecenia.Name = "dgvZlecenia";
            this.dgvZlecenia.ReadOnly = true;
            this.dgvZlecenia.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvZlecenia.SelectionChanged += new System.EventHandler(this.dgvZlecenia_SelectionChanged);
            // 
            // dgvPozycje
            // 
            this.dgvPozycje.AllowUserToAddRows = false;
            this.dgvPozycje.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvPozycje.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPozycje.Name = "dgvPozycje";
            this.dgvPozycje.ReadOnly = true;
            // 
            // InterwencjaForm
            // 
            this.ClientSize = new System.Drawing.Size(900, 520);
            this.Controls.Add(this.splitContainer1);
            this.Name = "InterwencjaForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Zlecenia serwisowe";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dgvZlecenia;
        private System.Windows.Forms.DataGridView dgvPozycje;
    }
}
