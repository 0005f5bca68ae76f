/*
 * Window that shows text, with callers adding lines one by one through addLine.
 */
using System;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class QueryForm : Form
    {
        public QueryForm()
        {
            InitializeComponent();
        }

        public void addLine(string text)
        {
            // Each call builds a new string from the whole current text.
            richTextBox1.Text = richTextBox1.Text + text + Environment.NewLine;
        }
    }
}
