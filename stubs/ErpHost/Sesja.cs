// Stand-in for the ERP host program (not the ERP itself): the session (Login.CreateSession()). It makes the objects of
// the ProgIDs in ErpHost.cs, reads them from the ProgID's table in the stand-in ERP database and stores them on Save:
// INSERT (key from the table's identity, put back into ID) or UPDATE of the mapped columns, elements of nested
// collections with the parent's key, a NumerPelny for new numbered objects; one journal line per stored object.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace ErpHost
{
    public class Sesja : IDisposable
    {
        public Login Login { get; }
        internal readonly List<ObiektErp> Obiekty = new List<ObiektErp>();
        readonly Dictionary<string, ObiektErp> wczytane = new Dictionary<string, ObiektErp>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, HashSet<string>> kolumnyTabel = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        internal Sesja(Login login)
        {
            Login = login;
        }

        public object CreateObject(string progId) => CreateObject(progId, null);

        /// <summary>filtr null: the collection of the ProgID; an SQL filter: its first matching object or null.</summary>
        public object CreateObject(string progId, object filtr)
        {
            var definicja = Rejestr.Znajdz(progId);
            if (definicja.Tabela == null) return Nowy(definicja, null, null);
            var kolekcja = new KolekcjaErp(this, definicja, null, null);
            return filtr == null ? kolekcja : kolekcja.Item(filtr);
        }

        public void Save()
        {
            foreach (var o in Obiekty.Where(o => o.Rodzic == null).ToList()) Zapisz(o);
        }

        public void Dispose()
        {
            Obiekty.Clear();
            wczytane.Clear();
        }

        internal ObiektErp Nowy(Definicja definicja, ObiektErp rodzic, string kolumnaRodzica)
        {
            var o = Utworz(definicja, rodzic, kolumnaRodzica);
            o.Nowy = true;
            if (definicja.Tabela != null) o.Wartosci["ID"] = 0;
            return o;
        }

        ObiektErp Utworz(Definicja definicja, ObiektErp rodzic, string kolumnaRodzica)
        {
            var o = (ObiektErp)Activator.CreateInstance(definicja.Klasa);
            o.Definicja = definicja;
            o.Sesja = this;
            o.Rodzic = rodzic;
            o.KolumnaRodzica = kolumnaRodzica;
            Obiekty.Add(o);
            return o;
        }

        /// <summary>The objects of the rows that match; a row read before in this session gives the same object (read anew
        /// unless changed).</summary>
        internal List<ObiektErp> Wczytaj(Definicja definicja, string warunek, List<SqlParameter> parametry, ObiektErp rodzic, string kolumnaRodzica)
        {
            var wynik = new List<ObiektErp>();
            using (var polaczenie = Polacz())
            using (var polecenie = new SqlCommand("SELECT * FROM " + definicja.Tabela + (warunek.Length > 0 ? " WHERE " + warunek : "")
                + " ORDER BY " + definicja.Klucz, polaczenie))
            {
                polecenie.Parameters.AddRange(parametry.ToArray());
                using (var czytnik = polecenie.ExecuteReader())
                {
                    while (czytnik.Read())
                    {
                        string klucz = definicja.Tabela + "#" + Convert.ToInt32(czytnik[definicja.Klucz]);
                        if (!wczytane.TryGetValue(klucz, out ObiektErp o))
                        {
                            o = Utworz(definicja, rodzic, kolumnaRodzica);
                            Wypelnij(o, czytnik, false);
                            wczytane[klucz] = o;
                        }
                        else if (!o.Zmieniony) Wypelnij(o, czytnik, false);
                        wynik.Add(o);
                    }
                }
            }
            return wynik;
        }

        // Properties from the row's columns (uzupelnij: only the non-null ones the object has not got, e.g. defaults).
        static void Wypelnij(ObiektErp o, SqlDataReader czytnik, bool uzupelnij)
        {
            for (int i = 0; i < czytnik.FieldCount; i++)
            {
                string nazwa = o.Definicja.Wlasciwosc(czytnik.GetName(i));
                object v = czytnik.IsDBNull(i) ? null : czytnik.GetValue(i);
                int kropka = nazwa.IndexOf('.');
                var cel = kropka > 0 && o.Wartosc(nazwa.Substring(0, kropka)) is ObiektErp pod ? pod : o;
                if (cel != o) nazwa = nazwa.Substring(kropka + 1);
                if (!uzupelnij || (v != null && !cel.Wartosci.ContainsKey(nazwa))) cel.Wartosci[nazwa] = v;
            }
        }

        /// <summary>Stores the object when new or changed (its parent first, when that is new), then its elements.</summary>
        internal void Zapisz(ObiektErp o)
        {
            var definicja = o.Definicja;
            if (o.Usuniety || definicja?.Tabela == null) return;
            if (o.Rodzic != null && o.Rodzic.Nowy)
            {
                Zapisz(o.Rodzic);
                return;
            }
            if (o.Nowy || o.Zmieniony)
            {
                o.PrzedZapisem();
                var kolumny = KolumnyDoZapisu(o);
                bool nowy = o.Nowy;
                using (var polaczenie = Polacz())
                {
                    if (nowy)
                    {
                        Wykonaj(polaczenie, kolumny.Count == 0 ? "INSERT INTO " + definicja.Tabela + " DEFAULT VALUES"
                            : "INSERT INTO " + definicja.Tabela + " (" + string.Join(", ", kolumny.Keys) + ") VALUES ("
                              + string.Join(", ", kolumny.Keys.Select((k, i) => "@p" + i)) + ")", kolumny.Values.ToArray());
                        o.Wartosci["ID"] = Convert.ToInt32(Wykonaj(polaczenie, "SELECT SCOPE_IDENTITY()"));
                        o.Nowy = false;
                        wczytane[definicja.Tabela + "#" + o.Id] = o;
                        using (var polecenie = new SqlCommand("SELECT * FROM " + definicja.Tabela + " WHERE " + definicja.Klucz + " = @p0", polaczenie))
                        {
                            polecenie.Parameters.AddWithValue("@p0", o.Id);
                            using (var czytnik = polecenie.ExecuteReader()) if (czytnik.Read()) Wypelnij(o, czytnik, true);
                        }
                        if (definicja.Numeracja != null && string.IsNullOrEmpty(Convert.ToString(o.Wartosc("NumerPelny"))))
                        {
                            o.Wartosci["NumerPelny"] = Numer(o);
                            string kolumna = definicja.Kolumna("NumerPelny");
                            if (KolumnyTabeli(definicja).Contains(kolumna))
                                Wykonaj(polaczenie, "UPDATE " + definicja.Tabela + " SET " + kolumna + " = @p0 WHERE " + definicja.Klucz + " = @p1",
                                    o.Wartosci["NumerPelny"], o.Id);
                        }
                    }
                    else if (kolumny.Count > 0)
                    {
                        Wykonaj(polaczenie, "UPDATE " + definicja.Tabela + " SET " + string.Join(", ", kolumny.Keys.Select((k, i) => k + " = @p" + i))
                            + " WHERE " + definicja.Klucz + " = @p" + kolumny.Count, kolumny.Values.Concat(new object[] { o.Id }).ToArray());
                    }
                }
                o.Zmieniony = false;
                Dziennik.Zapisz(nowy ? "Dodano" : "Zmieniono", o);
            }
            foreach (var kolekcja in o.Podrzedne.Values.OfType<KolekcjaErp>())
                foreach (var element in kolekcja.Wydane.ToList()) Zapisz(element);
        }

        /// <summary>Deletes the object's row, and first its elements' rows.</summary>
        internal void Usun(ObiektErp o)
        {
            if (o.Usuniety) return;
            foreach (string nazwa in o.Definicja.Kolekcje.Keys)
                foreach (ObiektErp element in ((KolekcjaErp)o.Wartosc(nazwa)).Cast<ObiektErp>().ToList()) Usun(element);
            if (!o.Nowy)
            {
                using (var polaczenie = Polacz())
                    Wykonaj(polaczenie, "DELETE FROM " + o.Definicja.Tabela + " WHERE " + o.Definicja.Klucz + " = @p0", o.Id);
                wczytane.Remove(o.Definicja.Tabela + "#" + o.Id);
                Dziennik.Zapisz("Usunięto", o);
            }
            o.Usuniety = true;
            Obiekty.Remove(o);
        }

        /// <summary>A value from the ERP database (for hooks of object classes).</summary>
        internal object Skalar(string sql, params object[] wartosci)
        {
            using (var polaczenie = Polacz()) return Wykonaj(polaczenie, sql, wartosci);
        }

        internal SqlConnection Polacz()
        {
            var polaczenie = new SqlConnection(StandInDatabase.ConnectionString(Login.BazaFirmy));
            polaczenie.Open();
            return polaczenie;
        }

        // Runs the statement with the values as @p0, @p1, ...; gives the first column of the first row, if any.
        static object Wykonaj(SqlConnection polaczenie, string sql, params object[] wartosci)
        {
            using (var polecenie = new SqlCommand(sql, polaczenie))
            {
                for (int i = 0; i < wartosci.Length; i++) polecenie.Parameters.AddWithValue("@p" + i, wartosci[i] ?? DBNull.Value);
                object wynik = polecenie.ExecuteScalar();
                return wynik is DBNull ? null : wynik;
            }
        }

        // Column → value of the object's properties (and of its sub-objects' properties) that have a column in the
        // table, the key excepted; an object as value stands for its key; an element gets its parent's key.
        Dictionary<string, object> KolumnyDoZapisu(ObiektErp o)
        {
            var definicja = o.Definicja;
            var tabela = KolumnyTabeli(definicja);
            var wynik = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var wartosci = o.Wartosci.ToList();
            foreach (var p in o.Podrzedne)
                if (p.Value is ObiektErp pod) wartosci.AddRange(pod.Wartosci.Select(w => new KeyValuePair<string, object>(p.Key + "." + w.Key, w.Value)));
            foreach (var w in wartosci)
            {
                string kolumna = definicja.Kolumna(w.Key);
                if (tabela.Contains(kolumna) && !kolumna.Equals(definicja.Klucz, StringComparison.OrdinalIgnoreCase))
                    wynik[kolumna] = WartoscSql(w.Value);
            }
            if (o.Rodzic != null) wynik[o.KolumnaRodzica] = o.Rodzic.Id;
            return wynik;
        }

        object WartoscSql(object v)
        {
            if (v is ObiektErp obiekt)
            {
                if (obiekt.Nowy) Zapisz(obiekt);
                return obiekt.Id;
            }
            return v is Enum ? Convert.ToInt32(v) : v;
        }

        HashSet<string> KolumnyTabeli(Definicja definicja)
        {
            if (!kolumnyTabel.TryGetValue(definicja.Tabela, out var kolumny))
            {
                kolumny = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var polaczenie = Polacz())
                using (var polecenie = new SqlCommand("SELECT * FROM " + definicja.Tabela + " WHERE 1 = 0", polaczenie))
                using (var czytnik = polecenie.ExecuteReader())
                    for (int i = 0; i < czytnik.FieldCount; i++) kolumny.Add(czytnik.GetName(i));
                kolumnyTabel[definicja.Tabela] = kolumny;
            }
            return kolumny;
        }

        // <symbol of the document definition, else of the ProgID>/<ID>/<year of DataDok>.
        static string Numer(ObiektErp o)
        {
            var numerator = o.Wartosc("Numerator") as ObiektErp;
            var definicjaDokumentu = (numerator?.Wartosc("DefinicjaDokumentu") ?? o.Wartosc("DefinicjaDokumentu")) as ObiektErp;
            string symbol = Convert.ToString(definicjaDokumentu?.Wartosc("Symbol"));
            int rok = o.Wartosc("DataDok") is DateTime data ? data.Year : DateTime.Now.Year;
            return (string.IsNullOrEmpty(symbol) ? o.Definicja.Numeracja : symbol) + "/" + o.Id + "/" + rok;
        }
    }
}
