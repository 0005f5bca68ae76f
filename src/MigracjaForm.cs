/*
 * Lets the user edit four SQL queries and run an import for each through the dsMigracja instance.
 * Load fills the boxes from application settings, and every import button saves all four boxes
 * back to settings before calling its import method. So the saved queries reappear in the next
 * session.
 */
using DokumentLibraryCore;
using DokumentLibraryCore.DAO;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class MigracjaForm : Form
    {
        public MigracjaForm()
        {
            InitializeComponent();
        }

        private void bImpKnt_Click(object sender, EventArgs e)
        {
            zapiszQuery();
            dsMigracja1.importKnt(tKntSql.Text);
        }
        private void bImportTwr_Click(object sender, EventArgs e)
        {
            zapiszQuery();
            dsMigracja1.importTowary(tTowarySql.Text, false);
        }

        private void bImpCeny_Click(object sender, EventArgs e)
        {
            zapiszQuery();
            // The product query is passed along with the price query, so both boxes affect a price
            // import.
            dsMigracja1.importCeny(tCenySql.Text,tTowarySql.Text);
        }

        private void bImpStan_Click(object sender, EventArgs e)
        {
            zapiszQuery();
            dsMigracja1.importStany(tStanySql.Text,(int)nudPaczki.Value, (int)nudLp.Value);
        }

        private void MigracjaForm_Load(object sender, EventArgs e)
        {
            tStanySql.Text = Properties.Settings.Default.StanySql;
            tKntSql.Text = Properties.Settings.Default.KntSql;
            tTowarySql.Text = Properties.Settings.Default.TwrSQL;
            tCenySql.Text = Properties.Settings.Default.CenySql;
        }

        /// <summary>
        /// This runs before each import call, so edits persist even if that import throws.
        /// </summary>
        void zapiszQuery()
        {
            Properties.Settings.Default.CenySql = tCenySql.Text;
            Properties.Settings.Default.KntSql = tKntSql.Text;
            Properties.Settings.Default.TwrSQL = tTowarySql.Text;
            Properties.Settings.Default.StanySql = tStanySql.Text;
            Properties.Settings.Default.Save();
        }
    }
}
