using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    // ---------------------------------------------------------------- NS? (DokumentLibrary / DokumentLibraryCore / optimaEdi)
    public class PowtornyImportPytanieForm : Form
    {
        public enum Odpowiedz { Tak, Nie }
        public PowtornyImportPytanieForm() { }
        public bool Zapamietaj;
        public string NumerDok;
        public Odpowiedz Odp;
    }
}
