/*
 * Modal question about a single resent document: the caller sets NumerDok, shows the form, then
 * reads Odp and Zapamietaj.
 */
using System.Windows.Forms;

namespace DokumentLibrary
{
    /// <summary>
    /// Pytanie o dokument wysłany ponownie, który zmieniono w ERP po imporcie: zastąpić go (Tak) czy pominąć (Nie).
    /// Zamknięte bez odpowiedzi = Nie; Zapamietaj: ta sama odpowiedź dla następnych. Bez okien (Headless) od razu Nie i zapamiętane.
    /// </summary>
    public class PowtornyImportPytanieForm : Form
    {
        public enum Odpowiedz { Tak, Nie }
        public bool Zapamietaj;
        public string NumerDok;
        public Odpowiedz Odp;

        private Label lPytanie;
        private CheckBox cbZapamietaj;
        private Button bTak;
        private Button bNie;

        public PowtornyImportPytanieForm()
        {
            InitializeComponent();
            // When Headless is set, the answer is preset here, before the form is ever shown.
            if (optimaEdi.OptimaErp.Headless)
            {
                Odp = Odpowiedz.Nie;
                Zapamietaj = true;
            }
        }

        private void InitializeComponent()
        {
            this.lPytanie = new Label();
            this.cbZapamietaj = new CheckBox();
            this.bTak = new Button();
            this.bNie = new Button();
            this.SuspendLayout();
            this.lPytanie.Location = new System.Drawing.Point(12, 12);
            this.lPytanie.Name = "lPytanie";
            this.lPytanie.Size = new System.Drawing.Size(360, 45);
            this.cbZapamietaj.Location = new System.Drawing.Point(12, 62);
            this.cbZapamietaj.Name = "cbZapamietaj";
            this.cbZapamietaj.Size = new System.Drawing.Size(300, 20);
            this.cbZapamietaj.Text = "Zapamiętaj odpowiedź dla następnych";
            this.bTak.Location = new System.Drawing.Point(216, 92);
            this.bTak.Name = "bTak";
            this.bTak.Text = "Zastąp";
            this.bTak.Click += (s, e) => odpowiedz(Odpowiedz.Tak);
            this.bNie.Location = new System.Drawing.Point(297, 92);
            this.bNie.Name = "bNie";
            this.bNie.Text = "Pomiń";
            this.bNie.Click += (s, e) => odpowiedz(Odpowiedz.Nie);
            this.ClientSize = new System.Drawing.Size(384, 127);
            this.Controls.Add(this.lPytanie);
            this.Controls.Add(this.cbZapamietaj);
            this.Controls.Add(this.bTak);
            this.Controls.Add(this.bNie);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "PowtornyImportPytanieForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Powtórny import";
            this.VisibleChanged += (s, e) =>
            {
                if (!Visible) return;
                Odp = Odpowiedz.Nie;
                lPytanie.Text = "Dokument " + NumerDok + " był zmieniony w Optimie po imporcie. Zastąpić go nową wersją?";
            };
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only the two buttons store the checkbox state. Closing through the window frame leaves
        /// Zapamietaj unchanged and Odp at Nie, which the VisibleChanged handler sets each time the
        /// form is shown.
        /// </summary>
        private void odpowiedz(Odpowiedz o)
        {
            Odp = o;
            Zapamietaj = cbZapamietaj.Checked;
            Close();
        }
    }
}
