using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public class UstawieniaForm : Form
    {
        public UstawieniaForm() { }
    }
}
