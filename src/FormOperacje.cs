/*
 * Main window listing the import schemas. On Load it reloads the schema cache from the ERP
 * database and fills the list. Double-clicking a schema, or pressing the first button, runs it
 * with the text box as its parameter and opens a QueryForm with that run's result lines. The other
 * buttons start batch decree import, VAT register import, category and "czwórki" creation for an
 * account, migration and settings.
 */
using System;
using System.Windows.Forms;
using DokumentLibrary;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Okno główne: lista schematów importu i ich uruchamianie (wyniki w QueryForm), import dekretów w porcjach,
    /// rejestrów VAT, kategorie i czwórki z kont, migracja i ustawienia.
    /// </summary>
    public class FormOperacje : Form
    {
        private ListBox lSchematy;
        private TextBox tParametr;
        private FlowLayoutPanel panel;

        public FormOperacje()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Buttons are added in call order into a top-down panel, so their screen order follows the
        /// order of the dodajPrzycisk calls.
        /// </summary>
        private void InitializeComponent()
        {
            this.lSchematy = new ListBox();
            this.tParametr = new TextBox();
            this.panel = new FlowLayoutPanel();
            this.SuspendLayout();
            this.lSchematy.Dock = DockStyle.Fill;
            this.lSchematy.DisplayMember = "Isc_Name";
            this.lSchematy.Name = "lSchematy";
            this.lSchematy.DoubleClick += (s, e) => uruchomWybrany();
            this.tParametr.Dock = DockStyle.Bottom;
            this.tParametr.Name = "tParametr";
            this.panel.Dock = DockStyle.Right;
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Width = 180;
            dodajPrzycisk("Uruchom schemat", (s, e) => uruchomWybrany());
            dodajPrzycisk("Dekrety w porcjach", (s, e) => ImportDekPorcjami());
            dodajPrzycisk("Rejestry VAT", (s, e) => new dsKsiegowoscOpt().importujRejestryVat());
            dodajPrzycisk("Kategorie z kont", (s, e) => kategorieZKont());
            dodajPrzycisk("Czwórki", (s, e) => czworki());
            dodajPrzycisk("Migracja", (s, e) => new MigracjaForm().ShowDialog());
            dodajPrzycisk("Ustawienia", (s, e) => new UstawieniaForm().ShowDialog());
            this.ClientSize = new System.Drawing.Size(700, 450);
            this.Controls.Add(this.lSchematy);
            this.Controls.Add(this.tParametr);
            this.Controls.Add(this.panel);
            this.Name = "FormOperacje";
            this.Text = "Operacje";
            this.Load += (s, e) => odswiez();
            this.ResumeLayout(false);
        }

        private void dodajPrzycisk(string tekst, EventHandler klik)
        {
            Button b = new Button { Text = tekst, Width = 170 };
            b.Click += klik;
            this.panel.Controls.Add(b);
        }

        /// <summary>
        /// Reloads the cache from the database before listing, so the list reflects the current
        /// table. The first schema is selected whenever there is at least one.
        /// </summary>
        private void odswiez()
        {
            dsSchematyImportu.Odswiez(null);
            lSchematy.Items.Clear();
            foreach (dsSchematyImportu.ImportSchematRow s in dsSchematyImportu.getSchematy())
                lSchematy.Items.Add(s);
            if (lSchematy.Items.Count > 0) lSchematy.SelectedIndex = 0;
        }

        private void uruchomWybrany()
        {
            // Does nothing when no schema is selected.
            if (lSchematy.SelectedItem is dsSchematyImportu.ImportSchematRow schemat)
                UruchomSchemat(schemat, tParametr.Text).Show();
        }

        /// <summary>
        /// Uruchamia schemat jak polecenie SCHEMAT; zwraca okno z wierszami wyników.
        /// </summary>
        public QueryForm UruchomSchemat(dsSchematyImportu.ImportSchematRow schemat, string parametr)
        {
            // The result list is replaced before the run, so the window shows only lines produced
            // by this run.
            Erp.ERP.ResultsList = Erp.ERP.GetResoultObject();
            Erp.ERP.uruchomSchemat(schemat, new dokForm(), new ImportZdalnyForm(), false, false, true, true, parametr, 0);
            QueryForm wyniki = new QueryForm();
            foreach (ResultLine r in Erp.ERP.ResultsList.Results)
                wyniki.addLine(r.SchemaName + " | " + r.ObjectId + " | " + r.Resoult + " | " + r.Info);
            return wyniki;
        }

        private void kategorieZKont()
        {
            PytanieKontoForm pytanie = new PytanieKontoForm { OknoKategorie = true };
            pytanie.ShowDialog();
            // Categories are added only when the dialog ends with OK.
            if (pytanie.OK)
                new dsKsiegowoscOpt().dodajKategorieWgNumeru(pytanie.NrKonta, pytanie.OOId, pytanie.TypKategorii, pytanie.cbNizej.Checked);
        }

        private void czworki()
        {
            PytanieKontoForm pytanie = new PytanieKontoForm { moznaCzworki = true };
            pytanie.ShowDialog();
            if (!pytanie.OK) return;
            dsKsiegowoscOpt ks = new dsKsiegowoscOpt();
            // The three additions run in this order for the same account and OOId.
            ks.dodajSchematyDekretow4ki(pytanie.NrKonta, pytanie.OOId);
            ks.dodajKregiKosztow4ki(pytanie.NrKonta, pytanie.OOId);
            ks.dodajGrupyKosztow4ki(pytanie.NrKonta, pytanie.OOId);
        }

        /// <summary>
        /// Import dekretów w porcjach (polecenie DEKRETY); błędne pokazuje BledyForm, gdy program nie pracuje bez okien.
        /// </summary>
        public static void ImportDekPorcjami()
        {
            Erp.ERP.LogIn();
            Erp.ERP.PolaczSql();
            // The static error lists and the stop flag are reset before the loop, so counts and
            // stop requests from an earlier run do not carry over.
            dsKsiegowosc.bledy = new System.Collections.ArrayList();
            dsKsiegowosc.bledyNumery = new System.Collections.ArrayList();
            dsKsiegowosc.Przeriwj = false;
            // Każda porcja w nowym obiekcie i sesji; koniec, gdy nic nie zostało albo porcja niczego nie ubyła
            // (dekrety z datą do ostatniego księgowania zostają w źródle).
            int poprzednio = int.MaxValue, zostalo;
            // poprzednio starts at int.MaxValue, so the first batch always passes the comparison.
            // Example: batches leaving 500, 300, then 300 stop after the third, because 300 is not
            // below 300. The loop also stops when a batch leaves 0 or less, or when the stop flag
            // is set.
            while (!dsKsiegowosc.Przeriwj && (zostalo = new dsKsiegowoscOpt().importujDekrety(true)) > 0 && zostalo < poprzednio)
                poprzednio = zostalo;
            Log.LogAdd("Import dekretów zakończony, błędnych: " + dsKsiegowosc.bledyNumery.Count, 3);
            // The error window opens only when the program runs with a UI and at least one decree
            // failed.
            if (!OptimaErp.Headless && dsKsiegowosc.bledyNumery.Count > 0)
                BledyForm.pokazBledy(dsKsiegowosc.bledyNumery);
        }
    }
}
