// Stand-in for the ERP host program (not the ERP itself): classes of the service ProgIDs (dsCrmTaskOpt*.cs) with the
// members the code reaches by reflection (SetPropR, SetProp, Generuj, AdviseProgress) and what the ERP fills in on Save.
using System;
using System.Linq;

namespace ErpHost
{
    /// <summary>CDN.SrsZlecenia: a service order. On Save the ERP numbers it: NumerNr from its Numerator (else the next
    /// number), NumerPelny = definition symbol/NumerNr/register (else year); PodmiotTyp 1 for a contractor.</summary>
    public class SrsZlecenie : ObiektErp
    {
        public SrsZlecenie()
        {
            Podrzedne["Numerator"] = new NumeratorSrs { Wlasciciel = this };
        }

        public object Numerator => Pobierz();
        public object NumerNr { get => Pobierz(); set => Ustaw(value); }
        public object SrUId { get => Pobierz(); set => Ustaw(value); }

        /// <summary>The device object; setting it sets SrUId.</summary>
        public object SrsUrzadzenie
        {
            get => Pobierz();
            set
            {
                Ustaw(value);
                if (value is ObiektErp urzadzenie) Ustaw(urzadzenie.Id, nameof(SrUId));
            }
        }

        protected internal override void PrzedZapisem()
        {
            if (Wartosc("Podmiot") is ObiektErp podmiot) Wartosci["PodmiotTyp"] = podmiot.Definicja.ProgId == "CDN.Kontrahenci" ? 1 : 0;
            var numerator = (ObiektErp)Wartosc("Numerator");
            int nr = Convert.ToInt32(numerator.Wartosc("NumerNr") ?? 0);
            if (nr == 0 && !Nowy) return;
            if (nr == 0) nr = Convert.ToInt32(Sesja.Skalar("SELECT ISNULL(MAX(SrZ_NumerNr), 0) + 1 FROM CDN.SrsZlecenia"));
            string symbol = Convert.ToString((Wartosc("DefinicjaDokumentu") as ObiektErp)?.Wartosc("Symbol"));
            string rejestr = Convert.ToString(numerator.Wartosc("Rejestr"));
            if (string.IsNullOrEmpty(rejestr)) rejestr = (Wartosc("DataDok") is DateTime d ? d : DateTime.Now).Year.ToString();
            Wartosci["NumerNr"] = nr;
            Wartosci["NumerPelny"] = (string.IsNullOrEmpty(symbol) ? Definicja.Numeracja : symbol) + "/" + nr + "/" + rejestr;
        }
    }

    /// <summary>The Numerator of a service order: number and register that the order takes on Save.</summary>
    public class NumeratorSrs : ObiektErp
    {
        public object NumerNr { get => Pobierz(); set => Ustaw(value); }
        public object Rejestr { get => Pobierz(); set => Ustaw(value); }
    }

    /// <summary>A part of a service order (CDN.SrsCzesci): the product code is taken from the product on Save.</summary>
    public class CzescSrs : ObiektErp
    {
        protected internal override void PrzedZapisem()
        {
            Wartosci["TwrKod"] = Sesja.Skalar("SELECT Twr_Kod FROM CDN.Towary WHERE Twr_TwrId = @p0", Wartosc("TwrId"));
        }
    }

    /// <summary>CDN.SrsFaktura: generates a document of a given type (MM 312) from a service order's parts not taken yet
    /// (status 0), reports through the progress sink attached by AdviseProgress, and marks those parts as taken.</summary>
    public class SrsFaktura : ObiektErp
    {
        object sink;

        public object NabywcaTyp { get => Pobierz(); set => Ustaw(value); }
        public object NabywcaId { get => Pobierz(); set => Ustaw(value); }
        public object OdbiorcaTyp { get => Pobierz(); set => Ustaw(value); }
        public object OdbiorcaId { get => Pobierz(); set => Ustaw(value); }

        public void AdviseProgress(object odbiornik) => sink = odbiornik;
        public void UnAdviseProgress() => sink = null;

        public void Generuj(object rs, int zlecenieId, int typDokumentu, int opcja1, int opcja2, ref int klasa, ref int rodzaj, ref int idDok)
        {
            var postep = sink as optimaEdi.IProgressEventsOpt;
            postep?.WillAction("Generowanie dokumentu " + typDokumentu + " ze zlecenia " + zlecenieId);
            dynamic zlecenie = Sesja.CreateObject("CDN.SrsZlecenia", "SrZ_SrZId=" + zlecenieId);
            var czesci = zlecenie == null ? new ObiektErp[0]
                : ((KolekcjaErp)zlecenie.Czesci).Cast<ObiektErp>().Where(c => Convert.ToInt32(c.Wartosc("Status") ?? 0) == 0).ToArray();
            if (czesci.Length == 0)
            {
                postep?.ActionFailed("Zlecenie " + zlecenieId + " nie ma czesci do pobrania");
                return;
            }
            var dokumenty = (KolekcjaErp)Sesja.CreateObject("CDN.DokumentyHaMag", null);
            dynamic dok = dokumenty.AddNew(null);
            dok.TypDokumentu = typDokumentu;
            dok.Numerator.DefinicjaDokumentu = Sesja.CreateObject("CDN.DefinicjeDokumentow", "DDf_Klasa=" + typDokumentu);
            dok.ZlecenieId = zlecenieId;
            foreach (ObiektErp czesc in czesci)
            {
                dynamic pozycja = dok.Elementy.AddNew(null);
                pozycja.TowarKod = czesc.Wartosc("TwrKod");
                pozycja.Ilosc = czesc.Wartosc("Ilosc");
                pozycja.MagID = czesc.Wartosc("MagId");
                czesc.UstawWartosc("Status", 1);
            }
            dokumenty.Save();
            foreach (ObiektErp czesc in czesci) Sesja.Zapisz(czesc);
            klasa = typDokumentu;
            rodzaj = typDokumentu * 1000;
            idDok = (int)dok.ID;
            postep?.ActionCompleted("Dokument " + dok.NumerPelny);
        }
    }
}
