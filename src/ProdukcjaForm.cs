/*
 * Settles production for a receipt document by listing the received products and the components
 * their default recipes consume. Wczytaj finds the document number, then runs two queries into
 * intermediate tables with the same column aliases. sumuj folds each table into Produkty or
 * Skladniki with one formula, quantity × component amount / recipe amount, summed per item.
 * Product rows carry 1 and 1 for the last two values, so their quantity passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Rozliczenie produkcji dokumentu przyjęcia: przyjęte produkty i składniki, które ich domyślne receptury zużywają
    /// na te ilości (ilość produktu × ilość składnika / ilość receptury), z bazy ERP.
    /// </summary>
    public class ProdukcjaForm : Form
    {
        /// <summary>
        /// Both tables get the columns Kod, Nazwa, Ilość and JM in the constructor, before the
        /// grids are bound to them.
        /// </summary>
        public DataTable Produkty = new DataTable("Produkty");
        public DataTable Skladniki = new DataTable("Skladniki");
        public string Numer = "";

        private SplitContainer splitContainer1;
        private DataGridView dgvProdukty;
        private DataGridView dgvSkladniki;
        private Label lDokument;

        public ProdukcjaForm()
        {
            // The column order must match the positional Rows.Add in sumuj.
            foreach (DataTable t in new[] { Produkty, Skladniki })
            {
                t.Columns.Add("Kod", typeof(string));
                t.Columns.Add("Nazwa", typeof(string));
                t.Columns.Add("Ilość", typeof(decimal));
                t.Columns.Add("JM", typeof(string));
            }
            InitializeComponent();
            dgvProdukty.DataSource = Produkty;
            dgvSkladniki.DataSource = Skladniki;
        }

        public static void UruchomRozliczenieProdukcji(int przyjecieId)
        {
            using (ProdukcjaForm form = new ProdukcjaForm())
            {
                // When the document does not exist, Wczytaj has already reported it, and the form
                // is disposed without being shown.
                if (!form.Wczytaj(Erp.conn, przyjecieId)) return;
                form.ShowDialog();
            }
        }

        /// <summary>Czyta produkty dokumentu i zużycie składników; false, gdy dokumentu nie ma.</summary>
        public bool Wczytaj(SqlConnection conn, int przyjecieId)
        {
            using (SqlCommand cmd = new SqlCommand("select TrN_NumerPelny from CDN.TraNag where TrN_TrNId = @Id", conn))
            {
                cmd.Parameters.AddWithValue("@Id", przyjecieId);
                // ExecuteScalar gives null only when no row matches. It needs an open connection,
                // unlike the adapter fills below.
                object numer = cmd.ExecuteScalar();
                if (numer == null)
                {
                    OptimaErp.BladOperacji("Nie znaleziono dokumentu przyjęcia o id " + przyjecieId);
                    return false;
                }
                Numer = numer.ToString();
            }
            // Fixed values of 1 for component and recipe amount make the shared formula return
            // TrE_Ilosc itself for each product.
            DataTable elementy = czytaj(conn, przyjecieId,
                "select TrE_TwrId as TwrId, Twr_Kod as TwrKod, Twr_Nazwa as TwrNazwa, Twr_JM as JM, TrE_Ilosc as Ilosc, 1 as IloscSkladnika, 1 as IloscReceptury " +
                "from CDN.TraElem join CDN.Towary on Twr_TwrId = TrE_TwrId where TrE_TrNId = @Id order by TrE_Lp");
            // Produces one row per received item and component of that item's default recipe.
            // Items without a default recipe add nothing because the join is inner.
            DataTable zuzycie = czytaj(conn, przyjecieId,
                "select PdS_TwrId as TwrId, Twr_Kod as TwrKod, Twr_Nazwa as TwrNazwa, Twr_JM as JM, TrE_Ilosc as Ilosc, PdS_Ilosc as IloscSkladnika, PdR_Ilosc as IloscReceptury " +
                "from CDN.TraElem join CDN.ProdReceptury on PdR_TwrId = TrE_TwrId and PdR_Domyslna = 1 " +
                "join CDN.ProdSkladniki on PdS_PdRId = PdR_PdRId join CDN.Towary on Twr_TwrId = PdS_TwrId " +
                "where TrE_TrNId = @Id order by Twr_Kod");
            sumuj(elementy, Produkty);
            sumuj(zuzycie, Skladniki);
            lDokument.Text = "Dokument: " + Numer + "   (u góry przyjęte produkty, u dołu zużyte składniki)";
            Log.LogAdd("Rozliczenie produkcji " + Numer + ": produktów " + Produkty.Rows.Count + ", składników " + Skladniki.Rows.Count, 0);
            return true;
        }

        static DataTable czytaj(SqlConnection conn, int id, string sql)
        {
            DataTable t = new DataTable();
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(t);
            }
            return t;
        }

        /// <summary>Sumuje Ilosc × IloscSkladnika / IloscReceptury po towarze, w kolejności pierwszego wystąpienia.</summary>
        static void sumuj(DataTable zrodlo, DataTable cel)
        {
            // Maps TwrId to its target row. Rows are created only on first sight, so the output
            // keeps first-appearance order.
            var wiersze = new Dictionary<int, DataRow>();
            foreach (DataRow r in zrodlo.Rows)
            {
                int twrId = Convert.ToInt32(r["TwrId"]);
                decimal receptura = Convert.ToDecimal(r["IloscReceptury"]);
                // Example: 10 received, a component amount of 3, and a recipe amount of 2 give 10
                // × 3 / 2 = 15. A recipe amount of 0 gives 0, but the item still gets a row.
                decimal ilosc = receptura == 0 ? 0 : Convert.ToDecimal(r["Ilosc"]) * Convert.ToDecimal(r["IloscSkladnika"]) / receptura;
                if (!wiersze.TryGetValue(twrId, out DataRow w))
                {
                    // Positional values follow the column order Kod, Nazwa, Ilość, JM, starting at
                    // 0.
                    w = cel.Rows.Add(r["TwrKod"], r["TwrNazwa"], 0m, r["JM"]);
                    wiersze[twrId] = w;
                }
                // The same component used by two products accumulates. Example: 15 + 4 gives 19.
                w["Ilość"] = (decimal)w["Ilość"] + ilosc;
            }
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvProdukty = new System.Windows.Forms.DataGridView();
            this.dgvSkladniki = new System.Windows.Forms.DataGridView();
            this.lDokument = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProdukty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSkladniki)).BeginInit();
            this.SuspendLayout();
            // 
            // lDokument
            // 
            this.lDokument.Dock = System.Windows.Forms.DockStyle.Top;
            this.lDokument.Name = "lDokument";
            this.lDokument.Size = new System.Drawing.Size(700, 24);
            this.lDokument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dgvProdukty);
            this.splitContainer1.Panel2.Controls.Add(this.dgvSkladniki);
            this.splitContainer1.Size = new System.Drawing.Size(700, 436);
            this.splitContainer1.SplitterDistance = 180;
            // 
            // dgvProdukty, dgvSkladniki
            // 
            foreach (DataGridView dgv in new[] { this.dgvProdukty, this.dgvSkladniki })
            {
                dgv.AllowUserToAddRows = false;
                dgv.AllowUserToDeleteRows = false;
                dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
                dgv.Dock = System.Windows.Forms.DockStyle.Fill;
                dgv.ReadOnly = true;
                dgv.RowHeadersVisible = false;
            }
            this.dgvProdukty.Name = "dgvProdukty";
            this.dgvSkladniki.Name = "dgvSkladniki";
            // 
            // ProdukcjaForm
            // 
            this.ClientSize = new System.Drawing.Size(700, 460);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.lDokument);
            this.Name = "ProdukcjaForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Rozliczenie Produkcji";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvProdukty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSkladniki)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
