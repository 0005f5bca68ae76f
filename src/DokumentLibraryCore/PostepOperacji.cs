/*
 * A window with one list box that shows log lines as they arrive. Dodaj may be called from any
 * thread: it re-queues itself on the UI thread, appends the line, scrolls to it and pumps pending
 * messages.
 */
using System.Windows.Forms;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Okno postępu: pokazuje wpisy dziennika w trakcie operacji.
    /// </summary>
    public class PostepOperacji : Form
    {
        readonly ListBox lista = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        public PostepOperacji()
        {
            Text = "Postęp operacji";
            Width = 700;
            Height = 300;
            Controls.Add(lista);
        }

        public void Dodaj(string linia)
        {
            if (IsDisposed) return;
            if (InvokeRequired) { BeginInvoke((MethodInvoker)(() => Dodaj(linia))); return; }
            lista.Items.Add(linia);
            lista.TopIndex = lista.Items.Count - 1;
            Application.DoEvents();
        }
    }
}
