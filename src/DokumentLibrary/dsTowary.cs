/*
 * Loads goods with a price and a stock figure from the ERP database into the Towary table, then
 * writes them out as semicolon-separated text files for two devices. getFromDataBase must run
 * first: it clears and refills Towary. SendToKolektor and SendToWaga then read every row that is
 * not marked deleted. The collector export deletes its earlier Towary_*.txt files and splits the
 * rows into numbered packages. The scale export overwrites one PLU.txt file.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;
using Ustawienia = optimaEdi.Properties.Settings;

namespace DokumentLibrary
{
    /// <summary>
    /// Towary z ceną i stanem do wysłania na urządzenia: kolektor danych (pliki w katalogu KolektorKatalog)
    /// i wagę (plik PLU.txt w katalogu WagaKatalog).
    /// </summary>
    public class dsTowary : ZbiorTypowany
    {
        public TowaryDataTable Towary { get; } = new TowaryDataTable();

        public dsTowary() { }

        /// <summary>
        /// Towary grupy (groupId 0 = wszystkie) z ceną o numerze priceId (0 = cena domyślna towaru) i stanem
        /// magazynu magId (0 = wszystkich); naWage: tylko sprzedawane na wagę (jednostka kg);
        /// rotated: tylko towary, które wystąpiły na dokumentach.
        /// </summary>
        public void getFromDataBase(SqlConnection conn, int magId, int priceId, int groupId, bool naWage, bool rotated)
        {
            Towary.Clear();
            // The price subquery takes MAX over the matching price rows, so duplicate rows for one
            // price number yield the highest value. With @CenaId 0 the CASE picks the goods' own
            // Twr_TwCNumer. ISNULL turns a missing price or stock into 0 instead of NULL. The
            // naWage and rotated filters are fixed clauses appended as text, so only the three ids
            // go as parameters.
            string sql = "SELECT Twr_TwrId AS TwrId, Twr_Kod AS Kod, Twr_Nazwa AS Nazwa, Twr_EAN AS EAN, Twr_JM AS JM, "
                + "ISNULL((SELECT MAX(TwC_Wartosc) FROM CDN.TwrCeny WHERE TwC_TwrId = Twr_TwrId AND TwC_TwCNumer = CASE WHEN @CenaId = 0 THEN Twr_TwCNumer ELSE @CenaId END), 0) AS Cena, "
                + "ISNULL((SELECT SUM(TwI_Ilosc) FROM CDN.TwrIlosci WHERE TwI_TwrId = Twr_TwrId AND (@MagId = 0 OR TwI_MagId = @MagId)), 0) AS Stan "
                + "FROM CDN.Towary WHERE (@GrupaId = 0 OR Twr_TwGGIDNumer = @GrupaId)"
                + (naWage ? " AND UPPER(Twr_JM) = 'KG'" : "")
                + (rotated ? " AND EXISTS (SELECT 1 FROM CDN.TraElem WHERE TrE_TwrId = Twr_TwrId)" : "")
                + " ORDER BY Twr_Kod";
            var tabela = new DataTable();
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@CenaId", priceId);
                cmd.Parameters.AddWithValue("@MagId", magId);
                cmd.Parameters.AddWithValue("@GrupaId", groupId);
                using (var da = new SqlDataAdapter(cmd)) da.Fill(tabela);
            }
            // Wczytaj copies columns by name, so the SELECT aliases must match the TowaryRow
            // property names.
            foreach (DataRow r in tabela.Rows) Towary.Wczytaj(r);
            // Marks the loaded rows as Unchanged, so they do not count as newly added.
            Towary.AcceptChanges();
            Log.LogAdd("Towary do eksportu: " + Towary.Count, 3);
        }

        /// <summary>
        /// Zapisuje towary dla kolektora: pliki Towary_001.txt, Towary_002.txt, … po packageSize towarów
        /// (0 = jeden plik), wiersz "Kod;EAN;Nazwa;JM;Cena;Stan". Poprzednie pliki Towary_*.txt są usuwane.
        /// </summary>
        public void SendToKolektor(int packageSize)
        {
            string katalog = Ustawienia.Default.KolektorKatalog;
            Directory.CreateDirectory(katalog);
            foreach (string stary in Directory.GetFiles(katalog, "Towary_*.txt")) File.Delete(stary);
            // Deleted rows are skipped because reading their fields would throw.
            var wiersze = Towary.Rows.Cast<TowaryRow>().Where(t => t.RowState != DataRowState.Deleted).ToList();
            // A packageSize of 0 or less puts all rows in one file. Math.Max keeps the step at
            // least 1, so an empty table cannot loop forever. Example: 250 rows with packageSize
            // 100 give Towary_001 to Towary_003 holding 100, 100 and 50 rows. With no rows the
            // loop writes nothing, but the old files are already gone.
            int rozmiar = packageSize > 0 ? packageSize : Math.Max(wiersze.Count, 1);
            int pliki = 0;
            for (int i = 0; i < wiersze.Count; i += rozmiar)
            {
                pliki++;
                File.WriteAllLines(Path.Combine(katalog, "Towary_" + pliki.ToString("000") + ".txt"),
                    wiersze.Skip(i).Take(rozmiar).Select(t => string.Join(";", t.Kod, t.EAN, t.Nazwa, t.JM,
                        t.Cena.ToString("0.00", CultureInfo.InvariantCulture), t.Stan.ToString("0.###", CultureInfo.InvariantCulture))));
            }
            Log.LogAdd("Kolektor: " + wiersze.Count + " towarów w " + pliki + " plikach, katalog " + katalog, 3);
        }

        /// <summary>Zapisuje plik wagi PLU.txt: wiersz "PLU;Kod;Nazwa;Cena", numer PLU = id towaru.</summary>
        public void SendToWaga()
        {
            string katalog = Ustawienia.Default.WagaKatalog;
            Directory.CreateDirectory(katalog);
            var wiersze = Towary.Rows.Cast<TowaryRow>().Where(t => t.RowState != DataRowState.Deleted).ToList();
            // The PLU number written is the database id TwrId. The price always has two decimals,
            // so 12.5 is written as "12.50".
            File.WriteAllLines(Path.Combine(katalog, "PLU.txt"), wiersze.Select(t => string.Join(";", t.TwrId, t.Kod, t.Nazwa,
                t.Cena.ToString("0.00", CultureInfo.InvariantCulture))));
            Log.LogAdd("Waga: " + wiersze.Count + " towarów, katalog " + katalog, 3);
        }

        public class TowaryDataTable : TabelaTypowana<TowaryRow> { }
        /// <summary>
        /// Each property reads and writes the column of its own name, and a NULL reads as "" or 0.
        /// </summary>
        public class TowaryRow : WierszTypowany
        {
            internal TowaryRow(DataRowBuilder rb) : base(rb) { }
            public int TwrId { get => Pole<int>(); set => Ustaw(value); }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
            public string EAN { get => Pole<string>(); set => Ustaw(value); }
            public string JM { get => Pole<string>(); set => Ustaw(value); }
            public decimal Cena { get => Pole<decimal>(); set => Ustaw(value); }
            public decimal Stan { get => Pole<decimal>(); set => Ustaw(value); }
        }
    }
}
