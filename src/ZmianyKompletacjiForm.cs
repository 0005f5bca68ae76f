/*
 * Lets the user list products, choose one component item and, for replacement, a second item, then
 * rewrites the recipe components of every listed product in the CDN tables. Product choices are
 * copied from WybierzTowarModal into dsTowaryProdModal1.Towary, which the grid shows, while the
 * component choices sit in TwrId, TwrId2 and the two text boxes. bWykonaj_Click reads this shared
 * state and the Akcja set by the radio buttons, calls ZamienTowary or UsunTowary once per listed
 * product, and shows one message with the summed row count.
 */
using DokumentLibrary;
using DokumentLibraryCore;
using System;
using System.Linq;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class ZmianyKompletacjiForm : Form
    {
        public enum ActionToDo
        {
            usun,zamien,dodaj
        }

        /// <summary>
        /// Zero means no item chosen: the two item buttons reset these to 0 when the modal returns
        /// no selection, and bWykonaj_Click treats 0 as missing.
        /// </summary>
        private int TwrId = 0;
        private string TwrLabel = "";
        private int TwrId2 = 0;
        private string TwrLabel2 = "";
        /// <summary>
        /// Starts as usun and changes only when one of the two radio buttons becomes checked.
        /// </summary>
        public ActionToDo Akcja = ActionToDo.usun;
        public ZmianyKompletacjiForm()
        {
            InitializeComponent();
        }

        private void bWybierzProdukt_Click(object sender, EventArgs e)
        {
            WybierzTowarModal modal = new WybierzTowarModal();
            modal.ListType = dsTowaryProdModal.TypListyType.Produkty;
            modal.ShowDialog();

            // Rows are copied only when the modal reports a choice; each row in wybrane is added
            // unless one with the same TwrId is already listed, so picking a product twice keeps a
            // single row.
            if (modal.wybrany != null)
            {
                foreach( dsTowaryProdModal.TowaryRow row in modal.wybrane)
                {
                    int count = (from rr in dsTowaryProdModal1.Towary
                                 where rr.TwrId == row.TwrId
                                 select rr).Count();
                    if(count == 0)
                    {
                        // A fresh row of this form's own table is filled field by field, because
                        // an ADO.NET DataRow can belong to only one DataTable.
                        dsTowaryProdModal.TowaryRow TowarWrite = dsTowaryProdModal1.Towary.NewTowaryRow();
                        TowarWrite.Cena = row.Cena;
                        TowarWrite.Drobnica = row.Drobnica;
                        TowarWrite.Grupa = row.Grupa;
                        TowarWrite.StanMG = row.StanMG;
                        TowarWrite.StanPR = row.StanPR;
                        TowarWrite.TwrId = row.TwrId;
                        TowarWrite.TwrKod = row.TwrKod;
                        TowarWrite.TwrNazwa = row.TwrNazwa;
                        TowarWrite.Twr_Produkt = row.Twr_Produkt;
                        TowarWrite.Twr_Typ = row.Twr_Typ;

                        dsTowaryProdModal1.Towary.AddTowaryRow(TowarWrite);
                    }
                }
                
            }
        }

        private void bTowar_Click(object sender, EventArgs e)
        {

            WybierzTowarModal modal = new WybierzTowarModal();
            modal.ListType = dsTowaryProdModal.TypListyType.Towary;
            modal.ShowDialog();

            if (modal.wybrany != null)
            {
                TwrId = modal.wybrany.TwrId;
                // Shown as the code in brackets followed by the name, e.g. code ABC and name
                // Widget give "[ABC]Widget".
                tTwrName.Text = "["+modal.wybrany.TwrKod+"]"+ modal.wybrany.TwrNazwa;
            }
            else
            {
                TwrId = 0;
                tTwrName.Text = "";
            }
        }

        private void bTowar2_Click(object sender, EventArgs e)
        {

            WybierzTowarModal modal = new WybierzTowarModal();
            modal.ListType = dsTowaryProdModal.TypListyType.Towary;
            modal.ShowDialog();

            if (modal.wybrany != null)
            {
                TwrId2 = modal.wybrany.TwrId;
                tTwrName2.Text = "[" + modal.wybrany.TwrKod + "]" + modal.wybrany.TwrNazwa;
            }
            else
            {
                TwrId2 = 0;
                tTwrName2.Text = "";
            }
        }

        private void rZamien_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both radio buttons when the selection moves, so only the one
            // becoming checked updates Akcja.
            if(rZamien.Checked)
            {
                Akcja = ActionToDo.zamien;
            }
        }

        private void rUsun_CheckedChanged(object sender, EventArgs e)
        {
            if(rUsun.Checked)
            {
                Akcja = ActionToDo.usun;
            }
        }

        private void bWykonaj_Click(object sender, EventArgs e)
        {
            // Called on every click, before any of the checks below.
            Program.ERP.PolaczSql();
            // With no listed products, or with TwrId still 0, the click ends without any message.
            if(dsTowaryProdModal1.Towary.Count > 0)
            {
                if(TwrId != 0)
                {
                    // && binds tighter than ||, so this reads (zamien and TwrId2 set) or usun:
                    // zamien with TwrId2 = 0 does nothing and shows no message, while usun needs
                    // only TwrId.
                    if(Akcja == ActionToDo.zamien && TwrId2 != 0 || Akcja == ActionToDo.usun)
                    {
                        int ile = 0;
                        // Each listed product runs its own command, and ile adds the rows changed
                        // across all of them, e.g. 2 lines in one product's recipes and 1 in
                        // another's give 3.
                        foreach(dsTowaryProdModal.TowaryRow row in dsTowaryProdModal1.Towary)
                        {
                            if(Akcja == ActionToDo.zamien)
                            {
                                ile += ZamienTowary(row.TwrId, TwrId, TwrId2);
                            }
                            else if (Akcja == ActionToDo.usun)
                            {
                                ile += UsunTowary(row.TwrId, TwrId);
                               
                            }
                        }

                        if(Akcja == ActionToDo.zamien)
                        {
                            MessageBox.Show("Zamieniono: " + ile.ToString() + " surowców ");
                        }
                        if(Akcja == ActionToDo.usun)
                        {
                            MessageBox.Show("Usunięto: " + ile.ToString() + " surowców ");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Points to TwrId2 every component line that uses TwrId in any recipe of product
        /// ProductId; the EXISTS ties a component to its recipe through PdS_PdRId and PdR_PdRId.
        /// Returns how many lines changed.
        /// </summary>
        public int ZamienTowary(int ProductId,int TwrId,int TwrId2) 
        {
            int affected = 0;
            Microsoft.Data.SqlClient.SqlCommand command = new Microsoft.Data.SqlClient.SqlCommand("update CDN.ProdSkladniki set PdS_TwrId = @TwrId2 where EXISTS(select * from CDN.ProdReceptury where Pds_PdRId = PdR_PdRId and PdR_TwrId = @ProductId) and PdS_TwrId = @TwrId", Erp.conn);
            command.Parameters.AddWithValue("@TwrId2", TwrId2);
            command.Parameters.AddWithValue("@ProductId", ProductId);
            command.Parameters.AddWithValue("@TwrId", TwrId);
            try
            {
                // An SQL error is reported and counts as 0 changed lines in the total.
                affected = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                OptimaErp.BladOperacji("Nie zamieniono składnika w recepturach produktu " + ProductId + ": " + ex.Message, ex);
            }
            return affected;
        }

        /// <summary>
        /// Deletes the component lines matched the same way as in ZamienTowary and returns how many
        /// went; on an SQL error it reports through OptimaErp.BladOperacji and returns 0.
        /// </summary>
        public int UsunTowary(int ProductId, int TwrId)
        {
            int affected = 0;
            Microsoft.Data.SqlClient.SqlCommand command = new Microsoft.Data.SqlClient.SqlCommand("delete CDN.ProdSkladniki   where EXISTS(select* from CDN.ProdReceptury where Pds_PdRId = PdR_PdRId and PdR_TwrId = @ProductId) and PdS_TwrId = @TwrId", Erp.conn);
            command.Parameters.AddWithValue("@ProductId", ProductId);
            command.Parameters.AddWithValue("@TwrId", TwrId);
            try
            {
                affected = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                OptimaErp.BladOperacji("Nie usunięto składnika z receptur produktu " + ProductId + ": " + ex.Message, ex);
            }
            return affected;
        }
    }
}
