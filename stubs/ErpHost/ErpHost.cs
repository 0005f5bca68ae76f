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
            new Definicja("CDN.Towary.Ceny", "CDN.TwrCeny", "TwC_TwCId", "Numer=TwC_TwCNumer, NazwaCeny=TwC_Nazwa, WartoscNetto=TwC_Wartosc"),
            new Definicja("CDN.TwrGrupy", "CDN.TwrGrupy", "TwG_GIDNumer", "Kod=TwG_Kod, Nazwa=TwG_Nazwa") { Klasa = typeof(GrupaTowarowa) },
            new Definicja("CDN.CfgGrupy", "CDN.Grupy", "Gru_GruId", "Typ=Gru_Typ, Nazwa=Gru_Nazwa, Opis=Gru_Opis"),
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
            new Definicja("CDN.SrsZlecenia", "CDN.SrsZlecenia", "SrZ_SrZId",
                "NumerNr=SrZ_NumerNr, NumerPelny=SrZ_NumerPelny, DefinicjaDokumentu=SrZ_DDfId, PodmiotId=SrZ_PodmiotId, " +
                "Podmiot=SrZ_PodmiotId, PodmiotTyp=SrZ_PodmiotTyp, DataDok=SrZ_DataDok, Opis=SrZ_Opis, SrUId=SrZ_SrUId, " +
                "SrsUrzadzenie=SrZ_SrUId, MagId=SrZ_MagId",
                kolekcje: "Czynnosci=CDN.SrsZlecenia.Czynnosci:SrY_SrZId, Czesci=CDN.SrsZlecenia.Czesci:SrC_SrZId", numeracja: "SRS")
                { Klasa = typeof(SrsZlecenie) },
            new Definicja("CDN.SrsZlecenia.Czynnosci", "CDN.SrsCzynnosci", "SrY_SrYId", "TwrId=SrY_TwrId, Ilosc=SrY_Ilosc"),
            new Definicja("CDN.SrsZlecenia.Czesci", "CDN.SrsCzesci", "SrC_SrCId",
                "TwrId=SrC_TwrId, TwrKod=SrC_TwrKod, Ilosc=SrC_Ilosc, IloscPobierana=SrC_IloscPobierana, MagId=SrC_MagId, " +
                "Fakturowac=SrC_Fakturowac, Status=SrC_Status") { Klasa = typeof(CzescSrs) },
            new Definicja("CDN.SrsUrzadzenia", "CDN.SrsUrzadzenia", "SrU_SrUId", "Kod=SrU_Kod, Nazwa=SrU_Nazwa"),
            new Definicja("CDN.KONTAKTY", "CDN.Kontakty", "Kon_KonId",
                "NumerPelny=Kon_NumerPelny, Podmiot=Kon_PodmiotId, Opis=Kon_Opis, OpiekunId=Kon_OpiekunId, Zadanie=Kon_Zadanie, " +
                "Przypomnienie=Kon_Przypomnienie", numeracja: "CRM",
                kolekcje: "Uczestnicy=CDN.KONTAKTY.Uczestnicy:KoU_KonId, Dokumenty=CDN.KONTAKTY.Dokumenty:KoD_KonId"),
            new Definicja("CDN.KONTAKTY.Uczestnicy", "CDN.KontaktyUczestnicy", "KoU_KoUId", "PodmiotTyp=KoU_PodmiotTyp, PodmiotId=KoU_PodmiotId"),
            new Definicja("CDN.KONTAKTY.Dokumenty", "CDN.KontaktyDokumenty", "KoD_KoDId",
                "DokumentId=KoD_DokumentId, DokumentTyp=KoD_DokumentTyp, ParentTyp=KoD_ParentTyp"),
            new Definicja("CDN.SrsFaktura") { Klasa = typeof(SrsFaktura) },
            new Definicja("CDN.TraElemRelacje", "CDN.TraElemRelacje", "TER_TERId",
                "ParentTyp=TER_ParentTyp, ParentId=TER_ParentId, ChildTyp=TER_ChildTyp, ChildId=TER_ChildId, Flaga=TER_Flaga"),
            new Definicja("CDN.FormyPlatnosci", "CDN.FormyPlatnosci", "FPl_FPlId", "Nazwa=FPl_Nazwa"),
            new Definicja("CDN.Waluty", "CDN.WalNazwy", "WNa_WNaId", "Symbol=WNa_Symbol"),
            new Definicja("CDN.RejestryVAT", "CDN.VatNag", "VaN_VaNID",
                "Typ=VaN_Typ, Rejestr=VaN_Rejestr, Dokument=VaN_Dokument, NumerPelny=VaN_NumerPelny, Podmiot=VaN_PodID, " +
                "DataWys=VaN_DataWys, DataZap=VaN_DataZap, DataOpe=VaN_DataOpe, DeklRokMies=VaN_DeklRokMies, " +
                "FormaPlatnosci=VaN_FPlId, Termin=VaN_Termin",
                kolekcje: "Elementy=CDN.RejestryVAT.Elementy:VaT_VaNID", numeracja: "VAT"),
            new Definicja("CDN.RejestryVAT.Elementy", "CDN.VatTab", "VaT_VaTID",
                "Stawka=VaT_Stawka, Flaga=VaT_Flaga, Netto=VaT_Netto, VAT=VaT_VAT, RodzajZakupu=VaT_RodzajZakupu, Odliczenia=VaT_Odliczenia"),
            new Definicja("CDN.Rachunki", "CDN.BnkRachunki", "BRa_BRaID", "Symbol=BRa_Symbol, Akronim=BRa_Akronim"),
            new Definicja("CDN.RaportyKB", "CDN.BnkRaporty", "BRp_BRpID",
                "Rachunek=BRp_BRaID, NumerPelny=BRp_NumerPelny, DataOtw=BRp_DataDok, DataZam=BRp_DataZam", numeracja: "RKB"),
            new Definicja("CDN.ZapisyKB", "CDN.BnkZapisy", "BZp_BZpID",
                "RaportKB=BZp_BRpID, Rachunek=BZp_BRaID, DefinicjaDokumentu=BZp_DDfId, Podmiot=BZp_PodmiotID, NumerPelny=BZp_NumerPelny, " +
                "NumerObcy=BZp_NumerObcy, DataDok=BZp_DataDok, Kwota=BZp_Kwota, Opis=BZp_Opis, Rozliczono=BZp_Rozliczono", numeracja: "KB"),
            new Definicja("CDN.Delegacje", "CDN.Delegacje", "Dlg_DlgId",
                "NumerPelny=Dlg_NumerPelny, PodmiotId=Dlg_PodmiotId, PodmiotTyp=Dlg_PodmiotTyp, DataDok=Dlg_DataDok, DataOd=Dlg_DataOd, " +
                "DataDo=Dlg_DataDo, DataRozliczenia=Dlg_DataRozliczenia, Status=Dlg_Status, RazemKoszty=Dlg_RazemKoszty, " +
                "RazemZaliczki=Dlg_RazemZaliczki, DoWyplaty=Dlg_DoWyplaty",
                kolekcje: "Elementy=CDN.Delegacje.Elementy:DlE_DlgId", numeracja: "DEL") { Klasa = typeof(Delegacja) },
            new Definicja("CDN.Delegacje.Elementy", "CDN.DelegacjeElem", "DlE_DlEId",
                "DataOd=DlE_DataOd, DataDo=DlE_DataDo, DietyKwota=DlE_DietyKwota, RazemWydatkiNoclegi=DlE_Noclegi",
                kolekcje: "Zaliczki=CDN.Delegacje.Zaliczki:DlZ_DlEId"),
            new Definicja("CDN.Delegacje.Zaliczki", "CDN.DelegacjeZaliczki", "DlZ_DlZId", "ZapisKB=DlZ_BZpId"),
            new Definicja("CDN.Pracownicy", "CDN.Pracownicy", "Pra_PraId", "Kod=Pra_Kod",
                kolekcje: "Umowy=CDN.Pracownicy.Umowy:UMW_PraId, Wyplaty=CDNWyplaty.Wyplaty:WPL_PraId"),
            new Definicja("CDN.Pracownicy.Umowy", "CDN.Umowy", "UMW_UmwId",
                "NumerPelny=UMW_NumerPelny, Okres.Do=UMW_OkresDo, Brutto=UMW_Brutto", podobiekty: "Okres"),
            new Definicja("CDNWyplaty.Wyplaty", "CDN.Wyplaty", "WPL_WplId", "ListaPlac.ID=WPL_LplId, Miesiac=WPL_Miesiac, Rok=WPL_Rok",
                kolekcje: "Elementy=CDNWyplaty.Wyplaty.Elementy:WPE_WplId", podobiekty: "ListaPlac"),
            new Definicja("CDNWyplaty.Wyplaty.Elementy", "CDN.WypElementy", "WPE_WpeId", "Typ=WPE_Typ, Wartosc=WPE_Wartosc")
                { Klasa = typeof(ElementWyplaty) },
            new Definicja("CDNKonfig.Konfiguracja"),
            new Definicja("CDN.Konta", "CDN.Konta", "Acc_AccId", "Numer=Acc_Numer, Nazwa=Acc_Nazwa"),
            new Definicja("CDN.Dzienniki", "CDN.Dzienniki", "Dzi_DziId", "Symbol=Dzi_Symbol"),
            new Definicja("CDN.Dekrety", "CDN.DekretyNag", "DeN_DeNId",
                "NumerPelny=DeN_NumerPelny, DziID=DeN_DziId, DataDok=DeN_DataDok, DataOpe=DeN_DataOpe, DataWys=DeN_DataWys, " +
                "Dokument=DeN_Dokument, IdentKsieg=DeN_IdentKsieg, Opis=DeN_Opis, Storno=DeN_Storno, Bufor=DeN_Bufor",
                kolekcje: "Elementy=CDN.Dekrety.Elementy:DeE_DeNId", numeracja: "PK") { Klasa = typeof(Dekret) },
            new Definicja("CDN.Dekrety.Elementy", "CDN.DekretyElem", "DeE_DeEId",
                "KontoWn=DeE_KontoWn, KontoMa=DeE_KontoMa, Dokument=DeE_Dokument, Opis=DeE_Opis, Kwota=DeE_Kwota, " +
                "Waluta=DeE_WNaId, KwotaWal=DeE_KwotaWal, KursL=DeE_KursL, KursM=DeE_KursM"),
            new Definicja("CDN.Kategorie", "CDN.Kategorie", "Kat_KatID",
                "Kod=Kat_KodSzczegol, KodOgolny=Kat_KodOgolny, Opis=Kat_Opis, Typ=Kat_Typ, Poziom=Kat_Poziom, " +
                "KontoSegmentWN=Kat_KontoSegmentWN, KontoSegmentMA=Kat_KontoSegmentMA"),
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
