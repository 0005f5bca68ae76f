// Stand-in for Optima.PrintHelper.exe (not the ERP's program): the printout of a document as a small PDF.
//   Optima.PrintHelper.exe --trn <TrNId> --firma <baza> --out <plik.pdf> [--operator, --optima-dir, --procedura, --wydruk, --moduly]
// Reads the document (number, lines) from <firma>.db of the stand-in ERP database in $OPTIMAEDI_DB; the other options
// (and the password in OPTIMA_PRINT_PASSWORD) are taken and not used. Exit code 0 = PDF written, 1 = no such document
// or an error, 2 = wrong arguments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace PrintHelper
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var opcje = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < args.Length; i += 2) opcje[args[i].TrimStart('-')] = args[i + 1];
            if (!opcje.TryGetValue("trn", out string trn) || !opcje.TryGetValue("out", out string plik)
                || !opcje.TryGetValue("firma", out string firma) || firma == "")
            {
                Console.Error.WriteLine("Użycie: Optima.PrintHelper.exe --trn <id> --firma <baza> --out <plik.pdf>");
                return 2;
            }
            try
            {
                string katalog = Environment.GetEnvironmentVariable("OPTIMAEDI_DB");
                string baza = Path.Combine(string.IsNullOrWhiteSpace(katalog) ? Path.Combine(Environment.CurrentDirectory, "db") : katalog, firma + ".db");
                var linie = new List<string>();
                using (var polaczenie = new SqliteConnection("Data Source=" + baza + ";Version=3;Journal Mode=WAL;FailIfMissing=True"))
                {
                    polaczenie.Open();
                    using (var polecenie = new SqliteCommand("SELECT TrN_NumerPelny FROM TraNag WHERE TrN_TrNId = @id", polaczenie))
                    {
                        polecenie.Parameters.AddWithValue("@id", int.Parse(trn));
                        object numer = polecenie.ExecuteScalar();
                        if (numer == null) { Console.Error.WriteLine("Nie ma dokumentu " + trn); return 1; }
                        linie.Add("Dokument " + numer);
                    }
                    using (var polecenie = new SqliteCommand("SELECT TrE_Lp, IFNULL(Twr_Kod, TrE_TwrId), TrE_Ilosc, TrE_Cena FROM TraElem " +
                        "LEFT JOIN Towary ON Twr_TwrId = TrE_TwrId WHERE TrE_TrNId = @id ORDER BY TrE_Lp", polaczenie))
                    {
                        polecenie.Parameters.AddWithValue("@id", int.Parse(trn));
                        using (var czytnik = polecenie.ExecuteReader())
                            while (czytnik.Read())
                                linie.Add(string.Format(CultureInfo.InvariantCulture, "{0}. {1}  ilosc {2:0.####}  cena {3:0.00}",
                                    czytnik.GetValue(0), czytnik.GetValue(1), Convert.ToDecimal(czytnik.GetValue(2)), Convert.ToDecimal(czytnik.GetValue(3))));
                    }
                }
                File.WriteAllBytes(plik, Pdf(linie));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        // One A4 page, Helvetica, a line of text per entry.
        static byte[] Pdf(List<string> linie)
        {
            var tresc = new StringBuilder("BT /F1 11 Tf 50 800 Td 16 TL\n");
            foreach (string l in linie) tresc.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            tresc.Append("ET");
            string[] obiekty =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + tresc.Length + " >>\nstream\n" + tresc + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var pozycje = new List<int>();
            for (int i = 0; i < obiekty.Length; i++)
            {
                pozycje.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(obiekty[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(obiekty.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int p in pozycje) pdf.Append(p.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(obiekty.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // ASCII only, so the offsets counted in characters are byte offsets
            var ascii = new StringBuilder();
            foreach (char c in pdf.ToString()) ascii.Append(c < 128 ? c : '?');
            return Encoding.ASCII.GetBytes(ascii.ToString());
        }
    }
}
