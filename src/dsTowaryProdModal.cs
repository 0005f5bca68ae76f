/*
 * Reads the products offered for selection, together with their stock in the DR, MG and PR
 * warehouses and their price number 1. The caller sets TypList and then calls GetTowary, which
 * refills the Towary table from Erp.conn. Produkty limits the list to products that have at least
 * one recipe in CDN.ProdReceptury, while Towary returns every product.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Towary do wyboru w WybierzTowarModal: produkty z recepturą (Produkty) albo wszystkie towary jako składniki
    /// (Towary), ze stanami magazynów MG, PR i DR (Drobnica) i ceną nr 1 (zakupu) z bazy ERP.
    /// </summary>
    public class dsTowaryProdModal : ZbiorTypowany
    {
        public dsTowaryProdModal() { }
        public enum TypListyType { Produkty, Towary }
        /// <summary>
        /// Must be set before GetTowary is called; otherwise the enum default, Produkty, is used.
        /// </summary>
        public TypListyType TypList;
        /// <summary>
        /// Each stock column sums TwrIlosci across the warehouses with the matching symbol and
        /// gives 0 when there are none. Cena is the highest value stored for price number 1, and 0
        /// when that price is missing.
        /// </summary>
        const string zapytanieTowarow =
            "select Twr_TwrId as TwrId, Twr_Kod as TwrKod, Twr_Nazwa as TwrNazwa, " +
            "ISNULL((select SUM(TwI_Ilosc) from CDN.TwrIlosci join CDN.Magazyny on Mag_MagId = TwI_MagId where TwI_TwrId = Twr_TwrId and Mag_Symbol = 'DR'), 0) as Drobnica, " +
            "ISNULL((select SUM(TwI_Ilosc) from CDN.TwrIlosci join CDN.Magazyny on Mag_MagId = TwI_MagId where TwI_TwrId = Twr_TwrId and Mag_Symbol = 'MG'), 0) as StanMG, " +
            "ISNULL((select SUM(TwI_Ilosc) from CDN.TwrIlosci join CDN.Magazyny on Mag_MagId = TwI_MagId where TwI_TwrId = Twr_TwrId and Mag_Symbol = 'PR'), 0) as StanPR, " +
            "ISNULL((select MAX(TwC_Wartosc) from CDN.TwrCeny where TwC_TwrId = Twr_TwrId and TwC_TwCNumer = 1), 0) as Cena, " +
            "ISNULL(TwG_Kod, '') as Grupa, Twr_Typ, Twr_Produkt from CDN.Towary left join CDN.TwrGrupy on TwG_GIDNumer = Twr_TwGGIDNumer " +
            "where @Produkty = 0 or EXISTS(select * from CDN.ProdReceptury where PdR_TwrId = Twr_TwrId) order by Twr_Kod";

        /// <summary>Wczytuje listę rodzaju TypList z bazy ERP (Erp.conn).</summary>
        public void GetTowary()
        {
            // Clearing first means each call replaces the list instead of adding to it.
            Towary.Clear();
            using (SqlCommand cmd = new SqlCommand(zapytanieTowarow, Erp.conn))
            {
                cmd.Parameters.AddWithValue("@Produkty", TypList == TypListyType.Produkty ? 1 : 0);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(Towary);
            }
        }
        public TowaryDataTable Towary { get; } = new TowaryDataTable();
        /// <summary>
        /// Property names match the query aliases; Twr_Typ and Twr_Produkt keep the raw ERP column
        /// names.
        /// </summary>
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
            /// <summary>
            /// Thin wrappers over NowyWiersz and Dodaj.
            /// </summary>
            public TowaryRow NewTowaryRow() => NowyWiersz();
            public void AddTowaryRow(TowaryRow row) => Dodaj(row);
        }
    }
}
