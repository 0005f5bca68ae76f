using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsMigracja : ZbiorTypowany
    {
        public dsMigracja() { }
        public void importKnt(string sql) { throw new NotImplementedException("#16"); }
        public void importTowary(string sql, bool b) { throw new NotImplementedException("#16"); }
        public void importCeny(string cenySql, string towarySql) { throw new NotImplementedException("#16"); }
        public void importStany(string sql, int paczka, int lp) { throw new NotImplementedException("#16"); }
        public static object getGrupaTwr(object sesja, string grupa) { throw new NotImplementedException("#9"); }
    }
}
