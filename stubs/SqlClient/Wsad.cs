// Stand-in for SQL Server over SQLite: a T-SQL batch split into statements (with or without ';'), and its run on
// SQLite. Procedures: CREATE PROCEDURE stores name, parameters and body in the table __procedures of the same .db file;
// EXEC binds the arguments and runs the body. CREATE TRIGGER (the rest of the batch, in SQLite's syntax) runs as it is.
// Of T-SQL's control flow only IF/ELSE and BEGIN/END are understood; every result set is collected (its column types
// from all its rows) and read in order.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    // One statement; Rodzaj: sql, if, blok, exec, proc (CREATE PROCEDURE), nic.
    internal sealed class Instr
    {
        internal string Rodzaj;
        internal string Tekst;
        internal Instr Tak, Nie;
        internal List<Instr> Lista;
    }

    internal sealed class Parser
    {
        private static readonly Regex Token = new Regex(@"\G\s*(\[[^\]]*\]?|""[^""]*""?|[@#$\w]+|[\uE000-\uF8FF]|\S)");
        private readonly List<Match> t = new List<Match>();
        private readonly string m;
        private int p;

        private Parser(string m)
        {
            this.m = m;
            for (Match x = Token.Match(m); x.Success && x.Groups[1].Length > 0; x = x.NextMatch()) t.Add(x);
        }

        internal static List<Instr> Parsuj(string masked)
        {
            var parser = new Parser(masked);
            var lista = new List<Instr>();
            while (parser.p < parser.t.Count)
            {
                Instr i = parser.Instrukcja();
                if (i != null) lista.Add(i);
            }
            return lista;
        }

        private string S(int i) { return i < t.Count ? t[i].Groups[1].Value.ToUpperInvariant() : ""; }
        private string Od(int od, int koniec) { return m.Substring(t[od].Groups[1].Index, koniec - t[od].Groups[1].Index); }

        private Instr Instrukcja()
        {
            while (S(p) == ";") p++;
            if (p >= t.Count) return null;
            string k = S(p);
            if (k == "BEGIN" && S(p + 1) != "TRAN" && S(p + 1) != "TRANSACTION")
            {
                var blok = new Instr { Rodzaj = "blok", Lista = new List<Instr>() };
                for (p++; ; )
                {
                    while (S(p) == ";") p++;
                    if (p >= t.Count || S(p) == "END") break;
                    blok.Lista.Add(Instrukcja());
                }
                p++;
                return blok;
            }
            if (k == "IF")
            {
                int start = ++p;
                var warunek = new Instr { Rodzaj = "if", Tekst = Od(start, Konsumuj(true)) };
                warunek.Tak = Instrukcja();
                while (S(p) == ";") p++;
                if (S(p) == "ELSE") { p++; warunek.Nie = Instrukcja(); }
                return warunek;
            }
            int s = p;
            if (k == "CREATE" && (S(p + 1) == "PROC" || S(p + 1) == "PROCEDURE"))
            {
                p = t.Count;
                return new Instr { Rodzaj = "proc", Tekst = m.Substring(t[s].Groups[1].Index) };
            }
            if (k == "CREATE" && S(p + 1) == "TRIGGER")
            {
                p = t.Count;
                return new Instr { Rodzaj = "sql", Tekst = m.Substring(t[s].Groups[1].Index) };
            }
            string tekst = Od(s, Konsumuj(false));
            string rodzaj = "sql";
            // Unlike SQL Server, SET options without a variable, BEGIN TRAN, COMMIT, ROLLBACK,
            // PRINT and USE do nothing here. No transaction is opened, so a ROLLBACK undoes none
            // of the batch's changes, PRINT sends no message and USE stays on the same database.
            if (k == "EXEC" || k == "EXECUTE") rodzaj = "exec";
            else if (k == "SET" && !S(s + 1).StartsWith("@")) rodzaj = "nic";
            else if (k == "BEGIN" || k == "COMMIT" || k == "ROLLBACK" || k == "PRINT" || k == "USE") rodzaj = "nic";
            return new Instr { Rodzaj = rodzaj, Tekst = tekst };
        }

        // Moves past one statement (or an IF condition) and returns the end of its text. A statement ends at ';', at
        // END/ELSE outside CASE, or where a keyword at parenthesis level 0 starts the next statement.
        private int Konsumuj(bool warunek)
        {
            int start = p, glebokosc = 0, przypadki = 0, koniec = t[p].Groups[1].Index;
            string pierwszy = S(p), poprzedni = "";
            bool set = false, select = false, values = false;
            for (; p < t.Count; p++)
            {
                string k = S(p);
                if (k == "(") glebokosc++;
                else if (k == ")") glebokosc--;
                else if (glebokosc == 0 && (p > start || warunek))
                {
                    if (k == ";") { p++; break; }
                    if (k == "CASE") przypadki++;
                    else if (przypadki > 0 && (k == "END" || k == "ELSE")) przypadki -= k == "END" ? 1 : 0;
                    else if ((k == "END" || k == "ELSE") && p > start) break;
                    else if (p > start && Nastepna(k, poprzedni, pierwszy, set, select, values, warunek)) break;
                    set |= k == "SET";
                    select |= k == "SELECT";
                    values |= k == "VALUES";
                }
                koniec = t[p].Groups[1].Index + t[p].Groups[1].Length;
                poprzedni = k;
            }
            return koniec;
        }

        private static bool Nastepna(string k, string poprzedni, string pierwszy, bool set, bool select, bool values, bool warunek)
        {
            switch (k)
            {
                case "SELECT":
                    if (warunek) return true;
                    if (poprzedni == "UNION" || poprzedni == "ALL" || poprzedni == "EXCEPT" || poprzedni == "INTERSECT" || poprzedni == "AS") return false;
                    return !((pierwszy == "WITH" || pierwszy == "INSERT") && !select && !values);
                case "SET": return poprzedni != "DELETE" && poprzedni != "UPDATE" && !(pierwszy == "UPDATE" && !set);
                case "INSERT": case "UPDATE": case "DELETE": return poprzedni != "ON";
                case "IF": return poprzedni != "TABLE" && poprzedni != "VIEW" && poprzedni != "INDEX";
                case "DROP": return pierwszy != "ALTER";
                case "ALTER": case "BEGIN": case "EXEC": case "EXECUTE": case "PRINT": case "CREATE":
                case "TRUNCATE": case "MERGE": case "WHILE": case "COMMIT": case "ROLLBACK": case "USE":
                    return true;
                default: return false;
            }
        }
    }

    internal sealed class Wykonanie
    {
        private static readonly Regex Zmienna = new Regex(@"(?<![\w@])@\w+");
        private static readonly Regex DataIso = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{1,3})?$");
        private static readonly Regex Procedura1 = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+((?:\[[^\]]+\]|[\w#]+)(?:\s*\.\s*(?:\[[^\]]+\]|[\w#]+))*)(.*?)\bAS\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Wywolanie = new Regex(@"^\s*EXEC(?:UTE)?\s+((?:\[[^\]]+\]|[\w#]+)(?:\s*\.\s*(?:\[[^\]]+\]|[\w#]+))*)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Deklaracja = new Regex(@"^\s*(@\w+)\s+(?:AS\s+)?(.+?)(?:\s*=\s*(.+?))?(?:\s+(?:OUTPUT|OUT|READONLY))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Nazwany = new Regex(@"^\s*(@\w+)\s*=\s*(.+?)\s*$", RegexOptions.Singleline);
        private static readonly Type[] Liczby = { typeof(int), typeof(long), typeof(double), typeof(decimal) };

        private const string TabelaProcedur = "CREATE TABLE IF NOT EXISTS __procedures (name TEXT PRIMARY KEY, params TEXT, body TEXT)";
        private readonly SqliteConnection pol;
        private readonly Dictionary<string, object> zmienne = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<DataTable> wyniki;
        private readonly Wykonanie glowne;
        private int zmienione = -1;

        internal Wykonanie(SqliteConnection pol) : this(pol, null) { }

        private Wykonanie(SqliteConnection pol, Wykonanie glowne)
        {
            (this.pol, this.glowne, wyniki) = (pol, glowne ?? this, glowne?.wyniki ?? new List<DataTable>());
            zmienne["@__rowcount"] = 0L;
        }

        internal int Zmienione => zmienione;

        // A variable as bound to SQLite; typ: its declared T-SQL type, null for a value as it is.
        internal void Ustaw(string nazwa, object wartosc, string typ)
        {
            zmienne[nazwa] = typ != null ? Wartosci.Zrzutuj(wartosc, typ) : Wartosci.DoSqlite(wartosc);
        }

        internal SqlDataReader Czytnik(SqlConnection doZamkniecia)
        {
            DataTable[] tabele = wyniki.Count > 0 ? wyniki.ToArray() : new[] { new DataTable() };
            return new SqlDataReader(new DataTableReader(tabele), doZamkniecia, zmienione);
        }

        // One masked statement rewritten to SQLite, with the variables it names bound.
        private SqliteCommand Polecenie(Maska maska, string m)
        {
            string przepisany = TSql.Przepisz(m);
            var c = new SqliteCommand(maska.Odkryj(przepisany), pol);
            var dodane = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match z in Zmienna.Matches(przepisany))
            {
                object v;
                if (!dodane.Add(z.Value)) continue;
                if (!zmienne.TryGetValue(z.Value, out v)) throw new InvalidOperationException("Must declare the scalar variable \"" + z.Value + "\".");
                c.Parameters.Add(new SqliteParameter(z.Value, v));
            }
            return c;
        }

        internal void Wykonaj(Maska maska, List<Instr> lista)
        {
            foreach (Instr i in lista) Jedna(maska, i);
        }

        private void Jedna(Maska maska, Instr i)
        {
            if (i == null) return;
            switch (i.Rodzaj)
            {
                case "blok": Wykonaj(maska, i.Lista); break;
                case "if":
                    if (Convert.ToInt64(Skalar(maska, "CASE WHEN " + i.Tekst + " THEN 1 ELSE 0 END"), CultureInfo.InvariantCulture) == 1) Jedna(maska, i.Tak);
                    else Jedna(maska, i.Nie);
                    break;
                case "exec": Exec(maska, i.Tekst); break;
                case "proc": Zapisz(maska.Odkryj(i.Tekst)); break;
                case "nic": break;
                default: Sql(maska, i.Tekst); break;
            }
        }

        // Runs one statement: its result sets are collected; a statement without one (INSERT, UPDATE, ...) counts its rows.
        private void Sql(Maska maska, string m)
        {
            long wierszy = 0;
            bool zbior = false;
            using (SqliteCommand c = Polecenie(maska, m))
            using (SqliteDataReader r = c.ExecuteReader())
            {
                do
                {
                    if (r.FieldCount == 0) continue;
                    DataTable tabela = Tabela(r);
                    wyniki.Add(tabela);
                    wierszy = tabela.Rows.Count;
                    zbior = true;
                } while (r.NextResult());
                r.Close();
                if (!zbior && r.RecordsAffected >= 0)
                {
                    glowne.zmienione = Math.Max(glowne.zmienione, 0) + r.RecordsAffected;
                    wierszy = r.RecordsAffected;
                }
            }
            zmienne["@__rowcount"] = wierszy;
        }

        private object Skalar(Maska maska, string wyrazenie)
        {
            using (SqliteCommand c = Polecenie(maska, "SELECT " + wyrazenie)) return c.ExecuteScalar();
        }

        private void Exec(Maska maska, string m)
        {
            Match z = Wywolanie.Match(m);
            var argumenty = new List<KeyValuePair<string, object>>();
            foreach (string a0 in TSql.Podziel(z.Groups[2].Value, ','))
            {
                // OUTPUT and OUT are dropped, and after the call no value is copied back into the
                // caller's variables. SQL Server assigns output parameters back to them.
                string a = Regex.Replace(a0, @"\s+(?:OUTPUT|OUT)\s*$", "", RegexOptions.IgnoreCase).Trim();
                if (a.Length == 0) continue;
                Match n = Nazwany.Match(a);
                string wyrazenie = n.Success ? n.Groups[2].Value : a;
                object v;
                // An argument that is not a known @variable is evaluated as SELECT of its text.
                // Expressions and function calls are therefore accepted here, while SQL Server
                // allows only constants, variables and DEFAULT as EXEC arguments.
                if (!Regex.IsMatch(wyrazenie, @"^@\w+$") || !zmienne.TryGetValue(wyrazenie, out v)) v = Skalar(maska, wyrazenie);
                argumenty.Add(new KeyValuePair<string, object>(n.Success ? n.Groups[1].Value : null, v));
            }
            Procedura(z.Groups[1].Value, argumenty);
        }

        // Runs a stored procedure; an argument with a null key is positional.
        private void Procedura(string nazwa, List<KeyValuePair<string, object>> argumenty)
        {
            string parametry = null, cialo = null;
            if (Sqlite("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '__procedures'").Rows.Count > 0)
            {
                DataTable t = Sqlite("SELECT params, body FROM __procedures WHERE name = @n", Nazwa(nazwa));
                if (t.Rows.Count > 0) { parametry = (string)t.Rows[0][0]; cialo = (string)t.Rows[0][1]; }
            }
            if (cialo == null) throw new InvalidOperationException("Could not find stored procedure '" + nazwa + "'.");
            var w = new Wykonanie(pol, glowne);
            Maska maskaP = Maska.Zrob(parametry);
            string lista = maskaP.Tekst.Trim();
            if (lista.StartsWith("(") && lista.EndsWith(")")) lista = lista.Substring(1, lista.Length - 2);
            int pozycja = 0;
            foreach (string d in TSql.Podziel(lista, ','))
            {
                if (d.Trim().Length == 0) continue;
                Match z = Deklaracja.Match(d);
                string p = z.Groups[1].Value;
                int i = argumenty.FindIndex(a => string.Equals(a.Key, p, StringComparison.OrdinalIgnoreCase));
                if (i < 0 && pozycja < argumenty.Count && argumenty[pozycja].Key == null) i = pozycja;
                pozycja++;
                // A parameter with neither an argument nor a default is bound to null, and extra
                // positional arguments are ignored. SQL Server fails the call in both cases,
                // reporting a parameter that was not supplied or too many arguments.
                object v = i >= 0 ? argumenty[i].Value : z.Groups[3].Success ? Skalar(maskaP, z.Groups[3].Value) : null;
                w.Ustaw(p, v, z.Groups[2].Value);
            }
            Maska maskaC = Maska.Zrob(cialo);
            w.Wykonaj(maskaC, Parser.Parsuj(maskaC.Tekst));
        }

        private void Zapisz(string tekst)
        {
            Match z = Procedura1.Match(tekst);
            if (!z.Success) throw new NotSupportedException("This CREATE PROCEDURE is not understood by the SQL Server stand-in.");
            // The key keeps only the last part of the name, lowercased, so dbo.P and CDN.P are one
            // procedure here. INSERT OR REPLACE lets a second CREATE PROCEDURE overwrite the
            // first, where SQL Server reports that the object already exists.
            Sqlite(TabelaProcedur + "; INSERT OR REPLACE INTO __procedures (name, params, body) VALUES (@n, @p, @b)", Nazwa(z.Groups[1].Value), z.Groups[2].Value, z.Groups[3].Value);
        }

        // The stand-in's own SQL (no rewrite); values bind to @n, @p, @b in order.
        private DataTable Sqlite(string sql, params string[] wartosci)
        {
            using (var c = new SqliteCommand(sql, pol))
            {
                for (int i = 0; i < wartosci.Length; i++) c.Parameters.Add(new SqliteParameter(new[] { "@n", "@p", "@b" }[i], wartosci[i]));
                using (SqliteDataReader r = c.ExecuteReader()) return Tabela(r);
            }
        }

        // [CDN].[Name] / CDN.Name / Name -> name, the key in __procedures.
        private static string Nazwa(string nazwa) => nazwa.Split('.').Last().Trim().Trim('[', ']', '"', ';', ' ').ToLowerInvariant();

        // Reads the current result set as SQL Server gives it. A column's type is that of its values: int and long,
        // double and decimal among them widen to decimal (SQLite keeps a whole DECIMAL value as an integer, and an
        // expression has no declared type); other mixed values give object.
        private static DataTable Tabela(SqliteDataReader r)
        {
            var tabela = new DataTable();
            var wiersze = new List<object[]>();
            while (r.Read())
            {
                var w = new object[r.FieldCount];
                for (int k = 0; k < w.Length; k++) w[k] = Wartosc(r, k);
                wiersze.Add(w);
            }
            for (int k = 0; k < r.FieldCount; k++)
            {
                Type typ = null;
                foreach (object[] w in wiersze)
                {
                    if (w[k] is DBNull) continue;
                    Type t = w[k].GetType();
                    typ = typ == null || typ == t ? t : Array.IndexOf(Liczby, typ) >= 0 && Array.IndexOf(Liczby, t) >= 0 ? typeof(decimal) : typeof(object);
                }
                string nazwa = r.GetName(k);
                if (string.IsNullOrEmpty(nazwa) || tabela.Columns.Contains(nazwa)) nazwa = "Column" + (k + 1);
                Type pusty = r.GetFieldType(k) ?? typeof(object);
                tabela.Columns.Add(nazwa, typ ?? (pusty == typeof(long) && JestInt(r, k) ? typeof(int) : pusty));
            }
            foreach (object[] w in wiersze) tabela.Rows.Add(w);
            return tabela;
        }

        // SQLite's value typed by the column's declared T-SQL type (DATETIME/DATE -> DateTime, DECIMAL/NUMERIC/MONEY ->
        // decimal, BIT -> bool); a 64-bit integer of an INT/INTEGER column or of an expression becomes int, and an
        // expression's date text a DateTime, as on SQL Server.
        private static object Wartosc(SqliteDataReader r, int k)
        {
            object v;
            try { v = r.GetValue(k); }
            catch (FormatException) { v = r.GetString(k); } // e.g. a DATETIME column holding text that is no date
            if (v is long l && l >= int.MinValue && l <= int.MaxValue && JestInt(r, k)) return (int)l;
            if (v is string s && DataIso.IsMatch(s) && string.IsNullOrEmpty(r.GetDataTypeName(k)))
                return DateTime.ParseExact(s, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFF" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            return v;
        }

        private static bool JestInt(SqliteDataReader r, int k)
        {
            string t = r.GetDataTypeName(k) ?? "";
            return t.Length == 0 || t.StartsWith("INT", StringComparison.OrdinalIgnoreCase);
        }
    }
}
