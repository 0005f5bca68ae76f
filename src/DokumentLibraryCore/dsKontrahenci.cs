using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // inferred base of optimaEdi.dsKontrahenciOpt
    public class dsKontrahenci : ZbiorTypowany
    {
        public virtual object GetKntByNIP(string nip) { throw new NotImplementedException("#7"); }
        public virtual object GetKntByKod(string kod) { throw new NotImplementedException("#7"); }
    }
}
