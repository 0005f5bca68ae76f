/*
 * Reads a semicolon-separated UTF-8 file into an existing DataTable whose columns define which
 * names the header may use. The header is checked first, so an unknown column stops the read
 * before any row is added. Each later non-blank line becomes one row: its fields are matched to
 * the header columns by position and converted to each column's type.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Pliki CSV importów (delegacje, pracownicy): pierwszy wiersz to nazwy kolumn tabeli (w dowolnej kolejności),
    /// separator ';', kwoty z przecinkiem albo kropką, daty rrrr-mm-dd [gg:mm]; puste pole = brak wartości.
    /// </summary>
    internal static class PlikCsv
    {
        internal static void Wczytaj(DataTable tabela, string plik)
        {
            tabela.Clear();
            string[] linie = File.ReadAllLines(plik, Encoding.UTF8);
            if (linie.Length == 0) return;
            string[] kolumny = linie[0].Split(';').Select(k => k.Trim()).ToArray();
            // The table has already been cleared, so a bad header leaves it empty.
            foreach (string k in kolumny.Where(k => !tabela.Columns.Contains(k)))
                throw new InvalidDataException("Plik " + plik + ": nieznana kolumna '" + k + "'");
            foreach (string linia in linie.Skip(1).Where(l => l.Trim() != ""))
            {
                DataRow wiersz = tabela.NewRow();
                string[] pola = linia.Split(';');
                // Fields past the header are ignored, and a short line leaves its remaining
                // columns unset.
                for (int i = 0; i < kolumny.Length && i < pola.Length; i++)
                {
                    string v = pola[i].Trim();
                    Type typ = tabela.Columns[kolumny[i]].DataType;
                    if (v == "") continue;
                    // Commas become dots before the invariant parse, so "12,50" and "12.50" both
                    // give 12.5.
                    wiersz[kolumny[i]] = typ == typeof(string) ? v
                        : typ == typeof(DateTime) ? DateTime.Parse(v, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(v.Replace(',', '.'), typ, CultureInfo.InvariantCulture);
                }
                tabela.Rows.Add(wiersz);
            }
            Log.LogAdd("Wczytano " + tabela.Rows.Count + " wierszy z pliku " + plik, 3);
        }
    }
}
