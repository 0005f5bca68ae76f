/*
 * Loads production plan lines from the ERP database from a given day onwards and builds the filter
 * lists and the product-by-day quantity matrix. getNagFromDataBase runs the query into
 * PozycjePlanu and cuts each date to its day. It then fills the four filter tables, each headed by
 * an "all" row, and calls agregujInfo with no filters. agregujInfo can then be called again at any
 * time with other filter values. Each call rebuilds Towary and the pierwszyDzien..ostatniDzien
 * range only from rows already held in PozycjePlanu, without going back to the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Plan produkcji: pozycje dokumentów planu (dokumenty ERP rodzaju Isc_ImpTyp schematu "Plany") od wskazanego dnia,
    /// listy filtrów (pierwszy wiersz każdej listy = wszystkie) i macierz towar × dzień dla WysylkiDGV.
    /// </summary>
    public class dsPlanowanie : ZbiorTypowany
    {
        /// <summary>Tekst wiersza "wszystkie" w listach filtrów; Id tego wiersza = 0.</summary>
        public const string Wszystkie = "<wszystkie>";

        public dsPlanowanie() { }

        /// <summary>
        /// First and last day that have data in the current Towary matrix; agregujInfo resets both
        /// to today when no row passes the filters.
        /// </summary>
        public DateTime pierwszyDzien = DateTime.Today;
        public DateTime ostatniDzien = DateTime.Today;
        /// <summary>
        /// Keyed by TwrNazwa rather than TwrId, so rows whose products share a name add into one
        /// entry. The day keys use ToShortDateString, which follows the current culture, so readers
        /// must build keys the same way.
        /// </summary>
        public Hashtable Towary = new Hashtable();   // nazwa towaru -> Hashtable(dzień ToShortDateString -> decimal)
        /// <summary>
        /// The four filter values most recently passed to agregujInfo, kept so the current
        /// selection can be read back.
        /// </summary>
        public int KntId;
        public string KntGr;
        public int MagId;
        public string GrpProd;

        public PozycjePlanuDataTable PozycjePlanu { get; } = new PozycjePlanuDataTable();
        public KontrahenciDataTable Kontrahenci { get; } = new KontrahenciDataTable();
        public KntGrupaDataTable KntGrupa { get; } = new KntGrupaDataTable();
        public MagazynyDataTable Magazyny { get; } = new MagazynyDataTable();
        public GrupaProdDataTable GrupaProd { get; } = new GrupaProdDataTable();

        /// <summary>
        /// Contractor group and production group come through ISNULL as '' when the left joins find
        /// nothing, so the string filters in agregujInfo compare against '' rather than null.
        /// Cancelled documents are excluded.
        /// </summary>
        const string zapytaniePlanu =
            "select TrE_TrEId as ElemId, TrN_TrNId as DokId, TrE_TwrId as TwrId, TrN_MagZrdId as MagId, Mag_Symbol as MagKod, " +
            "ISNULL(Knt_Grupa, '') as KntGrupa, TrN_DataDok as Data, TrN_NumerPelny as DokNumer, TrN_PodId as KntId, Knt_Kod as KntKod, " +
            "Twr_Kod as TwrKod, Twr_Nazwa as TwrNazwa, Twr_JM as TwrJM, TrE_Ilosc as Ilosc, ISNULL(TwG_Kod, '') as GrupaProdukcja " +
            "from CDN.TraNag join CDN.TraElem on TrE_TrNId = TrN_TrNId join CDN.Towary on Twr_TwrId = TrE_TwrId " +
            "left join CDN.TwrGrupy on TwG_GIDNumer = Twr_TwGGIDNumer " +
            "left join CDN.Kontrahenci on Knt_KntId = TrN_PodId left join CDN.Magazyny on Mag_MagId = TrN_MagZrdId " +
            "where TrN_TypDokumentu = @Typ and TrN_Anulowany = 0 and TrN_DataDok >= @Od";

        /// <summary>
        /// Czyta pozycje planu od dnia odDaty z bazy ERP, buduje listy filtrów i macierz bez filtrów.
        /// </summary>
        public void getNagFromDataBase(SqlConnection conn, DateTime odDaty)
        {
            // Clearing first means a repeated load replaces the earlier data instead of adding to
            // it.
            PozycjePlanu.Clear();
            Kontrahenci.Clear();
            KntGrupa.Clear();
            Magazyny.Clear();
            GrupaProd.Clear();
            using (SqlCommand cmd = new SqlCommand(zapytaniePlanu, conn))
            {
                // The document type comes from the "Plany" import schema, so only that schema's
                // documents are read.
                cmd.Parameters.AddWithValue("@Typ", dsSchematyImportu.getSchematPlany().Isc_ImpTyp);
                // Only the date part is passed, so documents from any hour of the first day are
                // included.
                cmd.Parameters.AddWithValue("@Od", odDaty.Date);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(PozycjePlanu);
            }
            // Times are stripped so rows from the same day share one day key and the min/max range
            // compares whole days.
            foreach (PozycjePlanuRow p in PozycjePlanu)
                p.Data = p.Data.Date;
            Log.LogAdd("Plan: wczytano " + PozycjePlanu.Count + " pozycji od " + odDaty.ToShortDateString(), 0);

            // "All" rows go in first with Id 0, or Wszystkie for the string tables, which are
            // exactly the values agregujInfo treats as no filter.
            Kontrahenci.Dodaj(0, Wszystkie);
            Magazyny.Dodaj(0, Wszystkie);
            KntGrupa.Dodaj(Wszystkie, Wszystkie);
            GrupaProd.Dodaj(Wszystkie);
            // Sorted collections put the filter entries in alphabetical order by code. The
            // dictionary indexer keeps the last Id seen for a repeated code, and the sets drop
            // repeated group names.
            var knt = new SortedDictionary<string, int>();
            var mag = new SortedDictionary<string, int>();
            var grupy = new SortedSet<string>();
            var grupyProd = new SortedSet<string>();
            foreach (PozycjePlanuRow p in PozycjePlanu)
            {
                // A zero Id is skipped, so no real entry can clash with the Id 0 of the "all" row.
                // Empty group names are skipped so they never appear as a choice.
                if (p.KntId != 0) knt[p.KntKod] = p.KntId;
                if (p.MagId != 0) mag[p.MagKod] = p.MagId;
                if (p.KntGrupa != "") grupy.Add(p.KntGrupa);
                if (p.GrupaProdukcja != "") grupyProd.Add(p.GrupaProdukcja);
            }
            foreach (var k in knt) Kontrahenci.Dodaj(k.Value, k.Key);
            foreach (var m in mag) Magazyny.Dodaj(m.Value, m.Key);
            foreach (string g in grupy) KntGrupa.Dodaj(g, g);
            foreach (string g in grupyProd) GrupaProd.Dodaj(g);

            // The first matrix after a load covers every row.
            agregujInfo(0, Wszystkie, 0, Wszystkie);
        }

        /// <summary>
        /// Sumuje Ilosc pozycji po towarze i dniu dla pozycji, które przechodzą filtry (0 / "wszystkie" / "" = bez filtru),
        /// i ustawia zakres dni macierzy.
        /// </summary>
        public void agregujInfo(int kntId, string kntGrupa, int magId, string grupaProd)
        {
            // Stored before filtering so the fields always describe the matrix currently in
            // Towary.
            KntId = kntId;
            KntGr = kntGrupa;
            MagId = magId;
            GrpProd = grupaProd;
            // A new Hashtable replaces the old reference, so anyone still holding the previous
            // matrix keeps its old contents.
            Towary = new Hashtable();
            DateTime? od = null, doDnia = null;
            foreach (PozycjePlanuRow p in PozycjePlanu)
            {
                // An Id filter of 0 lets every row through. For example, with kntId = 5, a row
                // with KntId 7 is skipped.
                if (kntId != 0 && p.KntId != kntId) continue;
                if (magId != 0 && p.MagId != magId) continue;
                if (!bezFiltru(kntGrupa) && p.KntGrupa != kntGrupa) continue;
                if (!bezFiltru(grupaProd) && p.GrupaProdukcja != grupaProd) continue;
                Hashtable dni = (Hashtable)Towary[p.TwrNazwa];
                if (dni == null) Towary[p.TwrNazwa] = dni = new Hashtable();
                string dzien = p.Data.ToShortDateString();
                // Adds to the running total for that product and day. For example, rows of 3 and 2
                // for the same product on one day give 5.
                dni[dzien] = (dni[dzien] == null ? 0m : (decimal)dni[dzien]) + p.Ilosc;
                // The range is taken only over rows that passed the filters, so a narrower filter
                // can also shrink the day range.
                if (od == null || p.Data < od) od = p.Data;
                if (doDnia == null || p.Data > doDnia) doDnia = p.Data;
            }
            pierwszyDzien = od ?? DateTime.Today;
            ostatniDzien = doDnia ?? DateTime.Today;
        }

        /// <summary>
        /// Null, "" and the Wszystkie label all mean that the string filter is off.
        /// </summary>
        static bool bezFiltru(string wartosc) => string.IsNullOrEmpty(wartosc) || wartosc == Wszystkie;

        public class PozycjePlanuDataTable : TabelaTypowana<PozycjePlanuRow> { }
        /// <summary>
        /// Property names match the column aliases in zapytaniePlanu.
        /// </summary>
        public class PozycjePlanuRow : WierszTypowany
        {
            internal PozycjePlanuRow(DataRowBuilder rb) : base(rb) { }
            public int ElemId { get => Pole<int>(); set => Ustaw(value); }
            public int DokId { get => Pole<int>(); set => Ustaw(value); }
            public int TwrId { get => Pole<int>(); set => Ustaw(value); }
            public int MagId { get => Pole<int>(); set => Ustaw(value); }
            public string MagKod { get => Pole<string>(); set => Ustaw(value); }
            public string KntGrupa { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Data { get => Pole<DateTime>(); set => Ustaw(value); }
            public string DokNumer { get => Pole<string>(); set => Ustaw(value); }
            public int KntId { get => Pole<int>(); set => Ustaw(value); }
            public string KntKod { get => Pole<string>(); set => Ustaw(value); }
            public string TwrKod { get => Pole<string>(); set => Ustaw(value); }
            public string TwrNazwa { get => Pole<string>(); set => Ustaw(value); }
            public string TwrJM { get => Pole<string>(); set => Ustaw(value); }
            public decimal Ilosc { get => Pole<decimal>(); set => Ustaw(value); }
            public string GrupaProdukcja { get => Pole<string>(); set => Ustaw(value); }
        }

        public class KontrahenciDataTable : TabelaTypowana<KontrahenciRow>
        {
            /// <summary>
            /// Adds a filter entry with its Id and display code in one call.
            /// </summary>
            public void Dodaj(int id, string kod) { var r = NowyWiersz(); r.Id = id; r.Kod = kod; Dodaj(r); }
        }
        public class KontrahenciRow : WierszTypowany
        {
            internal KontrahenciRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
        }

        public class MagazynyDataTable : TabelaTypowana<MagazynyRow>
        {
            public void Dodaj(int id, string kod) { var r = NowyWiersz(); r.Id = id; r.Kod = kod; Dodaj(r); }
        }
        public class MagazynyRow : WierszTypowany
        {
            internal MagazynyRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
        }

        public class KntGrupaDataTable : TabelaTypowana<KntGrupaRow>
        {
            /// <summary>
            /// Id is a string here, because contractor groups are identified by their name.
            /// </summary>
            public void Dodaj(string id, string kod) { var r = NowyWiersz(); r.Id = id; r.Kod = kod; Dodaj(r); }
        }
        public class KntGrupaRow : WierszTypowany
        {
            internal KntGrupaRow(DataRowBuilder rb) : base(rb) { }
            public string Id { get => Pole<string>(); set => Ustaw(value); }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
        }

        public class GrupaProdDataTable : TabelaTypowana<GrupaProdRow>
        {
            public void Dodaj(string grupa) { var r = NowyWiersz(); r.Grupa = grupa; Dodaj(r); }
        }
        public class GrupaProdRow : WierszTypowany
        {
            internal GrupaProdRow(DataRowBuilder rb) : base(rb) { }
            public string Grupa { get => Pole<string>(); set => Ustaw(value); }
        }
    }
}
