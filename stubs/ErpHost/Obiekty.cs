// Stand-in for the ERP host program (not the ERP itself): its COM objects and collections, and the journal of what the
// ERP received. An object keeps its properties in a dictionary: any property can be set and read through `dynamic`
// (an unset one reads as null); subclasses add real .NET members over the same dictionary (see ErpHost.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Data.SqlClient;

namespace ErpHost
{
    public class ObiektErp : DynamicObject
    {
        internal readonly Dictionary<string, object> Wartosci = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // Nested collections and sub-objects, made on first read.
        internal readonly Dictionary<string, object> Podrzedne = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal Definicja Definicja;
        internal Sesja Sesja;
        internal ObiektErp Wlasciciel;   // of a sub-object (Numerator, Adres): the object it belongs to
        internal ObiektErp Rodzic;       // of an element of a nested collection: the parent object
        internal string KolumnaRodzica;  // the element's column that holds the parent's key
        internal bool Nowy, Zmieniony, Usuniety;

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = Wartosc(binder.Name);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            UstawWartosc(binder.Name, value);
            return true;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;
            if (binder.Name == "Save" && Sesja != null)
            {
                Sesja.Zapisz(this);
                return true;
            }
            throw new MissingMethodException("Zastępnik ERP: obiekt " + (Definicja?.ProgId ?? "ERP") + " nie ma metody " + binder.Name
                + " (dodaj ją w klasie obiektu, stubs/ErpHost)");
        }

        /// <summary>For real properties of subclasses: the value of the property named like the caller.</summary>
        protected object Pobierz([CallerMemberName] string nazwa = null) => Wartosc(nazwa);

        protected void Ustaw(object wartosc, [CallerMemberName] string nazwa = null) => UstawWartosc(nazwa, wartosc);

        /// <summary>Hook: what the ERP fills in on the object just before it stores it.</summary>
        protected internal virtual void PrzedZapisem() { }

        internal object Wartosc(string nazwa)
        {
            if (Wartosci.TryGetValue(nazwa, out object v)) return v;
            if (Podrzedne.TryGetValue(nazwa, out v)) return v;
            if (Definicja == null) return null;
            if (Definicja.Kolekcje.TryGetValue(nazwa, out var kolekcja))
                v = new KolekcjaErp(Sesja, Rejestr.Znajdz(kolekcja.Key), this, kolekcja.Value);
            else if (Definicja.Podobiekty.Contains(nazwa))
                v = new ObiektErp { Sesja = Sesja, Wlasciciel = this };
            else
                return null;
            Podrzedne[nazwa] = v;
            return v;
        }

        // A property set later goes last, so of two properties on one column (MagazynZrodlowy, MagazynZrodlowyID) the
        // later one is stored.
        internal void UstawWartosc(string nazwa, object wartosc)
        {
            Wartosci.Remove(nazwa);
            Wartosci[nazwa] = wartosc;
            (Wlasciciel ?? this).Zmieniony = true;
        }

        internal int Id => Convert.ToInt32(Wartosc("ID") ?? 0);

        public override string ToString() => (Definicja?.ProgId ?? "ERP") + "#" + Wartosc("ID");
    }

    /// <summary>A collection: a table's rows (or a parent's child rows) plus the objects added in this session.</summary>
    public class KolekcjaErp : IEnumerable
    {
        internal readonly Sesja Sesja;
        internal readonly Definicja Definicja;
        internal readonly ObiektErp Rodzic;
        internal readonly string KolumnaRodzica;
        internal readonly List<ObiektErp> Wydane = new List<ObiektErp>();   // loaded or added through it: Save(sesja) saves them
        List<ObiektErp> lista;

        internal KolekcjaErp(Sesja sesja, Definicja definicja, ObiektErp rodzic, string kolumnaRodzica)
        {
            Sesja = sesja;
            Definicja = definicja;
            Rodzic = rodzic;
            KolumnaRodzica = kolumnaRodzica;
        }

        /// <summary>The object of the first row that matches the SQL filter, or null.</summary>
        [IndexerName("Element")]
        public object this[string filtr] => Item(filtr);

        [IndexerName("Element")]
        public object this[int indeks] => Lista[indeks];

        public object Item(object filtr)
        {
            if (filtr is int || filtr is short || filtr is long) return Lista[Convert.ToInt32(filtr)];
            return Wczytaj(Convert.ToString(filtr, CultureInfo.InvariantCulture)).FirstOrDefault();
        }

        public int Count => Lista.Count;

        public object AddNew() => AddNew(null);

        public object AddNew(object parametr)
        {
            var o = Sesja.Nowy(Definicja, Rodzic, KolumnaRodzica);
            if (Rodzic != null && Definicja.Mapowana("Lp")) o.Wartosci["Lp"] = Count + 1;
            Wydane.Add(o);
            lista = null;
            return o;
        }

        /// <summary>Deletes the rows that match the SQL filter (of the parent's rows, for a nested collection; of an unsaved
        /// parent's elements, a filter "column = value").</summary>
        public void Delete(object filtr)
        {
            string f = Convert.ToString(filtr, CultureInfo.InvariantCulture);
            var warunek = System.Text.RegularExpressions.Regex.Match(f, @"^\s*(\w+)\s*=\s*'?([^']*?)'?\s*$");
            foreach (var o in Rodzic != null && Rodzic.Nowy
                ? Wydane.Where(o => warunek.Success && string.Equals(Convert.ToString(o.Wartosc(Definicja.Wlasciwosc(warunek.Groups[1].Value)),
                    CultureInfo.InvariantCulture), warunek.Groups[2].Value, StringComparison.OrdinalIgnoreCase)).ToList()
                : Wczytaj(f)) Sesja.Usun(o);
            Wydane.RemoveAll(o => o.Usuniety);
            lista = null;
        }

        public void Save(object sesja = null)
        {
            foreach (var o in Wydane.ToList()) Sesja.Zapisz(o);
            lista = null;
        }

        public IEnumerator GetEnumerator() => Lista.GetEnumerator();

        List<ObiektErp> Lista
        {
            get
            {
                if (lista == null || lista.Exists(o => o.Usuniety))
                {
                    lista = Wczytaj(null);
                    lista.AddRange(Wydane.Where(o => o.Nowy));
                }
                return lista;
            }
        }

        List<ObiektErp> Wczytaj(string filtr)
        {
            var warunki = new List<string>();
            var parametry = new List<SqlParameter>();
            if (Rodzic != null)
            {
                if (Rodzic.Nowy) return new List<ObiektErp>();
                warunki.Add(KolumnaRodzica + " = @rodzic");
                parametry.Add(new SqlParameter("@rodzic", Rodzic.Id));
            }
            if (!string.IsNullOrWhiteSpace(filtr)) warunki.Add("(" + filtr + ")");
            var wynik = Sesja.Wczytaj(Definicja, string.Join(" AND ", warunki), parametry, Rodzic, KolumnaRodzica);
            foreach (var o in wynik) if (!Wydane.Contains(o)) Wydane.Add(o);
            return wynik;
        }

        public override string ToString() => "[" + Lista.Count + "]";
    }

    /// <summary>The journal: one line per object that the ERP stored or deleted, on the console and in erp-journal.txt.</summary>
    public static class Dziennik
    {
        public static string Plik => Path.Combine(StandInDatabase.Folder, "erp-journal.txt");

        internal static void Zapisz(string czynnosc, ObiektErp o)
        {
            var czesci = new List<string> { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), czynnosc, o.Definicja.ProgId, "ID=" + o.Id };
            czesci.AddRange(o.Wartosci.Where(w => w.Key != "ID").Select(w => w.Key + "=" + Tekst(w.Value)));
            foreach (var p in o.Podrzedne)
            {
                if (p.Value is ObiektErp pod) czesci.AddRange(pod.Wartosci.Select(w => p.Key + "." + w.Key + "=" + Tekst(w.Value)));
                else czesci.Add(p.Key + "=" + p.Value);
            }
            string linia = string.Join(" ", czesci);
            Console.WriteLine("ERP: " + linia);
            Directory.CreateDirectory(StandInDatabase.Folder);
            File.AppendAllText(Plik, linia + Environment.NewLine);
        }

        static string Tekst(object v)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm:ss");
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }
}
