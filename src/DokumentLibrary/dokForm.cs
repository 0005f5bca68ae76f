using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    // ---------------------------------------------------------------- forms / helpers referenced fully-qualified
    public class dokForm : Form
    {
        public dokForm() { }
        public dsDokument dsDokument1;
        public bool zapisz;
    }
}
