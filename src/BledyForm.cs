/*
 * Shows a list of strings in a modal dialog: pokazBledy hands the list to a new form, whose Load
 * handler adds each item to the list box.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace optimaEdi;

public partial class BledyForm : Form
{
	private ArrayList bledne;

	public BledyForm()
	{
		InitializeComponent();
	}

	private void BledyForm_Load(object sender, EventArgs e)
	{
		foreach (string item in bledne)
		{
			listBox1.Items.Add(item);
		}
	}

	public static void pokazBledy(ArrayList list)
	{
		using (BledyForm form = new BledyForm
		{
			bledne = list
		})
		{
			form.ShowDialog();
		}
	}
}
