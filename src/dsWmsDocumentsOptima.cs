using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    public class dsWmsDocumentsOptima : DokumentLibraryCore.dsWmsDocuments
    {
        public dsWmsDocumentsOptima() { }
    }
}
