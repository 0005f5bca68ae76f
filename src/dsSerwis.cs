using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsSerwis : ZbiorTypowany
    {
        public static bool wyslijSms(int zlcId, bool potwierdzenie) { throw new NotImplementedException("#11"); }
    }
}
