using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public class TowaryForm : Form
    {
        public TowaryForm() { }
        public dsTowary dsTowary1;
        public bool zapisz;
    }
}
