namespace optimaEdi
{
    partial class PlanForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlanForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.wysylkiDGV1 = new optimaEdi.WysylkiDGV();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zaznaczWierszToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zaznaczKolumnęToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sumujToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.label4 = new System.Windows.Forms.Label();
            this.cbGrupProd = new System.Windows.Forms.ComboBox();
            this.grupaProdBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dsPlanowanie1 = new optimaEdi.dsPlanowanie();
            this.bEksportToExcel = new System.Windows.Forms.Button();
            this.cbSumowanie = new System.Windows.Forms.CheckBox();
            this.bPW = new System.Windows.Forms.Button();
            this.cbMag = new System.Windows.Forms.ComboBox();
            this.magazynyBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.cbGrupa = new System.Windows.Forms.ComboBox();
            this.kntGrupaBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.lcurFiltr = new System.Windows.Forms.LinkLabel();
            this.bPokazWszystkie = new System.Windows.Forms.Button();
            this.cbOdb = new System.Windows.Forms.ComboBox();
            this.kontrahenciBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.labodb = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.elemIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MagId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MagKod = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.KntGrupa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dokIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dokNumerDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.kntIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.kntKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrNazwaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrJMDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.iloscDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pozycjePlanuBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wysylkiDGV1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grupaProdBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsPlanowanie1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.magazynyBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kntGrupaBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kontrahenciBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pozycjePlanuBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.wysylkiDGV1);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel1_Paint);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(834, 388);
            this.splitContainer1.SplitterDistance = 242;
            this.splitContainer1.TabIndex = 0;
            // 
            // wysylkiDGV1
            // 
            this.wysylkiDGV1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.wysylkiDGV1.ContextMenuStrip = this.contextMenuStrip1;
            this.wysylkiDGV1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wysylkiDGV1.Location = new System.Drawing.Point(0, 0);
            this.wysylkiDGV1.Name = "wysylkiDGV1";
            this.wysylkiDGV1.Obliczenia = false;
            this.wysylkiDGV1.Plan = null;
            this.wysylkiDGV1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.wysylkiDGV1.Size = new System.Drawing.Size(834, 242);
            this.wysylkiDGV1.Sumowanie = false;
            this.wysylkiDGV1.TabIndex = 0;
            this.wysylkiDGV1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.wysylkiDGV1_CellContentClick);
            this.wysylkiDGV1.SelectionChanged += new System.EventHandler(this.wysylkiDGV1_SelectionChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zaznaczWierszToolStripMenuItem,
            this.zaznaczKolumnęToolStripMenuItem,
            this.toolStripSeparator1,
            this.sumujToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(168, 76);
            // 
            // zaznaczWierszToolStripMenuItem
            // 
            this.zaznaczWierszToolStripMenuItem.Name = "zaznaczWierszToolStripMenuItem";
            this.zaznaczWierszToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.zaznaczWierszToolStripMenuItem.Text = "Zaznacz Wiersz";
            this.zaznaczWierszToolStripMenuItem.Click += new System.EventHandler(this.zaznaczWierszToolStripMenuItem_Click);
            // 
            // zaznaczKolumnęToolStripMenuItem
            // 
            this.zaznaczKolumnęToolStripMenuItem.Name = "zaznaczKolumnęToolStripMenuItem";
            this.zaznaczKolumnęToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.zaznaczKolumnęToolStripMenuItem.Text = "Zaznacz Kolumnę";
            this.zaznaczKolumnęToolStripMenuItem.Click += new System.EventHandler(this.zaznaczKolumnęToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(164, 6);
            // 
            // sumujToolStripMenuItem
            // 
            this.sumujToolStripMenuItem.Name = "sumujToolStripMenuItem";
            this.sumujToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.sumujToolStripMenuItem.Text = "Sumuj";
            this.sumujToolStripMenuItem.Click += new System.EventHandler(this.sumujToolStripMenuItem_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.label4);
            this.splitContainer2.Panel1.Controls.Add(this.cbGrupProd);
            this.splitContainer2.Panel1.Controls.Add(this.bEksportToExcel);
            this.splitContainer2.Panel1.Controls.Add(this.cbSumowanie);
            this.splitContainer2.Panel1.Controls.Add(this.bPW);
            this.splitContainer2.Panel1.Controls.Add(this.cbMag);
            this.splitContainer2.Panel1.Controls.Add(this.label2);
            this.splitContainer2.Panel1.Controls.Add(this.cbGrupa);
            this.splitContainer2.Panel1.Controls.Add(this.label1);
            this.splitContainer2.Panel1.Controls.Add(this.lcurFiltr);
            this.splitContainer2.Panel1.Controls.Add(this.bPokazWszystkie);
            this.splitContainer2.Panel1.Controls.Add(this.cbOdb);
            this.splitContainer2.Panel1.Controls.Add(this.labodb);
            this.splitContainer2.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer2.Size = new System.Drawing.Size(834, 142);
            this.splitContainer2.SplitterDistance = 281;
            this.splitContainer2.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 59);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 28);
            this.label4.TabIndex = 14;
            this.label4.Text = "Grupa Prod.";
            // 
            // cbGrupProd
            // 
            this.cbGrupProd.DataSource = this.grupaProdBindingSource;
            this.cbGrupProd.DisplayMember = "Grupa";
            this.cbGrupProd.FormattingEnabled = true;
            this.cbGrupProd.Location = new System.Drawing.Point(68, 61);
            this.cbGrupProd.Name = "cbGrupProd";
            this.cbGrupProd.Size = new System.Drawing.Size(151, 21);
            this.cbGrupProd.TabIndex = 13;
            this.cbGrupProd.ValueMember = "Grupa";
            this.cbGrupProd.SelectedIndexChanged += new System.EventHandler(this.cbGrupProd_SelectedIndexChanged);
            // 
            // grupaProdBindingSource
            // 
            this.grupaProdBindingSource.DataMember = "GrupaProd";
            this.grupaProdBindingSource.DataSource = this.dsPlanowanie1;
            // 
            // dsPlanowanie1
            // 
            this.dsPlanowanie1.DataSetName = "dsPlanowanie";
            this.dsPlanowanie1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // bEksportToExcel
            // 
            this.bEksportToExcel.Image = global::optimaEdi.Properties.Resources.excel_icon1;
            this.bEksportToExcel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bEksportToExcel.Location = new System.Drawing.Point(224, 59);
            this.bEksportToExcel.Name = "bEksportToExcel";
            this.bEksportToExcel.Size = new System.Drawing.Size(54, 53);
            this.bEksportToExcel.TabIndex = 11;
            this.bEksportToExcel.Text = "Eksport Do Excela";
            this.bEksportToExcel.UseVisualStyleBackColor = true;
            this.bEksportToExcel.Click += new System.EventHandler(this.bEksportToExcel_Click);
            // 
            // cbSumowanie
            // 
            this.cbSumowanie.AutoSize = true;
            this.cbSumowanie.Location = new System.Drawing.Point(223, 116);
            this.cbSumowanie.Name = "cbSumowanie";
            this.cbSumowanie.Size = new System.Drawing.Size(55, 17);
            this.cbSumowanie.TabIndex = 10;
            this.cbSumowanie.Text = "Sumuj";
            this.cbSumowanie.UseVisualStyleBackColor = true;
            this.cbSumowanie.CheckedChanged += new System.EventHandler(this.cbSumowanie_CheckedChanged);
            // 
            // bPW
            // 
            this.bPW.Image = ((System.Drawing.Image)(resources.GetObject("bPW.Image")));
            this.bPW.Location = new System.Drawing.Point(225, 3);
            this.bPW.Name = "bPW";
            this.bPW.Size = new System.Drawing.Size(53, 23);
            this.bPW.TabIndex = 9;
            this.bPW.Text = "Import";
            this.bPW.UseVisualStyleBackColor = true;
            this.bPW.Click += new System.EventHandler(this.bPW_Click);
            // 
            // cbMag
            // 
            this.cbMag.DataSource = this.magazynyBindingSource;
            this.cbMag.DisplayMember = "Kod";
            this.cbMag.FormattingEnabled = true;
            this.cbMag.Location = new System.Drawing.Point(68, 90);
            this.cbMag.Name = "cbMag";
            this.cbMag.Size = new System.Drawing.Size(151, 21);
            this.cbMag.TabIndex = 8;
            this.cbMag.ValueMember = "Id";
            this.cbMag.SelectedIndexChanged += new System.EventHandler(this.cbMag_SelectedIndexChanged);
            // 
            // magazynyBindingSource
            // 
            this.magazynyBindingSource.DataMember = "Magazyny";
            this.magazynyBindingSource.DataSource = this.dsPlanowanie1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Magazyn";
            // 
            // cbGrupa
            // 
            this.cbGrupa.DataSource = this.kntGrupaBindingSource;
            this.cbGrupa.DisplayMember = "Kod";
            this.cbGrupa.FormattingEnabled = true;
            this.cbGrupa.Location = new System.Drawing.Point(68, 27);
            this.cbGrupa.Name = "cbGrupa";
            this.cbGrupa.Size = new System.Drawing.Size(151, 21);
            this.cbGrupa.TabIndex = 6;
            this.cbGrupa.ValueMember = "Id";
            this.cbGrupa.SelectedIndexChanged += new System.EventHandler(this.cbGrupa_SelectedIndexChanged);
            // 
            // kntGrupaBindingSource
            // 
            this.kntGrupaBindingSource.DataMember = "KntGrupa";
            this.kntGrupaBindingSource.DataSource = this.dsPlanowanie1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 28);
            this.label1.TabIndex = 5;
            this.label1.Text = "Grupa Knt";
            // 
            // lcurFiltr
            // 
            this.lcurFiltr.AutoSize = true;
            this.lcurFiltr.Location = new System.Drawing.Point(12, 120);
            this.lcurFiltr.Name = "lcurFiltr";
            this.lcurFiltr.Size = new System.Drawing.Size(67, 13);
            this.lcurFiltr.TabIndex = 4;
            this.lcurFiltr.TabStop = true;
            this.lcurFiltr.Text = "Aktualny Filtr";
            this.lcurFiltr.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lcurFiltr_LinkClicked);
            // 
            // bPokazWszystkie
            // 
            this.bPokazWszystkie.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bPokazWszystkie.Location = new System.Drawing.Point(225, 32);
            this.bPokazWszystkie.Name = "bPokazWszystkie";
            this.bPokazWszystkie.Size = new System.Drawing.Size(53, 26);
            this.bPokazWszystkie.TabIndex = 3;
            this.bPokazWszystkie.Text = "Filtruj";
            this.bPokazWszystkie.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.bPokazWszystkie.UseVisualStyleBackColor = true;
            this.bPokazWszystkie.Click += new System.EventHandler(this.bPokazWszystkie_Click);
            // 
            // cbOdb
            // 
            this.cbOdb.DataSource = this.kontrahenciBindingSource;
            this.cbOdb.DisplayMember = "Kod";
            this.cbOdb.FormattingEnabled = true;
            this.cbOdb.Location = new System.Drawing.Point(68, 3);
            this.cbOdb.Name = "cbOdb";
            this.cbOdb.Size = new System.Drawing.Size(151, 21);
            this.cbOdb.TabIndex = 1;
            this.cbOdb.ValueMember = "Id";
            this.cbOdb.SelectedIndexChanged += new System.EventHandler(this.cbOdb_SelectedIndexChanged);
            // 
            // kontrahenciBindingSource
            // 
            this.kontrahenciBindingSource.DataMember = "Kontrahenci";
            this.kontrahenciBindingSource.DataSource = this.dsPlanowanie1;
            // 
            // labodb
            // 
            this.labodb.AutoSize = true;
            this.labodb.Location = new System.Drawing.Point(12, 9);
            this.labodb.Name = "labodb";
            this.labodb.Size = new System.Drawing.Size(50, 13);
            this.labodb.TabIndex = 0;
            this.labodb.Text = "Odbiorca";
            this.labodb.Click += new System.EventHandler(this.labodb_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.elemIdDataGridViewTextBoxColumn,
            this.MagId,
            this.MagKod,
            this.KntGrupa,
            this.dokIdDataGridViewTextBoxColumn,
            this.dataDataGridViewTextBoxColumn,
            this.dokNumerDataGridViewTextBoxColumn,
            this.kntIdDataGridViewTextBoxColumn,
            this.kntKodDataGridViewTextBoxColumn,
            this.twrIdDataGridViewTextBoxColumn,
            this.twrKodDataGridViewTextBoxColumn,
            this.twrNazwaDataGridViewTextBoxColumn,
            this.twrJMDataGridViewTextBoxColumn,
            this.iloscDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.pozycjePlanuBindingSource;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(549, 142);
            this.dataGridView1.TabIndex = 0;
            // 
            // elemIdDataGridViewTextBoxColumn
            // 
            this.elemIdDataGridViewTextBoxColumn.DataPropertyName = "ElemId";
            this.elemIdDataGridViewTextBoxColumn.HeaderText = "ElemId";
            this.elemIdDataGridViewTextBoxColumn.Name = "elemIdDataGridViewTextBoxColumn";
            this.elemIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.elemIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // MagId
            // 
            this.MagId.DataPropertyName = "MagId";
            this.MagId.HeaderText = "MagId";
            this.MagId.Name = "MagId";
            this.MagId.ReadOnly = true;
            this.MagId.Visible = false;
            // 
            // MagKod
            // 
            this.MagKod.DataPropertyName = "MagKod";
            this.MagKod.HeaderText = "MagKod";
            this.MagKod.Name = "MagKod";
            this.MagKod.ReadOnly = true;
            // 
            // KntGrupa
            // 
            this.KntGrupa.DataPropertyName = "KntGrupa";
            this.KntGrupa.HeaderText = "KntGrupa";
            this.KntGrupa.Name = "KntGrupa";
            this.KntGrupa.ReadOnly = true;
            // 
            // dokIdDataGridViewTextBoxColumn
            // 
            this.dokIdDataGridViewTextBoxColumn.DataPropertyName = "DokId";
            this.dokIdDataGridViewTextBoxColumn.HeaderText = "DokId";
            this.dokIdDataGridViewTextBoxColumn.Name = "dokIdDataGridViewTextBoxColumn";
            this.dokIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.dokIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // dataDataGridViewTextBoxColumn
            // 
            this.dataDataGridViewTextBoxColumn.DataPropertyName = "Data";
            this.dataDataGridViewTextBoxColumn.HeaderText = "Data";
            this.dataDataGridViewTextBoxColumn.Name = "dataDataGridViewTextBoxColumn";
            this.dataDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // dokNumerDataGridViewTextBoxColumn
            // 
            this.dokNumerDataGridViewTextBoxColumn.DataPropertyName = "DokNumer";
            this.dokNumerDataGridViewTextBoxColumn.HeaderText = "DokNumer";
            this.dokNumerDataGridViewTextBoxColumn.Name = "dokNumerDataGridViewTextBoxColumn";
            this.dokNumerDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // kntIdDataGridViewTextBoxColumn
            // 
            this.kntIdDataGridViewTextBoxColumn.DataPropertyName = "KntId";
            this.kntIdDataGridViewTextBoxColumn.HeaderText = "KntId";
            this.kntIdDataGridViewTextBoxColumn.Name = "kntIdDataGridViewTextBoxColumn";
            this.kntIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.kntIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // kntKodDataGridViewTextBoxColumn
            // 
            this.kntKodDataGridViewTextBoxColumn.DataPropertyName = "KntKod";
            this.kntKodDataGridViewTextBoxColumn.HeaderText = "KntKod";
            this.kntKodDataGridViewTextBoxColumn.Name = "kntKodDataGridViewTextBoxColumn";
            this.kntKodDataGridViewTextBoxColumn.ReadOnly = true;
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
            this.twrNazwaDataGridViewTextBoxColumn.DataPropertyName = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.HeaderText = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.Name = "twrNazwaDataGridViewTextBoxColumn";
            this.twrNazwaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // twrJMDataGridViewTextBoxColumn
            // 
            this.twrJMDataGridViewTextBoxColumn.DataPropertyName = "TwrJM";
            this.twrJMDataGridViewTextBoxColumn.HeaderText = "TwrJM";
            this.twrJMDataGridViewTextBoxColumn.Name = "twrJMDataGridViewTextBoxColumn";
            this.twrJMDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // iloscDataGridViewTextBoxColumn
            // 
            this.iloscDataGridViewTextBoxColumn.DataPropertyName = "Ilosc";
            this.iloscDataGridViewTextBoxColumn.HeaderText = "Ilosc";
            this.iloscDataGridViewTextBoxColumn.Name = "iloscDataGridViewTextBoxColumn";
            this.iloscDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // pozycjePlanuBindingSource
            // 
            this.pozycjePlanuBindingSource.DataMember = "PozycjePlanu";
            this.pozycjePlanuBindingSource.DataSource = this.dsPlanowanie1;
            // 
            // PlanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 388);
            this.Controls.Add(this.splitContainer1);
            this.Name = "PlanForm";
            this.Text = "Planowanie Produkcji";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.PlanForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wysylkiDGV1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grupaProdBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsPlanowanie1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.magazynyBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kntGrupaBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kontrahenciBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pozycjePlanuBindingSource)).EndInit();
            this.pozycjePlanuBindingSource.Sort = "Data";   // po EndInit: Mono nie zna kolumn listy przed EndInit
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ComboBox cbOdb;
        private System.Windows.Forms.Label labodb;
        private System.Windows.Forms.DataGridView dataGridView1;
        private WysylkiDGV wysylkiDGV1;
        public dsPlanowanie dsPlanowanie1;
        private System.Windows.Forms.BindingSource pozycjePlanuBindingSource;
        private System.Windows.Forms.Button bPokazWszystkie;
        private System.Windows.Forms.LinkLabel lcurFiltr;
        private System.Windows.Forms.ComboBox cbMag;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbGrupa;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.BindingSource magazynyBindingSource;
        private System.Windows.Forms.BindingSource kntGrupaBindingSource;
        private System.Windows.Forms.BindingSource kontrahenciBindingSource;
        private System.Windows.Forms.Button bPW;
        private System.Windows.Forms.DataGridViewTextBoxColumn elemIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn MagId;
        private System.Windows.Forms.DataGridViewTextBoxColumn MagKod;
        private System.Windows.Forms.DataGridViewTextBoxColumn KntGrupa;
        private System.Windows.Forms.DataGridViewTextBoxColumn dokIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dokNumerDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn kntIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn kntKodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrKodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrNazwaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrJMDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn iloscDataGridViewTextBoxColumn;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zaznaczWierszToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zaznaczKolumnęToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem sumujToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbSumowanie;
        private System.Windows.Forms.Button bEksportToExcel;
        private System.Windows.Forms.ComboBox cbGrupProd;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.BindingSource grupaProdBindingSource;
    }
}
