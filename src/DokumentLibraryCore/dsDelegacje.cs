/*
 * Loads trip records from a CSV file into the Delegacje table and offers a per-row save hook. The
 * base hook returns null, so a derived class has to supply the actual ERP write.
 */
using System;
using System.Data;

namespace DokumentLibraryCore
{
    // dsDelegacje
    public class dsDelegacje : ZbiorTypowany
    {
        public DelegacjeDataTable Delegacje { get; } = new DelegacjeDataTable();
        public class DelegacjeDataTable : TabelaTypowana<DelegacjeRow> { }
        /// <summary>Wczytuje delegacje z pliku CSV (format: PlikCsv, README) do tabeli Delegacje i ją zwraca.</summary>
        public DataTable czytajPlik(string plik)
        {
            // Returns the same table instance that the Delegacje property exposes, not a copy, so
            // rows loaded here are visible through either reference.
            PlikCsv.Wczytaj(Delegacje, plik);
            return Delegacje;
        }

        /// <summary>Zapisuje delegację w ERP (nadpisuje dsDelegacjeOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveDelToErp(dsSchematyImportu.ImportSchematRow schemat, DelegacjeRow dlgRow) => null;
        public class DelegacjeRow : WierszTypowany
        {
            internal DelegacjeRow(DataRowBuilder rb) : base(rb) { }
            public string Kierowca { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Poczatek { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime Koniec { get => Pole<DateTime>(); set => Ustaw(value); }
            public decimal Zaliczki { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal Diety { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal Noclegi { get => Pole<decimal>(); set => Ustaw(value); }
        }
    }
}
