using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // inferred base of optimaEdi.dsWmsDocumentsOptima
    public class dsWmsDocuments : ZbiorTypowany { }
}
