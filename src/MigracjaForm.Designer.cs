namespace optimaEdi
{
    partial class MigracjaForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tTowarySql = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bImportTwr = new System.Windows.Forms.Button();
            this.bImpCeny = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tCenySql = new System.Windows.Forms.TextBox();
            this.bImpStan = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tStanySql = new System.Windows.Forms.TextBox();
            this.bImpKnt = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.tKntSql = new System.Windows.Forms.TextBox();
            this.dsMigracja1 = new optimaEdi.dsMigracja();
            this.nudPaczki = new System.Windows.Forms.NumericUpDown();
            this.nudLp = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dsMigracja1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPaczki)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLp)).BeginInit();
            this.SuspendLayout();
            // 
            // tTowarySql
            // 
            this.tTowarySql.Location = new System.Drawing.Point(12, 104);
            this.tTowarySql.Multiline = true;
            this.tTowarySql.Name = "tTowarySql";
            this.tTowarySql.Size = new System.Drawing.Size(629, 51);
            this.tTowarySql.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Towary SQL";
            // 
            // bImportTwr
            // 
            this.bImportTwr.Location = new System.Drawing.Point(647, 88);
            this.bImportTwr.Name = "bImportTwr";
            this.bImportTwr.Size = new System.Drawing.Size(75, 72);
            this.bImportTwr.TabIndex = 2;
            this.bImportTwr.Text = "Importuj Towary";
            this.bImportTwr.UseVisualStyleBackColor = true;
            this.bImportTwr.Click += new System.EventHandler(this.bImportTwr_Click);
            // 
            // bImpCeny
            // 
            this.bImpCeny.Location = new System.Drawing.Point(647, 163);
            this.bImpCeny.Name = "bImpCeny";
            this.bImpCeny.Size = new System.Drawing.Size(75, 67);
            this.bImpCeny.TabIndex = 5;
            this.bImpCeny.Text = "Importuj Ceny";
            this.bImpCeny.UseVisualStyleBackColor = true;
            this.bImpCeny.Click += new System.EventHandler(this.bImpCeny_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 163);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Ceny SQL";
            // 
            // tCenySql
            // 
            this.tCenySql.Location = new System.Drawing.Point(12, 179);
            this.tCenySql.Multiline = true;
            this.tCenySql.Name = "tCenySql";
            this.tCenySql.Size = new System.Drawing.Size(629, 51);
            this.tCenySql.TabIndex = 3;
            // 
            // bImpStan
            // 
            this.bImpStan.Location = new System.Drawing.Point(647, 240);
            this.bImpStan.Name = "bImpStan";
            this.bImpStan.Size = new System.Drawing.Size(75, 67);
            this.bImpStan.TabIndex = 8;
            this.bImpStan.Text = "Importuj Stany";
            this.bImpStan.UseVisualStyleBackColor = true;
            this.bImpStan.Click += new System.EventHandler(this.bImpStan_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 240);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Stany SQL";
            // 
            // tStanySql
            // 
            this.tStanySql.Location = new System.Drawing.Point(12, 256);
            this.tStanySql.Multiline = true;
            this.tStanySql.Name = "tStanySql";
            this.tStanySql.Size = new System.Drawing.Size(629, 51);
            this.tStanySql.TabIndex = 6;
            // 
            // bImpKnt
            // 
            this.bImpKnt.Location = new System.Drawing.Point(647, 18);
            this.bImpKnt.Name = "bImpKnt";
            this.bImpKnt.Size = new System.Drawing.Size(75, 67);
            this.bImpKnt.TabIndex = 11;
            this.bImpKnt.Text = "Importuj Kontrahenci";
            this.bImpKnt.UseVisualStyleBackColor = true;
            this.bImpKnt.Click += new System.EventHandler(this.bImpKnt_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(21, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Kontrahenci SQL";
            // 
            // tKntSql
            // 
            this.tKntSql.Location = new System.Drawing.Point(12, 34);
            this.tKntSql.Multiline = true;
            this.tKntSql.Name = "tKntSql";
            this.tKntSql.Size = new System.Drawing.Size(629, 51);
            this.tKntSql.TabIndex = 9;
            // 
            // dsMigracja1
            // 
            this.dsMigracja1.DataSetName = "dsMigracja";
            this.dsMigracja1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // nudPaczki
            // 
            this.nudPaczki.Location = new System.Drawing.Point(385, 313);
            this.nudPaczki.Name = "nudPaczki";
            this.nudPaczki.Size = new System.Drawing.Size(105, 20);
            this.nudPaczki.TabIndex = 12;
            // 
            // nudLp
            // 
            this.nudLp.Location = new System.Drawing.Point(536, 313);
            this.nudLp.Name = "nudLp";
            this.nudLp.Size = new System.Drawing.Size(105, 20);
            this.nudLp.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(271, 315);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "IloscPozycjiWpaczce";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(511, 315);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(19, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "Lp";
            // 
            // MigracjaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 389);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nudLp);
            this.Controls.Add(this.nudPaczki);
            this.Controls.Add(this.bImpKnt);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tKntSql);
            this.Controls.Add(this.bImpStan);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tStanySql);
            this.Controls.Add(this.bImpCeny);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tCenySql);
            this.Controls.Add(this.bImportTwr);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tTowarySql);
            this.Name = "MigracjaForm";
            this.Text = "MigracjaForm";
            this.Load += new System.EventHandler(this.MigracjaForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsMigracja1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPaczki)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tTowarySql;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button bImportTwr;
        private System.Windows.Forms.Button bImpCeny;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tCenySql;
        private System.Windows.Forms.Button bImpStan;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tStanySql;
        private System.Windows.Forms.Button bImpKnt;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tKntSql;
        private dsMigracja dsMigracja1;
        private System.Windows.Forms.NumericUpDown nudPaczki;
        private System.Windows.Forms.NumericUpDown nudLp;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
    }
}
