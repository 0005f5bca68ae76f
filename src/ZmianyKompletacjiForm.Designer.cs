namespace optimaEdi
{
    partial class ZmianyKompletacjiForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dsTowaryProdModal1 = new optimaEdi.dsTowaryProdModal();
            this.towaryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.twrIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrKodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrNazwaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.drobnicaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stanMGDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stanPRDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cenaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grupaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrTypDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.twrProduktDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bWybierzProdukt = new System.Windows.Forms.Button();
            this.bTowar = new System.Windows.Forms.Button();
            this.bWykonaj = new System.Windows.Forms.Button();
            this.tTwrName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rUsun = new System.Windows.Forms.RadioButton();
            this.rZamien = new System.Windows.Forms.RadioButton();
            this.tTwrName2 = new System.Windows.Forms.TextBox();
            this.bTowar2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsTowaryProdModal1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.towaryBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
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
            this.grupaDataGridViewTextBoxColumn,
            this.twrTypDataGridViewTextBoxColumn,
            this.twrProduktDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.towaryBindingSource;
            this.dataGridView1.Location = new System.Drawing.Point(12, 124);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(979, 345);
            this.dataGridView1.TabIndex = 0;
            // 
            // dsTowaryProdModal1
            // 
            this.dsTowaryProdModal1.DataSetName = "dsTowaryProdModal";
            this.dsTowaryProdModal1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // towaryBindingSource
            // 
            this.towaryBindingSource.DataMember = "Towary";
            this.towaryBindingSource.DataSource = this.dsTowaryProdModal1;
            // 
            // twrIdDataGridViewTextBoxColumn
            // 
            this.twrIdDataGridViewTextBoxColumn.DataPropertyName = "TwrId";
            this.twrIdDataGridViewTextBoxColumn.HeaderText = "TwrId";
            this.twrIdDataGridViewTextBoxColumn.Name = "twrIdDataGridViewTextBoxColumn";
            // 
            // twrKodDataGridViewTextBoxColumn
            // 
            this.twrKodDataGridViewTextBoxColumn.DataPropertyName = "TwrKod";
            this.twrKodDataGridViewTextBoxColumn.HeaderText = "TwrKod";
            this.twrKodDataGridViewTextBoxColumn.Name = "twrKodDataGridViewTextBoxColumn";
            this.twrKodDataGridViewTextBoxColumn.Width = 300;
            // 
            // twrNazwaDataGridViewTextBoxColumn
            // 
            this.twrNazwaDataGridViewTextBoxColumn.DataPropertyName = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.HeaderText = "TwrNazwa";
            this.twrNazwaDataGridViewTextBoxColumn.Name = "twrNazwaDataGridViewTextBoxColumn";
            this.twrNazwaDataGridViewTextBoxColumn.Width = 300;
            // 
            // drobnicaDataGridViewTextBoxColumn
            // 
            this.drobnicaDataGridViewTextBoxColumn.DataPropertyName = "Drobnica";
            this.drobnicaDataGridViewTextBoxColumn.HeaderText = "Drobnica";
            this.drobnicaDataGridViewTextBoxColumn.Name = "drobnicaDataGridViewTextBoxColumn";
            // 
            // stanMGDataGridViewTextBoxColumn
            // 
            this.stanMGDataGridViewTextBoxColumn.DataPropertyName = "StanMG";
            this.stanMGDataGridViewTextBoxColumn.HeaderText = "StanMG";
            this.stanMGDataGridViewTextBoxColumn.Name = "stanMGDataGridViewTextBoxColumn";
            // 
            // stanPRDataGridViewTextBoxColumn
            // 
            this.stanPRDataGridViewTextBoxColumn.DataPropertyName = "StanPR";
            this.stanPRDataGridViewTextBoxColumn.HeaderText = "StanPR";
            this.stanPRDataGridViewTextBoxColumn.Name = "stanPRDataGridViewTextBoxColumn";
            // 
            // cenaDataGridViewTextBoxColumn
            // 
            this.cenaDataGridViewTextBoxColumn.DataPropertyName = "Cena";
            this.cenaDataGridViewTextBoxColumn.HeaderText = "Cena";
            this.cenaDataGridViewTextBoxColumn.Name = "cenaDataGridViewTextBoxColumn";
            // 
            // grupaDataGridViewTextBoxColumn
            // 
            this.grupaDataGridViewTextBoxColumn.DataPropertyName = "Grupa";
            this.grupaDataGridViewTextBoxColumn.HeaderText = "Grupa";
            this.grupaDataGridViewTextBoxColumn.Name = "grupaDataGridViewTextBoxColumn";
            // 
            // twrTypDataGridViewTextBoxColumn
            // 
            this.twrTypDataGridViewTextBoxColumn.DataPropertyName = "Twr_Typ";
            this.twrTypDataGridViewTextBoxColumn.HeaderText = "Twr_Typ";
            this.twrTypDataGridViewTextBoxColumn.Name = "twrTypDataGridViewTextBoxColumn";
            // 
            // twrProduktDataGridViewTextBoxColumn
            // 
            this.twrProduktDataGridViewTextBoxColumn.DataPropertyName = "Twr_Produkt";
            this.twrProduktDataGridViewTextBoxColumn.HeaderText = "Twr_Produkt";
            this.twrProduktDataGridViewTextBoxColumn.Name = "twrProduktDataGridViewTextBoxColumn";
            // 
            // bWybierzProdukt
            // 
            this.bWybierzProdukt.Location = new System.Drawing.Point(205, 88);
            this.bWybierzProdukt.Name = "bWybierzProdukt";
            this.bWybierzProdukt.Size = new System.Drawing.Size(176, 30);
            this.bWybierzProdukt.TabIndex = 1;
            this.bWybierzProdukt.Text = "Wybierz Produkty";
            this.bWybierzProdukt.UseVisualStyleBackColor = true;
            this.bWybierzProdukt.Click += new System.EventHandler(this.bWybierzProdukt_Click);
            // 
            // bTowar
            // 
            this.bTowar.Location = new System.Drawing.Point(12, 12);
            this.bTowar.Name = "bTowar";
            this.bTowar.Size = new System.Drawing.Size(187, 27);
            this.bTowar.TabIndex = 2;
            this.bTowar.Text = "Towar";
            this.bTowar.UseVisualStyleBackColor = true;
            this.bTowar.Click += new System.EventHandler(this.bTowar_Click);
            // 
            // bWykonaj
            // 
            this.bWykonaj.Location = new System.Drawing.Point(870, 81);
            this.bWykonaj.Name = "bWykonaj";
            this.bWykonaj.Size = new System.Drawing.Size(121, 30);
            this.bWykonaj.TabIndex = 3;
            this.bWykonaj.Text = "Wykonaj";
            this.bWykonaj.UseVisualStyleBackColor = true;
            this.bWykonaj.Click += new System.EventHandler(this.bWykonaj_Click);
            // 
            // tTwrName
            // 
            this.tTwrName.Enabled = false;
            this.tTwrName.Location = new System.Drawing.Point(205, 14);
            this.tTwrName.Name = "tTwrName";
            this.tTwrName.Size = new System.Drawing.Size(786, 22);
            this.tTwrName.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rZamien);
            this.groupBox1.Controls.Add(this.rUsun);
            this.groupBox1.Location = new System.Drawing.Point(12, 45);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(185, 53);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Akcja";
            // 
            // rUsun
            // 
            this.rUsun.AutoSize = true;
            this.rUsun.Location = new System.Drawing.Point(6, 21);
            this.rUsun.Name = "rUsun";
            this.rUsun.Size = new System.Drawing.Size(62, 21);
            this.rUsun.TabIndex = 0;
            this.rUsun.TabStop = true;
            this.rUsun.Text = "Usuń";
            this.rUsun.UseVisualStyleBackColor = true;
            this.rUsun.CheckedChanged += new System.EventHandler(this.rUsun_CheckedChanged);
            // 
            // rZamien
            // 
            this.rZamien.AutoSize = true;
            this.rZamien.Location = new System.Drawing.Point(93, 21);
            this.rZamien.Name = "rZamien";
            this.rZamien.Size = new System.Drawing.Size(76, 21);
            this.rZamien.TabIndex = 1;
            this.rZamien.TabStop = true;
            this.rZamien.Text = "Zamień";
            this.rZamien.UseVisualStyleBackColor = true;
            this.rZamien.CheckedChanged += new System.EventHandler(this.rZamien_CheckedChanged);
            // 
            // tTwrName2
            // 
            this.tTwrName2.Enabled = false;
            this.tTwrName2.Location = new System.Drawing.Point(303, 57);
            this.tTwrName2.Name = "tTwrName2";
            this.tTwrName2.Size = new System.Drawing.Size(688, 22);
            this.tTwrName2.TabIndex = 7;
            // 
            // bTowar2
            // 
            this.bTowar2.Location = new System.Drawing.Point(203, 55);
            this.bTowar2.Name = "bTowar2";
            this.bTowar2.Size = new System.Drawing.Size(94, 27);
            this.bTowar2.TabIndex = 6;
            this.bTowar2.Text = "Wybierz";
            this.bTowar2.UseVisualStyleBackColor = true;
            this.bTowar2.Click += new System.EventHandler(this.bTowar2_Click);
            // 
            // ZmianyKompletacjiForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1003, 481);
            this.Controls.Add(this.tTwrName2);
            this.Controls.Add(this.bTowar2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tTwrName);
            this.Controls.Add(this.bWykonaj);
            this.Controls.Add(this.bTowar);
            this.Controls.Add(this.bWybierzProdukt);
            this.Controls.Add(this.dataGridView1);
            this.Name = "ZmianyKompletacjiForm";
            this.Text = "Zmiany Kompletacji";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsTowaryProdModal1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.towaryBindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrKodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrNazwaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn drobnicaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stanMGDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stanPRDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn cenaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn grupaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrTypDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn twrProduktDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource towaryBindingSource;
        private dsTowaryProdModal dsTowaryProdModal1;
        private System.Windows.Forms.Button bWybierzProdukt;
        private System.Windows.Forms.Button bTowar;
        private System.Windows.Forms.Button bWykonaj;
        private System.Windows.Forms.TextBox tTwrName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rZamien;
        private System.Windows.Forms.RadioButton rUsun;
        private System.Windows.Forms.TextBox tTwrName2;
        private System.Windows.Forms.Button bTowar2;
    }
}
