using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    // ---------------------------------------------------------------- dsKsiegowosc (base of optimaEdi.dsKsiegowoscOpt)
    public class dsKsiegowosc : ZbiorTypowany
    {
        public dsKsiegowosc() { }

        public enum RodzajImportu { Dekret, Dekrety }      // both member names are used (see report)
        public enum StanImportu { Nowy, Pominiety }         // NS? could also be top-level in DokumentLibrary(Core)

        // static state
        public static ArrayList bledy;                      // Contains(int)/Add(int)  (element type: DeN_DeNId)
        public static ArrayList bledyNumery;                // Add(string)
        public static bool Przeriwj;

        // instance state
        public bool Bledne;
        public DateTime ostatnieKsiegowanie;
        public string DefaultRejestrVAT;

        // tables
        public VatNagDataTable VatNag { get; } = new VatNagDataTable();
        public VatElemDataTable VatElem { get; } = new VatElemDataTable();
        public KontaDataTable Konta { get; } = new KontaDataTable();
        public DekNagDataTable DekNag { get; } = new DekNagDataTable();
        public DekElemDataTable DekElem { get; } = new DekElemDataTable();
        public ImportElemDataTable ImportElem { get; } = new ImportElemDataTable();

        // non-virtual methods used
        public void pobierzKonta(string where) { throw new NotImplementedException("#7"); }
        public void importujDekrety() { throw new NotImplementedException("#7"); }
        public void importujRejestryVat() { throw new NotImplementedException("#7"); }
        public int dodajImportDoLoga(RodzajImportu r, int dokId, int optimaId, int impSesja, StanImportu stan) { throw new NotImplementedException("#7"); }
        public string getMapDziennik(string dziennik, RodzajImportu r) { throw new NotImplementedException("#7"); }
        public void wycofajLoga(ImportElemRow row) { throw new NotImplementedException("#7"); }

        // virtual members overridden in optimaEdi.dsKsiegowoscOpt
        public virtual void saveVatToOptima(int impSesja, int porcja = 0, bool SessionAferEach = true, dsSchematyImportu.ImportSchematRow schemat = null) { throw new NotImplementedException("#7"); }
        public virtual void saveDekToOptima(int impSesja, int paczka, bool sesjaPoKazdymZapisije, int ile, string rodzaj, string rejestr, DateTime odDek, DateTime doDek, bool rozliczaj) { throw new NotImplementedException("#7"); }
        public virtual void usunVatOptima(int Id) { throw new NotImplementedException("#7"); }
        public virtual void usunDekretOptima(int Id) { throw new NotImplementedException("#7"); }

        // ---- typed rows / tables
        public class VatNagRow : WierszTypowany
        {
            internal VatNagRow(DataRowBuilder rb) : base(rb) { }
            public int VaN_VaNID { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_IdentKsieg { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Typ { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KntNip { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_KntKod { get => Pole<string>(); set => Ustaw(value); }
            public string VaN_Rejestr { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_DeklRokMies { get => Pole<int>(); set => Ustaw(value); }
            public DateTime VaN_DataWys { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataZap { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime VaN_DataOpe { get => Pole<DateTime>(); set => Ustaw(value); }
            public int VaN_RozliczacVat7 { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_RozliczacVatUE { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Rolnik { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Finalny { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Fiskalna { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Export { get => Pole<int>(); set => Ustaw(value); }
            public int VaN_Detal { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_Korekta { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_KorektaDo { get => Pole<string>(); set => Ustaw(value); }
            public int VaN_KorektaVAT { get => Pole<int>(); set => Ustaw(value); }
            public string VaN_FPNazwa { get => Pole<string>(); set => Ustaw(value); }
            public DateTime VaN_TerminPlatn { get => Pole<DateTime>(); set => Ustaw(value); }
        }
        public class VatNagDataTable : TabelaTypowana<VatNagRow> { }

        public class VatElemRow : WierszTypowany
        {
            internal VatElemRow(DataRowBuilder rb) : base(rb) { }
            public int VaT_RodzajZakupu { get => Pole<int>(); set => Ustaw(value); }
            public string VaT_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public string VaT_KatOpis { get => Pole<string>(); set => Ustaw(value); }
            public int VaT_Flaga { get => Pole<int>(); set => Ustaw(value); }
            public decimal VaT_Stawka { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_Netto { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal VaT_VAT { get => Pole<decimal>(); set => Ustaw(value); }
            public int VaT_Odliczenia { get => Pole<int>(); set => Ustaw(value); }
            public decimal VaT_WartoscZak { get => Pole<decimal>(); set => Ustaw(value); }
        }
        public class VatElemDataTable : TabelaTypowana<VatElemRow> { }

        public class KontaRow : WierszTypowany
        {
            internal KontaRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public int Nadrzedne { get => Pole<int>(); set => Ustaw(value); }
            public string Numer { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
        }
        public class KontaDataTable : TabelaTypowana<KontaRow> { }

        public class DekNagRow : WierszTypowany
        {
            internal DekNagRow(DataRowBuilder rb) : base(rb) { }
            public int DeN_DeNId { get => Pole<int>(); set => Ustaw(value); }
            public int DeN_OObId { get => Pole<int>(); set => Ustaw(value); }
            public string DeN_Dziennik { get => Pole<string>(); set => Ustaw(value); }
            public DateTime DeN_DataDok { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime DeN_DataOpe { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime DeN_DataWys { get => Pole<DateTime>(); set => Ustaw(value); }
            public string DeN_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string DeN_IdentKsieg { get => Pole<string>(); set => Ustaw(value); }
            public string DeN_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public int DeN_Storno { get => Pole<int>(); set => Ustaw(value); }
        }
        public class DekNagDataTable : TabelaTypowana<DekNagRow> { }

        public class DekElemRow : WierszTypowany
        {
            internal DekElemRow(DataRowBuilder rb) : base(rb) { }
            public string DeE_Dokument { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_KontoWn { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_KontoMa { get => Pole<string>(); set => Ustaw(value); }
            public decimal DeE_Kwota { get => Pole<decimal>(); set => Ustaw(value); }
            public string DeE_Kategoria { get => Pole<string>(); set => Ustaw(value); }
            public string DeE_Waluta { get => Pole<string>(); set => Ustaw(value); }
            public decimal DeE_KwotaWal { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal DeE_KursWal { get => Pole<decimal>(); set => Ustaw(value); }
            public int DeE_Rozrachunki { get => Pole<int>(); set => Ustaw(value); }
        }
        public class DekElemDataTable : TabelaTypowana<DekElemRow> { }

        public class ImportElemRow : WierszTypowany
        {
            internal ImportElemRow(DataRowBuilder rb) : base(rb) { }
            public string IdentyfikatorKsiegowy { get => Pole<string>(); set => Ustaw(value); }
            public DateTime ImE_TSImport { get => Pole<DateTime>(); set => Ustaw(value); }
            public DateTime ImE_TSOptima { get => Pole<DateTime>(); set => Ustaw(value); }
            public int NewDokId { get => Pole<int>(); set => Ustaw(value); }
            public int ImE_OptimaId { get => Pole<int>(); set => Ustaw(value); }
        }
        public class ImportElemDataTable : TabelaTypowana<ImportElemRow> { }
    }
}
