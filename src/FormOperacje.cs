using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    // NS? (optimaEdi / DokumentLibrary / DokumentLibraryCore) -- see report
    public class FormOperacje : Form
    {
        public FormOperacje() { }
        public static void ImportDekPorcjami() { throw new NotImplementedException("#7"); }
    }
}
