using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsSchematyImportu
    public class dsSchematyImportu : ZbiorTypowany
    {
        public enum SchematDomyslny { Dokumenty, Mechanizmy, Korekty_na_Zamowienia }
        public enum RodzajSchematu { ImportDelegacji }

        public static ImportSchematRow getSchemat(int id) { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchemat(SchematDomyslny s) { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchemat(SchematDomyslny s, RodzajSchematu r, SqlConnection conn) { throw new NotImplementedException("#5"); }
        public static ImportSchematRow[] getSchematy(SchematDomyslny s, SqlConnection conn) { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchematPlany() { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchematDomyslny() { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchematEDI() { throw new NotImplementedException("#5"); }
        public static ImportSchematRow getSchematKorektaZamowien() { throw new NotImplementedException("#5"); }
        public static void Odswiez(object arg) { throw new NotImplementedException("#5"); }
        public static void updateAfterError(int id, ImportResoult res, ImportSchematRow schemat) { throw new NotImplementedException("#5"); }

        public class ImportSchematRow : WierszTypowany
        {
            internal ImportSchematRow(DataRowBuilder rb) : base(rb) { }
            public int Isc_Id { get => Pole<int>(); set => Ustaw(value); }
            public string Isc_Name { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm1 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm2 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Parm3 { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_PreQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Serwer { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_DB { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_User { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_Passwd { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpNagQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpNagCond { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpElemQuery { get => Pole<string>(); set => Ustaw(value); }
            public string Isc_ImpElemCond { get => Pole<string>(); set => Ustaw(value); }
            public int Isc_ImpRodzaj { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpTyp { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpKnt { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpMag { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpDDF { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpDokCheckIn { get => Pole<int>(); set => Ustaw(value); }
            public int Isc_ImpFpId { get => Pole<int>(); set => Ustaw(value); }
        }

        public class ImportResoult
        {
            public ImportResoult() { }
            public ImportResoult(int id, string numer) { }
            public ImportResoult(int id, string numer, int type) { }
            public int Id { get; set; }
            public string Numer { get; set; }
            public int Type { get; set; }
            public int ErrStatus { get; set; }
            public string ErrMsg { get; set; }
            public decimal OldValue { get; set; }
            public decimal NewValue { get; set; }
        }
    }
}
