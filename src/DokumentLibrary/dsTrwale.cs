using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public class dsTrwale : ZbiorTypowany
    {
        public dsTrwale() { }
        public void getFromClipboard(int rok) { throw new NotImplementedException("#18"); }
    }
}
