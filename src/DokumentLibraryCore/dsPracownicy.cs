/*
 * Loads employee rows with amounts from a CSV file into the Pracownicy table and turns them into a
 * plain-text report of each row's old and new value. It also declares virtual save hooks for
 * writing one row to the ERP. In this base class both hooks do nothing and return null, so real
 * saving exists only where a subclass overrides them.
 */
using System;
using System.Data;

namespace DokumentLibraryCore
{
    // dsPracownicy
    public class dsPracownicy : ZbiorTypowany
    {
        public PracownicyDataTable Pracownicy { get; } = new PracownicyDataTable();

        /// <summary>Wczytuje pracowników z kwotami z pliku CSV (format: PlikCsv, README) do tabeli Pracownicy.</summary>
        public void readPracownicy(string fileName) => PlikCsv.Wczytaj(Pracownicy, fileName);

        /// <summary>Wyniki importu: wiersz na pracownika (nadpisuje dsPracownicyOpt oknem).</summary>
        public virtual string PresentResoult()
        {
            // Writes one line per row, in table order, as "code: old -> new info". PracKod is used
            // unless it equals "", in which case PracId is shown. Example: PracKod "", PracId 17,
            // WartoscPoprzenia 100, WartoscNowa 120 gives "17: 100 -> 120 " followed by Info.
            var tekst = new System.Text.StringBuilder();
            foreach (PracownicyRow pr in Pracownicy)
                tekst.AppendLine((pr.PracKod != "" ? pr.PracKod : pr.PracId.ToString()) + ": " + pr.WartoscPoprzenia + " -> " + pr.WartoscNowa + " " + pr.Info);
            return tekst.ToString();
        }

        /// <summary>Podnosi kwotę brutto umowy pracownika w ERP (nadpisuje dsPracownicyOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveToERPZlecenia(PracownicyRow pr, dsSchematyImportu.ImportSchematRow schemat) => null;

        /// <summary>Ustawia element wypłaty pracownika w ERP (nadpisuje dsPracownicyOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveToERPWyplaty(PracownicyRow pr, dsSchematyImportu.ImportSchematRow schemat) => null;
        /// <summary>
        /// Typed row of the Pracownicy table. It holds the input amount (Kwota), the values before
        /// and after saving, a message, and the element id, month and year used by the payroll
        /// variant.
        /// </summary>
        public class PracownicyRow : WierszTypowany
        {
            /// <summary>
            /// The constructor is internal, so rows come from the table and are not built directly
            /// by callers.
            /// </summary>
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
