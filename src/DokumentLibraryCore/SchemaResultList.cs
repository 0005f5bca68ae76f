using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    public class SchemaResultList
    {
        public List<ResultLine> Results { get; set; }
    }
}
