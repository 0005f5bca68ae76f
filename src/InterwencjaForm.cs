using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public class InterwencjaForm : Form
    {
        public static void InterwencjaWyswietl(int zlcId, string znaczenia) { throw new NotImplementedException("#11"); }
    }
}
