// Stand-in for SQL Server over SQLite: the rewrite of the T-SQL that the project's statements use into SQLite, and
// nothing more. String literals are masked first (Maska), so no rewrite touches their contents.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Data.SqlClient
{
    // The text with comments removed and each string literal ('..' or N'..') replaced by one private-use character.
    internal sealed class Maska
    {
        private const char Pierwszy = '\uE000';
        internal string Tekst;
        private readonly List<string> napisy = new List<string>();

        internal static bool JestNapisem(char c) { return c >= Pierwszy && c <= '\uF8FF'; }

        internal static Maska Zrob(string sql)
        {
            var m = new Maska();
            var sb = new StringBuilder();
            int n = sql.Length;
            for (int i = 0; i < n; i++)
            {
                char c = sql[i];
                char nast = i + 1 < n ? sql[i + 1] : '\0';
                if (c == '-' && nast == '-')
                {
                    while (i + 1 < n && sql[i + 1] != '\n') i++;
                }
                else if (c == '/' && nast == '*')
                {
                    int k = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = k < 0 ? n : k + 1;
                    sb.Append(' ');
                }
                else if (c == '[' || c == '"')
                {
                    int k = sql.IndexOf(c == '[' ? ']' : '"', i + 1);
                    if (k < 0) k = n - 1;
                    sb.Append(sql, i, k - i + 1);
                    i = k;
                }
                else if (c == '\'')
                {
                    var napis = new StringBuilder();
                    for (i++; i < n; i++)
                    {
                        if (sql[i] == '\'' && i + 1 < n && sql[i + 1] == '\'') { napis.Append('\''); i++; }
                        else if (sql[i] == '\'') break;
                        else napis.Append(sql[i]);
                    }
                    int d = sb.Length;
                    if (d > 0 && (sb[d - 1] == 'N' || sb[d - 1] == 'n') && (d == 1 || !(char.IsLetterOrDigit(sb[d - 2]) || sb[d - 2] == '_')))
                        sb.Length = d - 1;
                    sb.Append((char)(Pierwszy + m.napisy.Count));
                    m.napisy.Add(napis.ToString());
                }
                else sb.Append(c);
            }
            m.Tekst = sb.ToString();
            return m;
        }

        internal string Odkryj(string tekst)
        {
            var sb = new StringBuilder();
            foreach (char c in tekst)
            {
                if (JestNapisem(c)) sb.Append('\'').Append(napisy[c - Pierwszy].Replace("'", "''")).Append('\'');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        internal string Napis(char c) { return napisy[c - Pierwszy]; }
    }

    internal static class TSql
    {
        private const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        internal const string Teraz = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
        private const string PelnaData = "strftime('%Y-%m-%d %H:%M:%f',";

        private static readonly Regex Schemat = new Regex(@"(?:\[(?:cdn|dbo)\]|\b(?:cdn|dbo)\b)\s*\.\s*(?=[\[\w])", O);
        private static readonly Regex DeleteBezFrom = new Regex(@"^(\s*)DELETE\s+(?!FROM\b)", O);
        private static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*(\d+|@\w+)\s*\)|(\d+|@\w+))(\s+PERCENT)?", O);
        private static readonly Regex Tozsamosc = new Regex(@"@@IDENTITY\b|\bSCOPE_IDENTITY\s*\(\s*\)", O);
        private static readonly Regex LiczbaWierszy = new Regex(@"@@ROWCOUNT\b", O);
        private static readonly Regex DomyslnaData = new Regex(@"\bDEFAULT\s+(?:GETDATE\s*\(\s*\)|CURRENT_TIMESTAMP)", O);
        private static readonly Regex DataTeraz = new Regex(@"\b(?:GETDATE|SYSDATETIME)\s*\(\s*\)|\bCURRENT_TIMESTAMP\b", O);
        private static readonly Regex Funkcja = new Regex(@"\b(ISNULL|YEAR|DATEADD|DATEDIFF)\s*\(", O);
        private static readonly Regex Plus = new Regex(@"(?<=[\uE000-\uF8FF]\s*)\+|\+(?=\s*[\uE000-\uF8FF])");
        private static readonly Regex Max = new Regex(@"\(\s*max\s*\)", O);
        private static readonly Regex Ddl = new Regex(@"^\s*(?:CREATE|ALTER)\b", O);
        private static readonly Regex Identity = new Regex(@"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", O);

        // Rewrites one masked T-SQL statement into SQLite.
        internal static string Przepisz(string m)
        {
            m = Schemat.Replace(m, "");
            m = Max.Replace(m, "");
            if (Ddl.IsMatch(m))
            {
                // The seed and step are dropped: IDENTITY(100,5) numbers rows 1, 2, 3 here, where
                // SQL Server gives 100, 105, 110.
                m = Identity.Replace(m, "INTEGER PRIMARY KEY AUTOINCREMENT");
                m = DomyslnaData.Replace(m, "DEFAULT (GETDATE())");
            }
            m = DeleteBezFrom.Replace(m, "$1DELETE FROM ");
            for (Match t = Top.Match(m); t.Success; t = Top.Match(m))
            {
                string n = t.Groups[2].Success ? t.Groups[2].Value : t.Groups[3].Value;
                m = m.Substring(0, t.Index) + "SELECT" + t.Groups[1].Value + m.Substring(t.Index + t.Length);
                // TOP n PERCENT loses its limit entirely, so all rows come back, where SQL Server
                // returns only that share of them.
                if (t.Groups[4].Success) continue;
                int koniec = KoniecZakresu(m, t.Index);
                while (koniec > t.Index && char.IsWhiteSpace(m[koniec - 1])) koniec--;
                m = m.Insert(koniec, " LIMIT " + n);
            }
            // last_insert_rowid() gives 0 when the connection has inserted nothing yet, where
            // SCOPE_IDENTITY() and @@IDENTITY give NULL.
            m = Tozsamosc.Replace(m, "last_insert_rowid()");
            m = LiczbaWierszy.Replace(m, "@__rowcount");
            for (int pozycja = m.Length; ;)
            {
                Match f = null;
                foreach (Match x in Funkcja.Matches(m.Substring(0, pozycja))) f = x;
                if (f == null) break;
                int otwarcie = f.Index + f.Length - 1;
                int zamkniecie = KoniecZakresu(m, otwarcie + 1);
                if (zamkniecie >= m.Length) break;
                string wnetrze = m.Substring(otwarcie + 1, zamkniecie - otwarcie - 1);
                m = m.Substring(0, f.Index) + Funkcja1(f.Groups[1].Value.ToUpperInvariant(), wnetrze) + m.Substring(zamkniecie + 1);
                pozycja = f.Index;
            }
            // Only a + beside a string literal becomes ||; col1 + col2 on two text columns stays
            // numeric addition in SQLite, where SQL Server concatenates them.
            m = Plus.Replace(m, "||");
            return DataTeraz.Replace(m, Teraz);
        }

        // The index of the ')' closing the scope that starts at od, or of a ';' at that level, or the end of the text.
        internal static int KoniecZakresu(string m, int od)
        {
            int glebokosc = 0;
            for (int i = od; i < m.Length; i++)
            {
                if (m[i] == '(') glebokosc++;
                else if (m[i] == ')' && glebokosc-- == 0) return i;
                else if (m[i] == ';' && glebokosc == 0) return i;
            }
            return m.Length;
        }

        // Splits on the separator at parenthesis level 0.
        internal static List<string> Podziel(string m, char separator)
        {
            var wynik = new List<string>();
            int glebokosc = 0, start = 0;
            for (int i = 0; i < m.Length; i++)
            {
                if (m[i] == '(') glebokosc++;
                else if (m[i] == ')') glebokosc--;
                else if (m[i] == separator && glebokosc == 0) { wynik.Add(m.Substring(start, i - start)); start = i + 1; }
            }
            wynik.Add(m.Substring(start));
            return wynik;
        }

        private static string Funkcja1(string nazwa, string wnetrze)
        {
            List<string> a = Podziel(wnetrze, ',');
            switch (nazwa)
            {
                // IFNULL keeps the type of whichever argument it returns, while SQL Server's
                // ISNULL converts the result to the first argument's type.
                case "ISNULL": return "IFNULL(" + wnetrze + ")";
                case "YEAR": return "CAST(strftime('%Y'," + wnetrze + ") AS INTEGER)";
                case "DATEADD": return DateAdd(a[0].Trim().ToLowerInvariant(), a[1], a[2]);
                default: // DATEDIFF: days only
                    if (a[0].Trim().ToLowerInvariant() != "day") throw new NotSupportedException("DATEDIFF(" + a[0].Trim() + ", ...) is not supported by the SQL Server stand-in.");
                    return "CAST(ROUND(julianday(strftime('%Y-%m-%d'," + a[2] + "))-julianday(strftime('%Y-%m-%d'," + a[1] + "))) AS INTEGER)";
            }
        }

        // DATEADD's part -> the multiple and the unit of an SQLite date modifier.
        private static readonly Dictionary<string, string> Jednostki = new Dictionary<string, string>
        {
            { "year", "1 years" }, { "yy", "1 years" }, { "yyyy", "1 years" }, { "quarter", "3 months" }, { "qq", "3 months" },
            { "month", "1 months" }, { "mm", "1 months" }, { "m", "1 months" }, { "week", "7 days" }, { "wk", "7 days" },
            { "day", "1 days" }, { "dd", "1 days" }, { "d", "1 days" }, { "dayofyear", "1 days" }, { "dy", "1 days" },
            { "hour", "1 hours" }, { "hh", "1 hours" }, { "minute", "1 minutes" }, { "mi", "1 minutes" }, { "second", "1 seconds" }, { "ss", "1 seconds" },
        };

        private static string DateAdd(string czesc, string n, string d)
        {
            string j;
            if (!Jednostki.TryGetValue(czesc, out j)) throw new NotSupportedException("DATEADD(" + czesc + ", ...) is not supported by the SQL Server stand-in.");
            string[] mj = j.Split(' ');
            // SQLite month arithmetic rolls over: DATEADD(month, 1, '2001-03-31') gives 2001-05-01
            // here, while SQL Server stops at 2001-04-30.
            return PelnaData + d + ",(CAST((" + n + ") AS INTEGER)*" + mj[0] + ")||' " + mj[1] + "')";
        }
    }
}
