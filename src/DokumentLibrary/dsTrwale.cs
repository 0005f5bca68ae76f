/*
 * Builds a yearly report of fixed assets whose inventory numbers the user has copied to the
 * clipboard, one number per line. getFromClipboard makes sure the shared Erp.conn is open and runs
 * one query per number into the Trwale table. Numbers with no match are logged. It then shows the
 * rows in a modal TrwaleWydrukForm bound to this data set.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>Wydruk środków trwałych (CDN.Trwale, umorzenia CDN.TrwaleHist) wskazanych numerami inwentarzowymi w schowku.</summary>
    public class dsTrwale : ZbiorTypowany
    {
        public TrwaleDataTable Trwale { get; } = new TrwaleDataTable();

        public dsTrwale() { }

        /// <summary>
        /// Czyta numery inwentarzowe ze schowka (jeden w wierszu) i pokazuje wydruk za rok: wartość, umorzenie w roku
        /// i wartość netto na koniec roku. Nieznany numer jest logowany i pomijany.
        /// </summary>
        public void getFromClipboard(int rok)
        {
            // Opening is delegated to the current Erp.ERP object, so it must be set before this
            // call.
            if (Erp.conn == null || Erp.conn.State != ConnectionState.Open) Erp.ERP.PolaczSql();
            // Splitting on '\n' and then trimming also removes the '\r' of Windows line ends.
            // Blank lines are dropped, and a repeated number is queried only once.
            var numery = Clipboard.GetText().Split('\n').Select(n => n.Trim()).Where(n => n != "").Distinct();
            Trwale.Clear();
            foreach (string numer in numery)
            {
                var tabela = new DataTable();
                // UmorzenieRok sums only entries dated in @Rok, while WartoscNetto subtracts all
                // entries up to and including @Rok. Example: value 10000, with 2000 booked in
                // earlier years and 1500 in this year, gives UmorzenieRok 1500 and WartoscNetto
                // 6500.
                using (var cmd = new SqlCommand("SELECT SrT_NrInwent AS NrInwent, SrT_Nazwa AS Nazwa, SrT_Wartosc AS Wartosc, "
                    + "ISNULL((SELECT SUM(SrH_Kwota) FROM CDN.TrwaleHist WHERE SrH_SrTId = SrT_SrTId AND YEAR(SrH_Data) = @Rok), 0) AS UmorzenieRok, "
                    + "SrT_Wartosc - ISNULL((SELECT SUM(SrH_Kwota) FROM CDN.TrwaleHist WHERE SrH_SrTId = SrT_SrTId AND YEAR(SrH_Data) <= @Rok), 0) AS WartoscNetto "
                    + "FROM CDN.Trwale WHERE SrT_NrInwent = @Numer", Erp.conn))
                {
                    cmd.Parameters.AddWithValue("@Rok", rok);
                    cmd.Parameters.AddWithValue("@Numer", numer);
                    using (var da = new SqlDataAdapter(cmd)) da.Fill(tabela);
                }
                if (tabela.Rows.Count == 0) Log.LogAdd("Brak środka trwałego o numerze " + numer, 4);
                foreach (DataRow r in tabela.Rows) Trwale.Wczytaj(r);
            }
            Log.LogAdd("Wydruk środków trwałych za " + rok + ": " + Trwale.Count, 3);
            // ShowDialog blocks until the user closes the report window.
            var wydruk = new TrwaleWydrukForm { dsTrwale1 = this, Text = "Środki trwałe – wydruk za rok " + rok };
            wydruk.ShowDialog();
        }

        public class TrwaleDataTable : TabelaTypowana<TrwaleRow> { }
        public class TrwaleRow : WierszTypowany
        {
            internal TrwaleRow(DataRowBuilder rb) : base(rb) { }
            public string NrInwent { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
            public decimal Wartosc { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal UmorzenieRok { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal WartoscNetto { get => Pole<decimal>(); set => Ustaw(value); }
        }
    }
}
