/*
 * Shows a product list loaded through a typed dataset and lets the user filter it and pick one or
 * more rows. On load it connects through Program.ERP, passes the caller's ListType into the
 * dataset and fills the Towary table, which reaches the grid through towaryBindingSource. Typing
 * or toggling the checkbox rebuilds one filter string on that binding source, and row colours are
 * set while cells are formatted. The button copies the selected rows into the public fields and
 * closes the form, so the caller reads wybrany and wybrane after the form has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace optimaEdi
{
    public class WybierzTowarModal : Form
    {
        /// <summary>
        /// Set by the button to the row at SelectedRows[0]; if nothing is selected it keeps its
        /// previous value, which is null on a fresh form.
        /// </summary>
        public dsTowaryProdModal.TowaryRow wybrany;
        public List<dsTowaryProdModal.TowaryRow> wybrane;
        /// <summary>
        /// Must be set before the form loads, because Load copies it into the dataset's TypList
        /// before rows are fetched.
        /// </summary>
        public dsTowaryProdModal.TypListyType ListType;

        private IContainer components;
        private SplitContainer splitContainer1;
        private DataGridView dataGridView1;
        private TextBox textBox1;
        private dsTowaryProdModal dsTowaryProdModal1;
        private DataGridViewTextBoxColumn twrIdDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn twrKodDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn twrNazwaDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn drobnicaDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn stanMGDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn stanPRDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn cenaDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn grupaDataGridViewTextBoxColumn;
        private BindingSource towaryBindingSource;
        private Button bWybierz;
        private CheckBox cbNiezerowe;

        public WybierzTowarModal()
        {
            InitializeComponent();
        }

        private void WybierzTowarModal_Load(object sender, EventArgs e)
        {
            Program.ERP.PolaczSql();
            dsTowaryProdModal1.TypList = ListType;
            dsTowaryProdModal1.GetTowary();

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            refreshFilter();
        }

        private void bWybierz_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selected row, SelectedRows[0] throws before wybrane is created, the
                // empty catch hides it, and neither field changes.
                wybrany = (dsTowaryProdModal.TowaryRow)((DataRowView)dataGridView1.SelectedRows[0].DataBoundItem).Row;
                wybrane = new List<dsTowaryProdModal.TowaryRow>();
                for (Int32 i = 0; i < dataGridView1.SelectedRows.Count; i++)
                {
                    wybrane.Add((dsTowaryProdModal.TowaryRow)((DataRowView)dataGridView1.SelectedRows[i].DataBoundItem).Row);
                }
            }
            catch { }
            // The form closes whether or not the rows were read.
            Close();
        }

        private void cbNiezerowe_CheckedChanged(object sender, EventArgs e)
        {
            refreshFilter();
        }
        /// <summary>
        /// For example, with the checkbox on and text A%b the filter becomes "(StanPR &lt;&gt;0 OR
        /// StanMG&lt;&gt;0) AND (TwrKod Like 'A[%]b%' OR TwrNazwa Like '%A[%]b%')": codes match by
        /// prefix, names anywhere.
        /// </summary>
        public void refreshFilter()
        {
            String warunek = "";
            if (cbNiezerowe.Checked)
            {
                warunek = "(StanPR <>0 OR StanMG<>0)";
            }
            String filtr = textBox1.Text;
            if (!String.IsNullOrEmpty(filtr))
            {
                if (warunek != "")
                    warunek += " AND ";
                String wzorzec = escapeLike(filtr);
                warunek += "(TwrKod Like '" + wzorzec + "%' OR TwrNazwa Like '%" + wzorzec + "%')";
            }
            // An empty string clears the filter, so every row shows again.
            towaryBindingSource.Filter = warunek;
        }

        /// <summary>
        /// Wraps the DataColumn LIKE wildcards and brackets in [ ] so they match literally, and
        /// doubles single quotes so the text cannot end the quoted literal.
        /// </summary>
        private static String escapeLike(String value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Column header cells are formatted with row index -1 and have no row to style.
            if (e.RowIndex < 0) return;
            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            try
            {
                // Any exception from the cast or from reading a typed column is swallowed, and
                // that row is left unstyled.
                optimaEdi.dsTowaryProdModal.TowaryRow r = (optimaEdi.dsTowaryProdModal.TowaryRow)((System.Data.DataRowView)row.DataBoundItem).Row;
                if (r.Drobnica > 0)
                {
                    // Both colours can apply to one row; they are set on the row's
                    // DefaultCellStyle and are not reset here.
                    row.DefaultCellStyle.ForeColor = Color.BlueViolet;
                }
                if (r.StanMG == 0 && r.StanPR == 0)
                {
                    row.DefaultCellStyle.BackColor = Color.LightGray;
                }
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 30-pixel fixed top panel holds the filter box, checkbox and button,
        /// and the lower panel holds a read-only, full-row-select grid bound to Towary, with the
        /// TwrId and Grupa columns hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.bWybierz = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.twrIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrNazwaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.drobnicaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stanMGDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stanPRDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cenaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grupaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.towaryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dsTowaryProdModal1 = new optimaEdi.dsTowaryProdModal();
            this.cbNiezerowe = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.towaryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsTowaryProdModal1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.cbNiezerowe);
            this.splitContainer1.Panel1.Controls.Add(this.bWybierz);
            this.splitContainer1.Panel1.Controls.Add(this.textBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new System.Drawing.Size(1011, 524);
            this.splitContainer1.SplitterDistance = 30;
            this.splitContainer1.TabIndex = 0;
            // 
            // bWybierz
            // 
            this.bWybierz.Location = new System.Drawing.Point(842, 5);
            this.bWybierz.Name = "bWybierz";
            this.bWybierz.Size = new System.Drawing.Size(166, 23);
            this.bWybierz.TabIndex = 1;
            this.bWybierz.Text = "Wybierz Towar";
            this.bWybierz.UseVisualStyleBackColor = true;
            this.bWybierz.Click += new System.EventHandler(this.bWybierz_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 5);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(708, 22);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.twrIdDataGridViewTextBoxColumn,
            this.twrKodDataGridViewTextBoxColumn,
            this.twrNazwaDataGridViewTextBoxColumn,
            this.drobnicaDataGridViewTextBoxColumn,
            this.stanMGDataGridViewTextBoxColumn,
            this.stanPRDataGridViewTextBoxColumn,
            this.cenaDataGridViewTextBoxColumn,
            this.grupaDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.towaryBindingSource;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(1011, 490);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            // 
            // twrIdDataGridViewTextBoxColumn
            // 
            this.twrIdDataGridViewTextBoxColumn.DataPropertyName = "TwrId";
            this.twrIdDataGridViewTextBoxColumn.HeaderText = "TwrId";
            this.twrIdDataGridViewTextBoxColumn.Name = "twrIdDataGridViewTextBoxColumn";
            this.twrIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.twrIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // twrKodDataGridViewTextBoxColumn
            // 
            this.twrKodDataGridViewTextBoxColumn.DataPropertyName = "TwrKod";
            this.twrKodDataGridViewTextBoxColumn.HeaderText = "TwrKod";
            this.twrKodDataGridViewTextBoxColumn.Name = "twrKodDataGridViewTextBoxColumn";
            this.twrKodDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // twrNazwaDataGridViewTextBoxColumn
            // 
            this.twrNazwaDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.twrNazwaDataGridViewTextBoxColumn.DataPropertyName = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.HeaderText = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.Name = "twrNazwaDataGridViewTextBoxColumn";
            this.twrNazwaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // drobnicaDataGridViewTextBoxColumn
            // 
            this.drobnicaDataGridViewTextBoxColumn.DataPropertyName = "Drobnica";
            this.drobnicaDataGridViewTextBoxColumn.HeaderText = "Drobnica";
            this.drobnicaDataGridViewTextBoxColumn.Name = "drobnicaDataGridViewTextBoxColumn";
            this.drobnicaDataGridViewTextBoxColumn.ReadOnly = true;
            this.drobnicaDataGridViewTextBoxColumn.Width = 30;
            // 
            // stanMGDataGridViewTextBoxColumn
            // 
            this.stanMGDataGridViewTextBoxColumn.DataPropertyName = "StanMG";
            this.stanMGDataGridViewTextBoxColumn.HeaderText = "StanMG";
            this.stanMGDataGridViewTextBoxColumn.Name = "stanMGDataGridViewTextBoxColumn";
            this.stanMGDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // stanPRDataGridViewTextBoxColumn
            // 
            this.stanPRDataGridViewTextBoxColumn.DataPropertyName = "StanPR";
            this.stanPRDataGridViewTextBoxColumn.HeaderText = "StanPR";
            this.stanPRDataGridViewTextBoxColumn.Name = "stanPRDataGridViewTextBoxColumn";
            this.stanPRDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // cenaDataGridViewTextBoxColumn
            // 
            this.cenaDataGridViewTextBoxColumn.DataPropertyName = "Cena";
            this.cenaDataGridViewTextBoxColumn.HeaderText = "Cena";
            this.cenaDataGridViewTextBoxColumn.Name = "cenaDataGridViewTextBoxColumn";
            this.cenaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // grupaDataGridViewTextBoxColumn
            // 
            this.grupaDataGridViewTextBoxColumn.DataPropertyName = "Grupa";
            this.grupaDataGridViewTextBoxColumn.HeaderText = "Grupa";
            this.grupaDataGridViewTextBoxColumn.Name = "grupaDataGridViewTextBoxColumn";
            this.grupaDataGridViewTextBoxColumn.ReadOnly = true;
            this.grupaDataGridViewTextBoxColumn.Visible = false;
            // 
            // towaryBindingSource
            // 
            this.towaryBindingSource.DataMember = "Towary";
            this.towaryBindingSource.DataSource = this.dsTowaryProdModal1;
            // 
            // dsTowaryProdModal1
            // 
            this.dsTowaryProdModal1.DataSetName = "dsTowaryProdModal";
            this.dsTowaryProdModal1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // cbNiezerowe
            // 
            this.cbNiezerowe.AutoSize = true;
            this.cbNiezerowe.Location = new System.Drawing.Point(726, 6);
            this.cbNiezerowe.Name = "cbNiezerowe";
            this.cbNiezerowe.Size = new System.Drawing.Size(96, 21);
            this.cbNiezerowe.TabIndex = 2;
            this.cbNiezerowe.Text = "Niezerowe";
            this.cbNiezerowe.UseVisualStyleBackColor = true;
            this.cbNiezerowe.CheckedChanged += new System.EventHandler(this.cbNiezerowe_CheckedChanged);
            // 
            // WybierzTowarModal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1011, 524);
            this.Controls.Add(this.splitContainer1);
            this.Name = "WybierzTowarModal";
            this.Text = "WybierzTowarModal";
            this.Load += new System.EventHandler(this.WybierzTowarModal_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.towaryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsTowaryProdModal1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
