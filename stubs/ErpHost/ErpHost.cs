// Stand-in for the ERP host program (not the ERP itself): the registry of the ERP's COM objects (ProgIDs) that the
// stand-in knows, each stored in a table of the stand-in ERP database (CDN_Firma.db through stubs/SqlClient).
//
// How to extend (add what your job needs, nothing more):
//  1. A ProgID with a table: the table's CREATE TABLE (only the columns the code reads or filters on) goes into a
//     stubs/ErpHost/*.sql file (configuration database: stubs/ErpHost/Konfiguracja/*.sql); then one `new Definicja(...)`
//     line below: ProgID, table, key column, "Property=Column, ..." for the properties whose column has another name
//     (`ID` maps to the key by itself; a property named like a column needs no entry; `Adres.Miasto=Knt_Miasto` maps a
//     property of a sub-object), nested collections "Elementy=<child ProgID>:<foreign key column>", sub-objects
//     ("Numerator, Adres": created on first read), `numeracja` = symbol for the NumerPelny of new objects.
//     Properties without a column are kept on the object and shown in the journal.
//  2. A ProgID without a table (a service object such as CDN.SrsFaktura): `new Definicja("CDN.X") { Klasa = typeof(X) }`;
//     CreateObject(progId[, null]) then gives a new X.
//  3. Members that the code reaches by reflection (Type.InvokeMember: SetPropR, Prop, Generuj, ...) or methods the
//     code calls: a subclass of ObiektErp (see Dokumenty.cs) with real public properties `{ get => Pobierz(); set =>
//     Ustaw(value); }` (same values as the dynamic path) and methods; name it in `Klasa`. Override PrzedZapisem for
//     what the ERP fills in on Save.
// Behaviour: Obiekty.cs (objects, collections, journal erp-journal.txt), Sesja.cs (storage), Login.cs (Login, Firm,
// Connection, operator), Start.cs (ErpHost.exe: --make-db, --call, program commands).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ErpHost
{
    public static class Rejestr
    {
        public static readonly List<Definicja> Definicje = new List<Definicja>
        {
            new Definicja("CDN.Kontrahenci", "CDN.Kontrahenci", "Knt_KntId",
                "Akronim=Knt_Kod, Nazwa1=Knt_Nazwa1, NIP=Knt_NIP, NipE=Knt_NipE, GLN=Knt_GLN, Email=Knt_EMail, " +
                "Nieaktywny=Knt_Nieaktywny, Adres.Miasto=Knt_Miasto", podobiekty: "Adres") { Klasa = typeof(Kontrahent) },
            new Definicja("CDN.Towary", "CDN.Towary", "Twr_TwrId",
                "Kod=Twr_Kod, Nazwa=Twr_Nazwa, KodDostawcy=Twr_KodDostawcy, EAN=Twr_EAN, Typ=Twr_Typ, Produkt=Twr_Produkt, JM=Twr_JM, " +
                "TwGGIDNumer=Twr_TwGGIDNumer", kolekcje: "Grupy=CDN.Towary.Grupy:TGE_TwrId, Ceny=CDN.Towary.Ceny:TwC_TwrId") { Klasa = typeof(Towar) },
            new Definicja("CDN.Towary.Grupy", "CDN.TwrGrupyElem", "TGE_TGEId", "GIDNumer=TGE_GIDNumer"),
            new Definicja("CDN.Towary.Ceny", "CDN.TwrCeny", "TwC_TwCId", "NazwaCeny=TwC_Nazwa, WartoscNetto=TwC_WartoscNetto"),
            new Definicja("CDN.TwrGrupy", "CDN.TwrGrupy", "TwG_GIDNumer", "Kod=TwG_Kod, Nazwa=TwG_Nazwa") { Klasa = typeof(GrupaTowarowa) },
            new Definicja("CDN.CfgGrupy", "CDN.Grupy", "Gru_GruId", "Typ=Gru_Typ, Nazwa=Gru_Nazwa, Opis=Gru_Opis"),
            new Definicja("CDN.FormyPlatnosci", "CDN.FormyPlatnosci", "FPl_FPlId", "Nazwa=FPl_Nazwa"),
            new Definicja("CDN.Magazyny", "CDN.Magazyny", "Mag_MagId", "Symbol=Mag_Symbol, Nazwa=Mag_Nazwa, Typ=Mag_Typ"),
            new Definicja("CDN.DefinicjeDokumentow", "CDN.DefinicjeDokumentow", "DDf_DDfID",
                "Symbol=DDf_Symbol, Nazwa=DDf_Nazwa, Klasa=DDf_Klasa"),
            new Definicja("CDN.DokumentyHaMag", "CDN.TraNag", "TrN_TrNId",
                "NumerPelny=TrN_NumerPelny, TypDokumentu=TrN_TypDokumentu, Bufor=TrN_Bufor, Anulowany=TrN_Anulowany, " +
                "Korekta=TrN_Korekta, Podmiot=TrN_PodId, MagazynZrodlowyID=TrN_MagZrdId, MagazynZrodlowy=TrN_MagZrdId, " +
                "DataDok=TrN_DataDok, DefinicjaDokumentu=TrN_DDfId, Numerator.DefinicjaDokumentu=TrN_DDfId, " +
                "NumerObcy=TrN_NumerObcy, Opis=TrN_Opis, " +
                "OryginalID=TrN_ZwrId, Odbiorca=TrN_OdbId",
                kolekcje: "Elementy=CDN.DokumentyHaMag.Elementy:TrE_TrNId", podobiekty: "Numerator", numeracja: "HM")
                { Klasa = typeof(DokumentHaMag) },
            new Definicja("CDN.DokumentyHaMag.Elementy", "CDN.TraElem", "TrE_TrEId",
                "Lp=TrE_Lp, TowarID=TrE_TwrId, Ilosc=TrE_Ilosc, CenaT=TrE_Cena")
                { Klasa = typeof(ElementHaMag) },
            new Definicja("CDNKonfig.Konfiguracja"),
            new Definicja("CDN.Waluty", "CDN.Waluty", "WNa_WNaId", "Symbol=WNa_Symbol"),
            new Definicja("CDN.SerwisHaMag") { Klasa = typeof(SerwisHaMag) },
        };

        /// <summary>The definition of a ProgID; an unknown ProgID fails as CreateObject of an unregistered class.</summary>
        public static Definicja Znajdz(string progId)
        {
            return Definicje.FirstOrDefault(d => string.Equals(d.ProgId, progId, StringComparison.OrdinalIgnoreCase))
                ?? throw new COMException("Zastępnik ERP nie zna ProgID '" + progId + "': dodaj go w stubs/ErpHost/ErpHost.cs", unchecked((int)0x800401F3));
        }
    }

    /// <summary>A ProgID of the stand-in: its table (null = an object without a table), key, class and property map.</summary>
    public sealed class Definicja
    {
        public readonly string ProgId, Tabela, Klucz, Numeracja;
        public Type Klasa = typeof(ObiektErp);
        readonly Dictionary<string, string> kolumny = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> wlasciwosci = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Nested collection name → (child ProgID, foreign key column in the child's table).</summary>
        public readonly Dictionary<string, KeyValuePair<string, string>> Kolekcje = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);
        public readonly HashSet<string> Podobiekty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Definicja(string progId, string tabela = null, string klucz = null, string mapa = "",
            string kolekcje = "", string podobiekty = "", string numeracja = null)
        {
            ProgId = progId;
            Tabela = tabela;
            Klucz = klucz;
            Numeracja = numeracja;
            if (klucz != null) Mapuj("ID", klucz);
            foreach (var para in Pary(mapa)) Mapuj(para.Key, para.Value);
            foreach (var para in Pary(kolekcje))
            {
                string[] czesci = para.Value.Split(':');
                Kolekcje[para.Key] = new KeyValuePair<string, string>(czesci[0].Trim(), czesci[1].Trim());
            }
            foreach (string p in (podobiekty ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)) Podobiekty.Add(p);
        }

        /// <summary>The column of a property (its own name when not mapped).</summary>
        public string Kolumna(string wlasciwosc) => kolumny.TryGetValue(wlasciwosc, out string k) ? k : wlasciwosc;

        /// <summary>The property a column is read into: the first one mapped to it, else the column's name.</summary>
        public string Wlasciwosc(string kolumna) => wlasciwosci.TryGetValue(kolumna, out string w) ? w : kolumna;

        public bool Mapowana(string wlasciwosc) => kolumny.ContainsKey(wlasciwosc);

        void Mapuj(string wlasciwosc, string kolumna)
        {
            kolumny[wlasciwosc] = kolumna;
            if (!wlasciwosci.ContainsKey(kolumna)) wlasciwosci[kolumna] = wlasciwosc;
        }

        static IEnumerable<KeyValuePair<string, string>> Pary(string tekst)
        {
            foreach (string s in (tekst ?? "").Split(','))
            {
                int i = s.IndexOf('=');
                if (i > 0) yield return new KeyValuePair<string, string>(s.Substring(0, i).Trim(), s.Substring(i + 1).Trim());
            }
        }
    }
}
