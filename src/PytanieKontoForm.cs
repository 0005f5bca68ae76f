/*
 * Dialog that asks for an account number, a period id and, optionally, a category type. The caller
 * sets moznaCzworki and OknoKategorie before showing it, because Load uses them to hide controls.
 * After it closes, the caller checks OK and then reads the properties.
 */
using System;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class PytanieKontoForm : Form
    {
        public bool OK = false;
        public bool moznaCzworki = false;
        public string NrKonta
        {
            get
            {
                // When the checkbox is ticked, this returns an empty string whatever the text box
                // holds.
                if (WszystkieCzworki)
                    return "";
                return tNumer.Text;
            }
        }

        public int OOId
        {
            get
            {
                return (int)nudOOId.Value;
            }
        }

        public int TypKategorii
        {
            get
            {
                // Only the exact text "przychód" gives 2; "koszt", empty or typed text gives 1.
                if (comboBox1.Text == "przychód")
                    return 2;
                return 1;
            }
        }

        public bool OknoKategorie { get; set; }

        public PytanieKontoForm()
        {
            InitializeComponent();
        }

        public bool WszystkieCzworki
        {
            get
            {
                return cbWszystkie4ki.Checked;
            }
        }



        private void bTworz_Click(object sender, EventArgs e)
        {
            // If neither the checkbox is ticked nor a number is entered, the click does nothing
            // and OK stays false.
            if (cbWszystkie4ki.Checked || NrKonta != "")
            {
                // A non-empty category is needed only when the category controls are shown.
                if ((OknoKategorie && comboBox1.Text != "") || !OknoKategorie)
                {
                    OK = true;
                    Close();
                }
            }
        }

        private void cbWszystkie4ki_CheckedChanged(object sender, EventArgs e)
        {
            tNumer.Enabled = !cbWszystkie4ki.Checked;
        }


        public CheckBox cbNizej;
        private void PytanieKontoForm_Load(object sender, EventArgs e)
        {
            cbWszystkie4ki.Visible = moznaCzworki;
            comboBox1.Visible = OknoKategorie;
            label3.Visible = OknoKategorie;
        }
    }
}
