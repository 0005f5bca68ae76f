using System;
using System.Data;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsTowaryProdModal : ZbiorTypowany
    {
        public dsTowaryProdModal() { }
        public enum TypListyType { Produkty, Towary }
        public TypListyType TypList;
        public void GetTowary() { throw new NotImplementedException("#15"); }
        public TowaryDataTable Towary { get; } = new TowaryDataTable();
        public class TowaryRow : WierszTypowany
        {
            internal TowaryRow(DataRowBuilder rb) : base(rb) { }
            public int TwrId { get => Pole<int>(); set => Ustaw(value); }
            public string TwrKod { get => Pole<string>(); set => Ustaw(value); }
            public string TwrNazwa { get => Pole<string>(); set => Ustaw(value); }
            public decimal Drobnica { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal StanMG { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal StanPR { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal Cena { get => Pole<decimal>(); set => Ustaw(value); }
            public string Grupa { get => Pole<string>(); set => Ustaw(value); }
            public int Twr_Typ { get => Pole<int>(); set => Ustaw(value); }
            public int Twr_Produkt { get => Pole<int>(); set => Ustaw(value); }
        }
        public class TowaryDataTable : TabelaTypowana<TowaryRow>
        {
            public TowaryRow NewTowaryRow() => throw new NotImplementedException("#15");
            public void AddTowaryRow(TowaryRow row) => throw new NotImplementedException("#15");
        }
    }
}
