using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    // ---------------------------------------------------------------- forms
    public class ImportPracInfoForm : Form
    {
        public ImportPracInfoForm() { }
        public DokumentLibraryCore.dsPracownicy dsPracownicy1;
    }
}
