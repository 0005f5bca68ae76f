/*
 * Imports VAT register entries and holds the typed tables an ERP save works on: headers, VAT
 * lines, payments and cash operations. importujWiersz remembers the schema and source row in two
 * fields, loads a single header into Naglowki and passes it to the virtual saveToERP.
 * GetNaglowekIngfo builds the lines and the payment from those remembered values, so its output
 * matches a header only after importujWiersz has stored that header's schema and row. Both save
 * methods throw NotSupportedException in this class, so a derived class has to provide them.
 */
using System;
using System.Data;

namespace DokumentLibraryCore
{
    // dsKsi (base of optimaEdi.dsKsiOpt)
    public class dsKsi : ZbiorTypowany
    {
        public dsKsi() { }
        public ElementyDataTable Elementy { get; } = new ElementyDataTable();
        public PlatnosciDataTable Platnosci { get; } = new PlatnosciDataTable();
        public NaglowkiDataTable Naglowki { get; } = new NaglowkiDataTable();
        public CashOperationsDataTable CashOperations { get; } = new CashOperationsDataTable();
        public class NaglowkiDataTable : TabelaTypowana<NaglowkiRow> { }
        public class CashOperationsDataTable : TabelaTypowana<CashOperationsRow> { }
        // Schemat i wiersz źródła zapisu rejestru VAT importowanego teraz (dla GetNaglowekIngfo).
        dsSchematyImportu.ImportSchematRow schematVat;
        /// <summary>
        /// Both fields persist after the call and are replaced by the next importujWiersz; until
        /// the first import they are null and GetNaglowekIngfo loads nothing from them.
        /// </summary>
        DataRow zrodloVat;

        /// <summary>
        /// Import zapisu rejestru VAT z wiersza źródła schematu (wołany przez Erp.uruchomSchemat): nagłówek z kolumn
        /// o nazwach pól NaglowkiRow, elementy i płatność dobiera GetNaglowekIngfo, zapis saveToERP.
        /// Id 0 (zapis nieudany) zwraca jako błąd.
        /// </summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo)
        {
            schematVat = schemat;
            zrodloVat = zrodlo;
            // Clearing first leaves exactly the one header read from this source row in Naglowki.
            Naglowki.Clear();
            NaglowkiRow row = Naglowki.Wczytaj(zrodlo);
            dsSchematyImportu.ImportResoult wynik = saveToERP(row, schemat);
            // A result that claims success but has Id 0 is turned into an error naming the
            // document; a null result, or one already failing, passes through unchanged.
            if (wynik != null && wynik.Id == 0 && wynik.ErrStatus == 0)
            {
                wynik.ErrStatus = 1;
                wynik.ErrMsg = "Nie zapisano zapisu rejestru VAT " + row.VaN_Dokument;
            }
            return wynik;
        }

        /// <summary>
        /// Wypełnia Elementy i Platnosci zapisu: elementy zapytaniem schematu Isc_ImpElemQuery (+ " where " +
        /// Isc_ImpElemCond, parametr @Id = Id nagłówka) na bazie integracyjnej, płatność z kolumn Sposob i Termin
        /// wiersza źródła nagłówka.
        /// </summary>
        public void GetNaglowekIngfo(NaglowkiRow row)
        {
            // Both tables are emptied even when nothing is reloaded, so lines or a payment of a
            // previous record never survive.
            Elementy.Clear();
            Platnosci.Clear();
            // A payment row is loaded only when the source row has a non-null Sposob column;
            // Termin is not checked before loading.
            if (zrodloVat != null && zrodloVat.Table.Columns.Contains("Sposob") && zrodloVat["Sposob"] != DBNull.Value)
                Platnosci.Wczytaj(zrodloVat);
            // Without a stored schema the method stops after the payment step, loading no lines
            // and logging nothing.
            if (schematVat == null) return;
            // Lines come from the schema's element query keyed by this header's Id, taken from the
            // source row's Id column.
            foreach (DataRow e in schematVat.CzytajElementy(row.Id).Rows) Elementy.Wczytaj(e);
            Log.LogAdd("Zapis " + row.VaN_Dokument + ": elementów " + Elementy.Count + ", płatności " + Platnosci.Count, 3);
        }

        /// <summary>Zapis rejestru VAT w ERP (w optimaEdi.dsKsiOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveToERP(NaglowkiRow row, dsSchematyImportu.ImportSchematRow schemat)
            => throw new NotSupportedException("Zapis rejestru VAT ma klasa pochodna (dsKsiOpt)");

        /// <summary>Zapis operacji kasowej w ERP (w optimaEdi.dsKsiOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveCashToERP(CashOperationsRow row, dsSchematyImportu.ImportSchematRow schemat)
            => throw new NotSupportedException("Zapis operacji kasowej ma klasa pochodna (dsKsiOpt)");

        public class NaglowkiRow : WierszTypowany
        {
            internal NaglowkiRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// Id comes from the source row and keys the element lookup in GetNaglowekIngfo.
            /// </summary>
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Typ { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Rejestr { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_DeklRokMies { get => Pole<int>(); set => Ustaw(value); }
            public DateTime VaN_DataWys { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataZap { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataOpe { get => Pole<DateTime>(); set => Ustaw(value); }
            public int VaN_RozliczacVat7 { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_RozliczacVatUE { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Finalny { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Export { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Detal { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Korekta { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KorektaDo { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_KorektaVAT { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Waluta { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntNipE { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntNipKraj { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_PodID { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KntNazwa1 { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntNazwa2 { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntNrLokalu { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntNrDomu { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntUlica { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntKodPocztowy { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntMiasto { get => Pole<string>(); set => Ustaw(value); }
        }
        public class ElementyRow : WierszTypowany
        {
            internal ElementyRow(DataRowBuilder rb) : base(rb) { }
            public int VaT_RodzajZakupu { get => Pole<int>(); set => Ustaw(value); }
            public string VaT_KatOpis { get => Pole<string>(); set => Ustaw(value); }
            public string VaT_Kat2Opis { get => Pole<string>(); set => Ustaw(value); }
            public int VaT_Flaga { get => Pole<int>(); set => Ustaw(value); }
            public decimal VaT_Stawka { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_Netto { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_VAT { get => Pole<decimal>(); set => Ustaw(value); }
            public int VaT_Odliczenia { get => Pole<int>(); set => Ustaw(value); }
        }
        public class ElementyDataTable : TabelaTypowana<ElementyRow> { }
        /// <summary>
        /// GetNaglowekIngfo fills this from the same source row as the header, using its Sposob and
        /// Termin columns.
        /// </summary>
        public class PlatnosciRow : WierszTypowany
        {
            internal PlatnosciRow(DataRowBuilder rb) : base(rb) { }
            public string Sposob { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Termin { get => Pole<DateTime>(); set => Ustaw(value); }
        }
        public class PlatnosciDataTable : TabelaTypowana<PlatnosciRow> { }
        /// <summary>
        /// Rows here are what saveCashToERP takes; importujWiersz never fills CashOperations.
        /// </summary>
        public class CashOperationsRow : WierszTypowany
        {
            internal CashOperationsRow(DataRowBuilder rb) : base(rb) { }
            public string CashRegistryCode { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Date { get => Pole<DateTime>(); set => Ustaw(value); }
            public int Direction { get => Pole<int>(); set => Ustaw(value); }
            public string CustCode { get => Pole<string>(); set => Ustaw(value); }
            public decimal Value { get => Pole<decimal>(); set => Ustaw(value); }
            public string Description { get => Pole<string>(); set => Ustaw(value); }
            public int ForSettelment { get => Pole<int>(); set => Ustaw(value); }
            public string AccountSymbol { get => Pole<string>(); set => Ustaw(value); }
            public string DocumentNumber { get => Pole<string>(); set => Ustaw(value); }
        }
    }
}
