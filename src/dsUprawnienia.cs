using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsUprawnienia : ZbiorTypowany
    {
        public dsUprawnienia() { }
        public static string BazaKonfiguracyjna;
        public UprawnieniaRow currentUprawnienia;
        public void CzytajUprawnienia() { throw new NotImplementedException("#14"); }
        public void CzytajOperatorow() { throw new NotImplementedException("#14"); }
        public void CzytajProducentow() { throw new NotImplementedException("#14"); }
        public void ZapiszBiezaceUprawnienia() { throw new NotImplementedException("#14"); }
        public void UsunBiezaceUprawnienia() { throw new NotImplementedException("#14"); }
        public void tworzPusty(int prodId, int opId, DateTime dataWaznosci, string numer) { throw new NotImplementedException("#14"); }
        public class UprawnieniaRow : WierszTypowany
        {
            internal UprawnieniaRow(DataRowBuilder rb) : base(rb) { }
            public int UpS_ProdId { get => Pole<int>(); set => Ustaw(value); }
            public int UpS_OpId { get => Pole<int>(); set => Ustaw(value); }
            public DateTime Ups_DataWaznosci { get => Pole<DateTime>(); set => Ustaw(value); }
            public string UpS_Numer { get => Pole<string>(); set => Ustaw(value); }
        }
        // DataMember names bound in UprawnieniaForm.Designer.cs: Uprawnienia, Producenci, Operatorzy
    }
}
