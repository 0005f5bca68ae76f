/*
 * Lets the user browse, and edit in place, the non-empty tables of a caller-supplied dsDokument,
 * switching between them with the combo box, and reports confirmation through zapisz.
 */
using System;
using System.Windows.Forms;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>
    /// Podgląd dokumentu przed zapisem: tabele dsDokument1; Zapisz ustawia zapisz i zamyka okno.
    /// </summary>
    public class dokForm : Form
    {
        public dsDokument dsDokument1;
        public bool zapisz;
        readonly DataGridView siatka = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        readonly ComboBox tabele = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Button bZapisz = new Button { Text = "Zapisz", Dock = DockStyle.Bottom };

        public dokForm()
        {
            Text = "Dokument";
            Width = 800;
            Height = 500;
            Controls.Add(siatka);
            Controls.Add(tabele);
            Controls.Add(bZapisz);
            bZapisz.Click += (s, e) => { zapisz = true; Close(); };
            // DataMember selects a table inside the DataSet bound in OnShown; grid edits go
            // straight into that table.
            tabele.SelectedIndexChanged += (s, e) => siatka.DataMember = (string)tabele.SelectedItem;
        }

        protected override void OnShown(EventArgs e)
        {
            // State is rebuilt on every showing, so a reused form starts unconfirmed and lists the
            // tables as they are at that moment.
            zapisz = false;
            tabele.Items.Clear();
            siatka.DataSource = dsDokument1;
            foreach (System.Data.DataTable t in dsDokument1.Tables)
                if (t.Rows.Count > 0) tabele.Items.Add(t.TableName);
            // Setting SelectedIndex raises SelectedIndexChanged, which binds the first listed
            // table. If every table is empty, nothing is selected.
            if (tabele.Items.Count > 0) tabele.SelectedIndex = 0;
            base.OnShown(e);
        }
    }
}
