using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // NS? ; type of Erp.PytajOPlik
    public class PytajOPlik { public PytajOPlik() { } }
}
