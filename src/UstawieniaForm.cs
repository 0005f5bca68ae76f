/*
 * Shows Settings.Default in a property grid that edits the shared object directly. The button
 * saves it, copies the configuration and closes the form; closing any other way leaves the edits
 * in memory only.
 */
using System.Windows.Forms;

namespace optimaEdi
{
    /// <summary>
    /// Ustawienia programu (Properties.Settings): edycja, zapis i kopia do katalogu ConfigDirectory.
    /// </summary>
    public class UstawieniaForm : Form
    {
        private PropertyGrid siatka;
        private Button bZapisz;

        public UstawieniaForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.siatka = new PropertyGrid();
            this.bZapisz = new Button();
            this.SuspendLayout();
            this.siatka.Dock = DockStyle.Fill;
            this.siatka.Name = "siatka";
            this.siatka.SelectedObject = Properties.Settings.Default;
            this.bZapisz.Dock = DockStyle.Bottom;
            this.bZapisz.Name = "bZapisz";
            this.bZapisz.Text = "Zapisz";
            this.bZapisz.Click += new System.EventHandler(this.bZapisz_Click);
            this.ClientSize = new System.Drawing.Size(600, 500);
            this.Controls.Add(this.siatka);
            this.Controls.Add(this.bZapisz);
            this.Name = "UstawieniaForm";
            this.Text = "Ustawienia";
            this.ResumeLayout(false);
        }

        private void bZapisz_Click(object sender, System.EventArgs e)
        {
            // Save must come first so that backupConfig copies the file with the values just
            // edited.
            Properties.Settings.Default.Save();
            Program.backupConfig();
            Close();
        }
    }
}
