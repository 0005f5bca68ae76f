namespace optimaEdi
{
    partial class PytanieKontoForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.bTworz = new System.Windows.Forms.Button();
            this.tNumer = new System.Windows.Forms.TextBox();
            this.nudOOId = new System.Windows.Forms.NumericUpDown();
            this.cbWszystkie4ki = new System.Windows.Forms.CheckBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbNizej = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudOOId)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(81, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "NumerSyntetyki";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(176, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "IdOkresuObrachunkowego";
            // 
            // bTworz
            // 
            this.bTworz.Location = new System.Drawing.Point(130, 142);
            this.bTworz.Name = "bTworz";
            this.bTworz.Size = new System.Drawing.Size(184, 34);
            this.bTworz.TabIndex = 2;
            this.bTworz.Text = "Tworz";
            this.bTworz.UseVisualStyleBackColor = true;
            this.bTworz.Click += new System.EventHandler(this.bTworz_Click);
            // 
            // tNumer
            // 
            this.tNumer.Location = new System.Drawing.Point(194, 24);
            this.tNumer.Name = "tNumer";
            this.tNumer.Size = new System.Drawing.Size(251, 22);
            this.tNumer.TabIndex = 3;
            // 
            // nudOOId
            // 
            this.nudOOId.Location = new System.Drawing.Point(194, 57);
            this.nudOOId.Name = "nudOOId";
            this.nudOOId.Size = new System.Drawing.Size(120, 22);
            this.nudOOId.TabIndex = 4;
            this.nudOOId.Value = new decimal(new int[] {
            38,
            0,
            0,
            0});
            // 
            // cbWszystkie4ki
            // 
            this.cbWszystkie4ki.AutoSize = true;
            this.cbWszystkie4ki.Location = new System.Drawing.Point(194, 85);
            this.cbWszystkie4ki.Name = "cbWszystkie4ki";
            this.cbWszystkie4ki.Size = new System.Drawing.Size(145, 21);
            this.cbWszystkie4ki.TabIndex = 5;
            this.cbWszystkie4ki.Text = "Wszystkie Czwórki";
            this.cbWszystkie4ki.UseVisualStyleBackColor = true;
            this.cbWszystkie4ki.CheckedChanged += new System.EventHandler(this.cbWszystkie4ki_CheckedChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "koszt",
            "przychód"});
            this.comboBox1.Location = new System.Drawing.Point(194, 112);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(251, 24);
            this.comboBox1.TabIndex = 6;
            this.comboBox1.Text = "koszt";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(86, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "rodzaj kategori";
            // 
            // cbNizej
            // 
            this.cbNizej.AutoSize = true;
            this.cbNizej.Location = new System.Drawing.Point(362, 85);
            this.cbNizej.Name = "cbNizej";
            this.cbNizej.Size = new System.Drawing.Size(110, 21);
            this.cbNizej.TabIndex = 8;
            this.cbNizej.Text = "poziom Nizej";
            this.cbNizej.UseVisualStyleBackColor = true;
            // 
            // PytanieKontoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 188);
            this.Controls.Add(this.cbNizej);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.cbWszystkie4ki);
            this.Controls.Add(this.nudOOId);
            this.Controls.Add(this.tNumer);
            this.Controls.Add(this.bTworz);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "PytanieKontoForm";
            this.Text = "PytanieKontoForm";
            this.Load += new System.EventHandler(this.PytanieKontoForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudOOId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button bTworz;
        private System.Windows.Forms.TextBox tNumer;
        private System.Windows.Forms.NumericUpDown nudOOId;
        private System.Windows.Forms.CheckBox cbWszystkie4ki;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label3;
    }
}
