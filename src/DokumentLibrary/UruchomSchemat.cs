using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public static class UruchomSchemat
    {
        public static void FunkcjaUruchomSchemat(int schematId, bool b1, bool b2, bool b3, bool b4) { throw new NotImplementedException("#5"); }
    }
}
