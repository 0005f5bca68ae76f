using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore.Integracje
{
    // NS? (DokumentLibraryCore or DokumentLibraryCore.Integracje)
    public static class AdresParser
    {
        public static (string, string, string) RozbijUlice(string ulica) { throw new NotImplementedException("#12"); }
    }
}
