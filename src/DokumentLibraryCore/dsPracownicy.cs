using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsPracownicy
    public class dsPracownicy : ZbiorTypowany
    {
        public PracownicyDataTable Pracownicy { get; } = new PracownicyDataTable();
        public void readPracownicy(string fileName) { throw new NotImplementedException("#17"); }
        public virtual string PresentResoult() { throw new NotImplementedException("#17"); }
        public virtual dsSchematyImportu.ImportResoult saveToERPZlecenia(PracownicyRow pr, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#17"); }
        public virtual dsSchematyImportu.ImportResoult saveToERPWyplaty(PracownicyRow pr, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#17"); }
        public class PracownicyRow : WierszTypowany
        {
            internal PracownicyRow(DataRowBuilder rb) : base(rb) { }
            public DateTime TS { get => Pole<DateTime>(); set => Ustaw(value); }
            public int OperatorId { get => Pole<int>(); set => Ustaw(value); }
            public string PracKod { get => Pole<string>(); set => Ustaw(value); }
            public int PracId { get => Pole<int>(); set => Ustaw(value); }
            public decimal Kwota { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal WartoscPoprzenia { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal WartoscNowa { get => Pole<decimal>(); set => Ustaw(value); }
            public string Info { get => Pole<string>(); set => Ustaw(value); }
            public int ElementId { get => Pole<int>(); set => Ustaw(value); }
            public int Miesiac { get => Pole<int>(); set => Ustaw(value); }
            public int Rok { get => Pole<int>(); set => Ustaw(value); }
        }
        public class PracownicyDataTable : TabelaTypowana<PracownicyRow> { }
    }
}
