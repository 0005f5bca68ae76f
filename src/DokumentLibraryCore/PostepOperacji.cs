using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // NS? (DokumentLibrary or DokumentLibraryCore); parameter type of Log.initLog
    public class PostepOperacji { public PostepOperacji() { } }
}
