/*
 * Edits permission rows shown in a read-only grid. Selecting a grid row makes it the dataset's
 * current permission and copies its producer, operator, expiry date and number into the editing
 * controls. Each control's change handler then writes its value back into that current row. Save
 * and delete act on the current row through the dataset, while New builds a row from the control
 * values and saves it at once.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class UprawnieniaForm : Form
    {
        public UprawnieniaForm()
        {
            InitializeComponent();
        }

        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void bNowy_Click(object sender, EventArgs e)
        {

        }

        private void bZapisz_Click(object sender, EventArgs e)
        {
            dsUprawnienia1.ZapiszBiezaceUprawnienia();
        }

        private void bUsun_Click(object sender, EventArgs e)
        {
            dsUprawnienia1.UsunBiezaceUprawnienia();
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                try
                {
                    DataGridViewRow wiersz = dataGridView1.SelectedRows[0];
                    // The grid is bound through a BindingSource over the Uprawnienia table, so
                    // each row's DataBoundItem is a DataRowView whose Row casts to the typed
                    // permission row.
                    dsUprawnienia1.currentUprawnienia = (dsUprawnienia.UprawnieniaRow)((DataRowView)wiersz.DataBoundItem).Row;

                    UstawBiezacUprawnienia();
                }
                catch(Exception tx)
                {
                }
            }
        }

        /// <summary>
        /// By the time this runs the row is already current, so each control assignment that raises
        /// a change handler writes the same value straight back into that row.
        /// </summary>
        private void UstawBiezacUprawnienia()
        {
            if (dsUprawnienia1.currentUprawnienia != null)
            {
                cbProducent.SelectedValue = dsUprawnienia1.currentUprawnienia.UpS_ProdId;
                cbSerwisant.SelectedValue = dsUprawnienia1.currentUprawnienia.UpS_OpId;
                dtpData.Value = dsUprawnienia1.currentUprawnienia.Ups_DataWaznosci;
                tNumer.Text = dsUprawnienia1.currentUprawnienia.UpS_Numer;
            }
        }

        private void cbSerwisant_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dsUprawnienia1.currentUprawnienia != null)
            {
                // The cast relies on the combo's value member, Id, holding an int; the null check
                // keeps selection changes during binding from touching any row.
                dsUprawnienia1.currentUprawnienia.UpS_OpId = (int)cbSerwisant.SelectedValue;
            }
        }

        private void cbProducent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dsUprawnienia1.currentUprawnienia != null)
            {
                dsUprawnienia1.currentUprawnienia.UpS_ProdId = (int)cbProducent.SelectedValue;
            }
        }

        private void dtpData_ValueChanged(object sender, EventArgs e)
        {
            if (dsUprawnienia1.currentUprawnienia != null)
            {
                dsUprawnienia1.currentUprawnienia.Ups_DataWaznosci = dtpData.Value;
            }
        }

        private void tNumer_TextChanged(object sender, EventArgs e)
        {
            if (dsUprawnienia1.currentUprawnienia != null)
            {
                dsUprawnienia1.currentUprawnienia.UpS_Numer = tNumer.Text;
            }
        }

        private void UprawnieniaForm_Load(object sender, EventArgs e)
        {
            // The three tables are filled here, after the bindings from InitializeComponent exist,
            // so the grid and combo boxes show the loaded rows. The combo lists come first, so
            // filling them changes no permission row.
            dsUprawnienia1.CzytajOperatorow();
            dsUprawnienia1.CzytajProducentow();
            dsUprawnienia1.CzytajUprawnienia();
        }

        public static void UruchomUprawnienia(string Konfiguracja)
        {
            UprawnieniaForm uprawnieniaForm = new UprawnieniaForm();
            // The static setting is assigned before ShowDialog, which raises Load, so the three
            // reads in the Load handler use this configuration even though the form was built
            // first.
            dsUprawnienia.BazaKonfiguracyjna = Konfiguracja;

            uprawnieniaForm.ShowDialog();
        }

        private void bNowy_Click_1(object sender, EventArgs e)
        {
            try
            {
                // A combo with no selection has a null SelectedValue, so the cast throws and the
                // catch below reports the failure instead of creating a row.
                var producent = (int)cbProducent.SelectedValue;
                var serwisant = (int)cbSerwisant.SelectedValue;

                dsUprawnienia1.tworzPusty(producent, serwisant, dtpData.Value, tNumer.Text);
                dsUprawnienia1.ZapiszBiezaceUprawnienia();
            }catch(Exception tx)
            {
                OptimaErp.BladOperacji("Nie zapisano nowego uprawnienia: " + tx.Message, tx);
            }
        }

       
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
