namespace optimaEdi
{
    partial class UprawnieniaForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.upSIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.upSOpIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.upSProdIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.operatorKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.operatorNazwaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.producentKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.upsDataWaznosciDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpS_Numer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uprawnieniaBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dsUprawnienia1 = new optimaEdi.dsUprawnienia();
            this.bNowy = new System.Windows.Forms.Button();
            this.tNumer = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.bUsun = new System.Windows.Forms.Button();
            this.bZapisz = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.dtpData = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.cbProducent = new System.Windows.Forms.ComboBox();
            this.producenciBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.cbSerwisant = new System.Windows.Forms.ComboBox();
            this.operatorzyBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uprawnieniaBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsUprawnienia1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.producenciBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.operatorzyBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.bNowy);
            this.splitContainer1.Panel2.Controls.Add(this.tNumer);
            this.splitContainer1.Panel2.Controls.Add(this.label4);
            this.splitContainer1.Panel2.Controls.Add(this.bUsun);
            this.splitContainer1.Panel2.Controls.Add(this.bZapisz);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Panel2.Controls.Add(this.dtpData);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.cbProducent);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.cbSerwisant);
            this.splitContainer1.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel2_Paint);
            this.splitContainer1.Size = new System.Drawing.Size(907, 309);
            this.splitContainer1.SplitterDistance = 629;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.upSIdDataGridViewTextBoxColumn,
            this.upSOpIdDataGridViewTextBoxColumn,
            this.upSProdIdDataGridViewTextBoxColumn,
            this.operatorKodDataGridViewTextBoxColumn,
            this.operatorNazwaDataGridViewTextBoxColumn,
            this.producentKodDataGridViewTextBoxColumn,
            this.upsDataWaznosciDataGridViewTextBoxColumn,
            this.UpS_Numer});
            this.dataGridView1.DataSource = this.uprawnieniaBindingSource;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(629, 309);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // upSIdDataGridViewTextBoxColumn
            // 
            this.upSIdDataGridViewTextBoxColumn.DataPropertyName = "UpS_Id";
            this.upSIdDataGridViewTextBoxColumn.HeaderText = "UpS_Id";
            this.upSIdDataGridViewTextBoxColumn.Name = "upSIdDataGridViewTextBoxColumn";
            this.upSIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.upSIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // upSOpIdDataGridViewTextBoxColumn
            // 
            this.upSOpIdDataGridViewTextBoxColumn.DataPropertyName = "UpS_OpId";
            this.upSOpIdDataGridViewTextBoxColumn.HeaderText = "UpS_OpId";
            this.upSOpIdDataGridViewTextBoxColumn.Name = "upSOpIdDataGridViewTextBoxColumn";
            this.upSOpIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.upSOpIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // upSProdIdDataGridViewTextBoxColumn
            // 
            this.upSProdIdDataGridViewTextBoxColumn.DataPropertyName = "UpS_ProdId";
            this.upSProdIdDataGridViewTextBoxColumn.HeaderText = "UpS_ProdId";
            this.upSProdIdDataGridViewTextBoxColumn.Name = "upSProdIdDataGridViewTextBoxColumn";
            this.upSProdIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.upSProdIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // operatorKodDataGridViewTextBoxColumn
            // 
            this.operatorKodDataGridViewTextBoxColumn.DataPropertyName = "OperatorKod";
            this.operatorKodDataGridViewTextBoxColumn.HeaderText = "OperatorKod";
            this.operatorKodDataGridViewTextBoxColumn.Name = "operatorKodDataGridViewTextBoxColumn";
            this.operatorKodDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // operatorNazwaDataGridViewTextBoxColumn
            // 
            this.operatorNazwaDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.operatorNazwaDataGridViewTextBoxColumn.DataPropertyName = "OperatorNazwa";
            this.operatorNazwaDataGridViewTextBoxColumn.HeaderText = "OperatorNazwa";
            this.operatorNazwaDataGridViewTextBoxColumn.Name = "operatorNazwaDataGridViewTextBoxColumn";
            this.operatorNazwaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // producentKodDataGridViewTextBoxColumn
            // 
            this.producentKodDataGridViewTextBoxColumn.DataPropertyName = "ProducentKod";
            this.producentKodDataGridViewTextBoxColumn.HeaderText = "ProducentKod";
            this.producentKodDataGridViewTextBoxColumn.Name = "producentKodDataGridViewTextBoxColumn";
            this.producentKodDataGridViewTextBoxColumn.ReadOnly = true;
            this.producentKodDataGridViewTextBoxColumn.Width = 150;
            // 
            // upsDataWaznosciDataGridViewTextBoxColumn
            // 
            this.upsDataWaznosciDataGridViewTextBoxColumn.DataPropertyName = "Ups_DataWaznosci";
            this.upsDataWaznosciDataGridViewTextBoxColumn.HeaderText = "Ups_DataWaznosci";
            this.upsDataWaznosciDataGridViewTextBoxColumn.Name = "upsDataWaznosciDataGridViewTextBoxColumn";
            this.upsDataWaznosciDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // UpS_Numer
            // 
            this.UpS_Numer.DataPropertyName = "UpS_Numer";
            this.UpS_Numer.HeaderText = "UpS_Numer";
            this.UpS_Numer.Name = "UpS_Numer";
            this.UpS_Numer.ReadOnly = true;
            this.UpS_Numer.Width = 150;
            // 
            // uprawnieniaBindingSource
            // 
            this.uprawnieniaBindingSource.DataMember = "Uprawnienia";
            this.uprawnieniaBindingSource.DataSource = this.dsUprawnienia1;
            // 
            // dsUprawnienia1
            // 
            this.dsUprawnienia1.DataSetName = "dsUprawnienia";
            this.dsUprawnienia1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // bNowy
            // 
            this.bNowy.Image = global::optimaEdi.Properties.Resources._46;
            this.bNowy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bNowy.Location = new System.Drawing.Point(82, 234);
            this.bNowy.Name = "bNowy";
            this.bNowy.Size = new System.Drawing.Size(74, 23);
            this.bNowy.TabIndex = 10;
            this.bNowy.Text = "Nowy";
            this.bNowy.UseVisualStyleBackColor = true;
            this.bNowy.Click += new System.EventHandler(this.bNowy_Click_1);
            // 
            // tNumer
            // 
            this.tNumer.Location = new System.Drawing.Point(25, 175);
            this.tNumer.Name = "tNumer";
            this.tNumer.Size = new System.Drawing.Size(173, 20);
            this.tNumer.TabIndex = 1;
            this.tNumer.TextChanged += new System.EventHandler(this.tNumer_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 159);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Numer";
            // 
            // bUsun
            // 
            this.bUsun.Image = global::optimaEdi.Properties.Resources._01;
            this.bUsun.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bUsun.Location = new System.Drawing.Point(121, 205);
            this.bUsun.Name = "bUsun";
            this.bUsun.Size = new System.Drawing.Size(77, 23);
            this.bUsun.TabIndex = 8;
            this.bUsun.Text = "Usuń";
            this.bUsun.UseVisualStyleBackColor = true;
            this.bUsun.Click += new System.EventHandler(this.bUsun_Click);
            // 
            // bZapisz
            // 
            this.bZapisz.Image = global::optimaEdi.Properties.Resources._46;
            this.bZapisz.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bZapisz.Location = new System.Drawing.Point(25, 205);
            this.bZapisz.Name = "bZapisz";
            this.bZapisz.Size = new System.Drawing.Size(74, 23);
            this.bZapisz.TabIndex = 6;
            this.bZapisz.Text = "Zapisz";
            this.bZapisz.UseVisualStyleBackColor = true;
            this.bZapisz.Click += new System.EventHandler(this.bZapisz_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Data ważności";
            // 
            // dtpData
            // 
            this.dtpData.Location = new System.Drawing.Point(25, 129);
            this.dtpData.Name = "dtpData";
            this.dtpData.Size = new System.Drawing.Size(173, 20);
            this.dtpData.TabIndex = 4;
            this.dtpData.ValueChanged += new System.EventHandler(this.dtpData_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Producent";
            // 
            // cbProducent
            // 
            this.cbProducent.DataSource = this.producenciBindingSource;
            this.cbProducent.DisplayMember = "Kod";
            this.cbProducent.FormattingEnabled = true;
            this.cbProducent.Location = new System.Drawing.Point(23, 85);
            this.cbProducent.Name = "cbProducent";
            this.cbProducent.Size = new System.Drawing.Size(175, 21);
            this.cbProducent.TabIndex = 2;
            this.cbProducent.ValueMember = "Id";
            this.cbProducent.SelectedIndexChanged += new System.EventHandler(this.cbProducent_SelectedIndexChanged);
            // 
            // producenciBindingSource
            // 
            this.producenciBindingSource.DataMember = "Producenci";
            this.producenciBindingSource.DataSource = this.dsUprawnienia1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Serwisant";
            // 
            // cbSerwisant
            // 
            this.cbSerwisant.DataSource = this.operatorzyBindingSource;
            this.cbSerwisant.DisplayMember = "Nazwa";
            this.cbSerwisant.FormattingEnabled = true;
            this.cbSerwisant.Location = new System.Drawing.Point(23, 39);
            this.cbSerwisant.Name = "cbSerwisant";
            this.cbSerwisant.Size = new System.Drawing.Size(175, 21);
            this.cbSerwisant.TabIndex = 0;
            this.cbSerwisant.ValueMember = "Id";
            this.cbSerwisant.SelectedIndexChanged += new System.EventHandler(this.cbSerwisant_SelectedIndexChanged);
            // 
            // operatorzyBindingSource
            // 
            this.operatorzyBindingSource.DataMember = "Operatorzy";
            this.operatorzyBindingSource.DataSource = this.dsUprawnienia1;
            // 
            // UprawnieniaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(907, 309);
            this.Controls.Add(this.splitContainer1);
            this.Name = "UprawnieniaForm";
            this.Text = "Uprawnienia Serwisantów";
            this.Load += new System.EventHandler(this.UprawnieniaForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uprawnieniaBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsUprawnienia1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.producenciBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.operatorzyBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private dsUprawnienia dsUprawnienia1;
        private System.Windows.Forms.BindingSource uprawnieniaBindingSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dtpData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbProducent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbSerwisant;
        private System.Windows.Forms.Button bZapisz;
        private System.Windows.Forms.Button bUsun;
        private System.Windows.Forms.TextBox tNumer;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.BindingSource producenciBindingSource;
        private System.Windows.Forms.BindingSource operatorzyBindingSource;
        private System.Windows.Forms.Button bNowy;
        private System.Windows.Forms.DataGridViewTextBoxColumn upSIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn upSOpIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn upSProdIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn operatorKodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn operatorNazwaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn producentKodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn upsDataWaznosciDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpS_Numer;
    }
}
