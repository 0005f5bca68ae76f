using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public class ProdukcjaForm : Form
    {
        public static void UruchomRozliczenieProdukcji(int przyjecieId) { throw new NotImplementedException("#15"); }
    }
}
