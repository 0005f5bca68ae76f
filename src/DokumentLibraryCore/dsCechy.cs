using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsCechy
    public class dsCechy : ZbiorTypowany
    {
        public virtual dsSchematyImportu.ImportResoult saveCechaToErp(dsSchematyImportu.ImportSchematRow schemat, CechyRow crow) { throw new NotImplementedException("#5"); }
        public class CechyRow : WierszTypowany
        {
            internal CechyRow(DataRowBuilder rb) : base(rb) { }
            public int ObiektTyp { get => Pole<int>(); set => Ustaw(value); }
            public int DefId { get => Pole<int>(); set => Ustaw(value); }
            public int ObiektId { get => Pole<int>(); set => Ustaw(value); }
            public string Wartosc { get => Pole<string>(); set => Ustaw(value); }
        }
    }
}
