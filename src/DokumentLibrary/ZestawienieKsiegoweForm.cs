using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public class ZestawienieKsiegoweForm : Form
    {
        public ZestawienieKsiegoweForm() { }
    }
}
