using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore.Easyship
{
    public class EasyshipRealizacja
    {
        public int TrEId { get; set; }
        public string TwrKod { get; set; }
        public decimal IloscZamowiona { get; set; }
        public decimal IloscZrealizowana { get; set; }
    }
}
