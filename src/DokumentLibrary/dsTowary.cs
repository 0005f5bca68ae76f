using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public class dsTowary : ZbiorTypowany
    {
        public dsTowary() { }
        public void getFromDataBase(SqlConnection conn, int magId, int priceId, int groupId, bool b, bool rotated) { throw new NotImplementedException("#18"); }
        public void SendToKolektor(int packageSize) { throw new NotImplementedException("#18"); }
    }
}
