using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsDokument (base of optimaEdi.dsDokumentOpt)
    public class dsDokument : ZbiorTypowany
    {
        public dsDokument() { }

        // header values (seller / invoice)
        public string InvoiceNumber;
        public int SellerId;
        public string SellerTaxID;
        public string SellerName;
        public string SellerILN;
        public string SellerCode;
        public string SellerAccountNumber;
        public string SellerStreetAndNumber;
        public string SellerPostalCode;
        public string SellerCountry;
        public string SellerCityName;

        // SQL texts
        public string porzadkujZamowieniaNaKorekte;
        public string getListaZamowieniaNaKorekte;
        public string getZamowienieKorekta;
        public string getFakturaPozycjeDoKorekty;

        // tables
        public ListaTrnDataTable ListaTrn { get; } = new ListaTrnDataTable();
        public KorektaZamowieniaDataTable KorektaZamowienia { get; } = new KorektaZamowieniaDataTable();
        public FakturyDataTable Faktury { get; } = new FakturyDataTable();
        public FsDoKorektyDataTable FsDoKorekty { get; } = new FsDoKorektyDataTable();

        // static
        public static void PreExecquteQuery(SqlConnection conn, string query) { throw new NotImplementedException("#9"); }

        // non-virtual instance methods used
        /// <summary>Import dokumentu z wiersza źródła schematu (wołany przez Erp.uruchomSchemat); dokForm: pokaż przed zapisem.</summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo, DokumentLibrary.dokForm dokForm) { throw new NotImplementedException("#9"); }
        public void getFromDataBase(SqlConnection conn, int trnId, int priceId, string zaznaczenia, string nagQuery, string elemQuery) { throw new NotImplementedException("#9"); }
        public void savePCMFormat(string fileName, bool markAsExported) { throw new NotImplementedException("#9"); }
        public void importujZodleglejBazy(dsSchematyImportu.ImportSchematRow schemat, bool b1, bool b2, DokumentLibrary.dokForm dokForm, DokumentLibrary.ImportZdalnyForm importForm) { throw new NotImplementedException("#9"); }
        public void ImportKolektor(dsSchematyImportu.ImportSchematRow schemat, bool b, DokumentLibrary.dokForm dokForm) { throw new NotImplementedException("#9"); }
        public void ProcesujAutomat(bool b, DokumentLibrary.dokForm dokForm) { throw new NotImplementedException("#9"); }
        public dsSchematyImportu.ImportResoult saveToOptima(bool loguj, int rodzaj, int typ, int knt, int mag, int ddf, int checkIn, int fpId, bool b, string czekajNaSchemat) { throw new NotImplementedException("#9"); }

        // virtual members overridden in optimaEdi.dsDokumentOpt
        public virtual dsDokument getNewDoc() { throw new NotImplementedException("#9"); }
        public virtual void realizujListeKorektNaZamowienie(bool loguj, SqlConnection conn, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#10"); }
        public virtual dsSchematyImportu.ImportResoult saveToERP(bool loguj, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#9"); }
        public virtual dsSchematyImportu.ImportResoult addCRMTask(bool loguj, List<dsSchematyImportu.ImportResoult> list, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#9"); }
        public virtual dsSchematyImportu.ImportResoult utworzDokumentZRealizacji(int zrodloTrNId, IList<Easyship.EasyshipRealizacja> realizacja, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#12"); }
        public virtual dsSchematyImportu.ImportResoult utworzDokumentZZamowieniaZewnetrznego(Integracje.ZamowienieZewnetrzne zam, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#12"); }
        public virtual (int erpId, string numer)? znajdzDokumentZeZrodla(int zrodloErpId, int typDocelowy) { throw new NotImplementedException("#12"); }
        public virtual (int, string)? znajdzDokumentPoNumerzeObcym(string numerObcy, int typ) { throw new NotImplementedException("#12"); }
        public virtual void zapiszNumerListu(int erpId, int? dokumentPochodnyId, string nrListu, string trackingUrl) { throw new NotImplementedException("#12"); }
        public virtual bool ObslugujePlikDokumentu => false;
        public virtual byte[] pobierzPlikDokumentu(int erpId) { throw new NotImplementedException("#12"); }
        public virtual Integracje.StatusDokumentuErp pobierzStatusDokumentu(int erpId) { throw new NotImplementedException("#12"); }

        // ---- typed rows / tables
        public class ElementsRow : WierszTypowany
        {
            internal ElementsRow(DataRowBuilder rb) : base(rb) { }
            public string EAN { get => Pole<string>(); set => Ustaw(value); }
            public string Code { get => Pole<string>(); set => Ustaw(value); }
            public int OptimaId { get => Pole<int>(); set => Ustaw(value); }
            public string OptimaKod { get => Pole<string>(); set => Ustaw(value); }
            public string Name { get => Pole<string>(); set => Ustaw(value); }
            public decimal TaxRate { get => Pole<decimal>(); set => Ustaw(value); }
            public string UnitOfMeasure { get => Pole<string>(); set => Ustaw(value); }
            public decimal InvoiceQuantity { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal InvoiceUnitNetPrice { get => Pole<decimal>(); set => Ustaw(value); }
        }

        public class ListaTrnRow : WierszTypowany
        {
            internal ListaTrnRow(DataRowBuilder rb) : base(rb) { }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
        }
        public class ListaTrnDataTable : TabelaTypowana<ListaTrnRow> { }

        public class KorektaZamowieniaRow : WierszTypowany
        {
            internal KorektaZamowieniaRow(DataRowBuilder rb) : base(rb) { }
            public string TrN_NumerPelny { get => Pole<string>(); set => Ustaw(value); }
            public int TrN_PodId { get => Pole<int>(); set => Ustaw(value); }
            public int TrN_MagZrdId { get => Pole<int>(); set => Ustaw(value); }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
            public int TrE_TrEId { get => Pole<int>(); set => Ustaw(value); }
            public double TrE_DoKorekty { get => Pole<double>(); set => Ustaw(value); }
        }
        public class KorektaZamowieniaDataTable : TabelaTypowana<KorektaZamowieniaRow> { }

        public class FakturyRow : WierszTypowany
        {
            internal FakturyRow(DataRowBuilder rb) : base(rb) { }
            public int TrN_TrNId { get => Pole<int>(); set => Ustaw(value); }
            public string TrN_NumerPelny { get => Pole<string>(); set => Ustaw(value); }
        }
        public class FakturyDataTable : TabelaTypowana<FakturyRow> { }

        public class FsDoKorektyRow : WierszTypowany
        {
            internal FsDoKorektyRow(DataRowBuilder rb) : base(rb) { }
            public int TrE_TwrId { get => Pole<int>(); set => Ustaw(value); }
            public int TrE_Lp { get => Pole<int>(); set => Ustaw(value); }
            public double TrE_DoKorekty { get => Pole<double>(); set => Ustaw(value); }
            public double TrE_IloscKorektaProp { get => Pole<double>(); set => Ustaw(value); }
        }
        public class FsDoKorektyDataTable : TabelaTypowana<FsDoKorektyRow> { }
    }
}
