/*
 * Builds a per-account list of debit and credit turnover for a chosen date range by summing entry
 * amounts from the ERP database. The query runs on Load and again on each Pokaż click, reading
 * both pickers at that moment. Each run binds a fresh DataTable to the grid. dtOd starts on the
 * first day of the current month, and dtDo keeps its picker default.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>
    /// Zestawienie obrotów i sald kont za okres: dekrety ERP (CDN.DekretyNag/DekretyElem) z datą operacji w okresie,
    /// na każde konto (CDN.Konta) obroty Wn, Ma i saldo (Wn - Ma).
    /// </summary>
    public class ZestawienieKsiegoweForm : Form
    {
        private DateTimePicker dtOd;
        private DateTimePicker dtDo;
        private Button bPokaz;
        private DataGridView grid;
        private FlowLayoutPanel panel;

        public ZestawienieKsiegoweForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.dtOd = new DateTimePicker();
            this.dtDo = new DateTimePicker();
            this.bPokaz = new Button();
            this.grid = new DataGridView();
            this.SuspendLayout();
            this.panel.Dock = DockStyle.Top;
            this.panel.Height = 32;
            this.dtOd.Format = DateTimePickerFormat.Short;
            this.dtOd.Name = "dtOd";
            this.dtOd.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            this.dtDo.Format = DateTimePickerFormat.Short;
            this.dtDo.Name = "dtDo";
            this.bPokaz.Name = "bPokaz";
            this.bPokaz.Text = "Pokaż";
            this.bPokaz.Click += (s, e) => pokaz();
            this.panel.Controls.Add(this.dtOd);
            this.panel.Controls.Add(this.dtDo);
            this.panel.Controls.Add(this.bPokaz);
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.AllowUserToAddRows = false;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel);
            this.Name = "ZestawienieKsiegoweForm";
            this.Text = "Zestawienie księgowe - obroty i salda kont";
            this.Load += (s, e) => pokaz();
            this.ResumeLayout(false);
        }

        private void pokaz()
        {
            // Each entry element joins every account it touches once. For example, 100 with Wn on
            // account A and Ma on account B adds 100 to A's ObrotyWn (saldo +100) and 100 to B's
            // ObrotyMa (saldo -100). Accounts with no entries in the range do not appear.
            var cmd = new SqlCommand("select k.Acc_Numer as Konto, k.Acc_Nazwa as Nazwa,"
                + " sum(case when e.DeE_KontoWn = k.Acc_AccId then e.DeE_Kwota else 0 end) as ObrotyWn,"
                + " sum(case when e.DeE_KontoMa = k.Acc_AccId then e.DeE_Kwota else 0 end) as ObrotyMa,"
                + " sum(case when e.DeE_KontoWn = k.Acc_AccId then e.DeE_Kwota else 0 end)"
                + " - sum(case when e.DeE_KontoMa = k.Acc_AccId then e.DeE_Kwota else 0 end) as Saldo"
                + " from CDN.Konta k join CDN.DekretyElem e on e.DeE_KontoWn = k.Acc_AccId or e.DeE_KontoMa = k.Acc_AccId"
                + " join CDN.DekretyNag n on n.DeN_DeNId = e.DeE_DeNId"
                + " where n.DeN_DataOpe >= @od and n.DeN_DataOpe < @do"
                + " group by k.Acc_Numer, k.Acc_Nazwa order by k.Acc_Numer", Erp.conn);
            cmd.Parameters.AddWithValue("@od", dtOd.Value.Date);
            // The upper bound is exclusive and set to midnight after the dtDo day, so entries
            // carrying a time during the last day are still included.
            cmd.Parameters.AddWithValue("@do", dtDo.Value.Date.AddDays(1));
            var tabela = new DataTable();
            tabela.Columns.Add("Konto");
            tabela.Columns.Add("Nazwa");
            // The amount columns are declared as decimal beforehand, so if the query fails the
            // grid still shows the empty columns while the error is only logged.
            foreach (string kolumna in new[] { "ObrotyWn", "ObrotyMa", "Saldo" })
                tabela.Columns.Add(kolumna, typeof(decimal));
            try
            {
                using (var da = new SqlDataAdapter(cmd)) da.Fill(tabela);
            }
            catch (Exception ex)
            {
                Log.LogAdd("Zestawienie księgowe: " + ex.Message, 4);
            }
            grid.DataSource = tabela;
        }
    }
}
