using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsKsi (base of optimaEdi.dsKsiOpt)
    public class dsKsi : ZbiorTypowany
    {
        public dsKsi() { }
        public ElementyDataTable Elementy { get; } = new ElementyDataTable();
        public PlatnosciDataTable Platnosci { get; } = new PlatnosciDataTable();
        public NaglowkiDataTable Naglowki { get; } = new NaglowkiDataTable();
        public CashOperationsDataTable CashOperations { get; } = new CashOperationsDataTable();
        public class NaglowkiDataTable : TabelaTypowana<NaglowkiRow> { }
        public class CashOperationsDataTable : TabelaTypowana<CashOperationsRow> { }
        /// <summary>Import zapisu rejestru VAT z wiersza źródła schematu (wołany przez Erp.uruchomSchemat).</summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo) { throw new NotImplementedException("#8"); }
        public void GetNaglowekIngfo(NaglowkiRow row) { throw new NotImplementedException("#8"); }
        public virtual dsSchematyImportu.ImportResoult saveToERP(NaglowkiRow row, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#8"); }
        public virtual dsSchematyImportu.ImportResoult saveCashToERP(CashOperationsRow row, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#8"); }

        public class NaglowkiRow : WierszTypowany
        {
            internal NaglowkiRow(DataRowBuilder rb) : base(rb) { }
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
        public class PlatnosciRow : WierszTypowany
        {
            internal PlatnosciRow(DataRowBuilder rb) : base(rb) { }
            public string Sposob { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Termin { get => Pole<DateTime>(); set => Ustaw(value); }
        }
        public class PlatnosciDataTable : TabelaTypowana<PlatnosciRow> { }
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
