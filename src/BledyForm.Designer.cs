using System.ComponentModel;
using System.Windows.Forms;

namespace optimaEdi;

public partial class BledyForm : Form
{
	private IContainer components;

	private ListBox listBox1;

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.listBox1 = new System.Windows.Forms.ListBox();
		base.SuspendLayout();
		this.listBox1.FormattingEnabled = true;
		this.listBox1.Location = new System.Drawing.Point(23, 12);
		this.listBox1.Name = "listBox1";
		this.listBox1.Size = new System.Drawing.Size(281, 290);
		this.listBox1.TabIndex = 0;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(332, 311);
		base.Controls.Add(this.listBox1);
		base.Name = "BledyForm";
		this.Text = "BledyForm";
		base.Load += new System.EventHandler(BledyForm_Load);
		base.ResumeLayout(false);
	}
}
