// Stand-in for the ERP host program (not the ERP itself): classes of the ProgIDs whose members the code reaches by
// reflection (Type.InvokeMember in SetPropR/Prop, dsCrmTaskOpt.DokumentRw.cs), as real properties over the object's values;
// corrections (OryginalID) and CDN.SerwisHaMag.AgregujDokumenty2.
using Microsoft.Data.SqlClient;

namespace ErpHost
{
    /// <summary>CDN.DokumentyHaMag: a trade/warehouse document (CDN.TraNag).</summary>
    public class DokumentHaMag : ObiektErp
    {
        public object Bufor { get => Pobierz(); set => Ustaw(value); }
        public object ZlecenieId { get => Pobierz(); set => Ustaw(value); }
        public object Serwisowy { get => Pobierz(); set => Ustaw(value); }
        public object MagazynZrodlowyID { get => Pobierz(); set => Ustaw(value); }

        /// <summary>As in the ERP, a new document without a date is dated today.</summary>
        protected internal override void PrzedZapisem()
        {
            if (Nowy && Wartosc("DataDok") == null) Ustaw(System.DateTime.Today, "DataDok");
        }

        /// <summary>The corrected document: setting it on a new correction copies that document (KorektaHaMag).</summary>
        public object OryginalID
        {
            get => Pobierz();
            set
            {
                Ustaw(value);
                if (Nowy) KorektaHaMag.Kopiuj(this, value);
            }
        }

        /// <summary>The warehouse object; setting it sets MagazynZrodlowyID as well.</summary>
        public object MagazynZrodlowy
        {
            get => Pobierz();
            set
            {
                Ustaw(value);
                if (value is ObiektErp magazyn) Ustaw(magazyn.Id, nameof(MagazynZrodlowyID));
            }
        }
    }

    /// <summary>A correction (Korekta = 1) of the document OryginalID: it takes that document's contractor and warehouse,
    /// and each of its lines with the same Lp and the quantity left after earlier corrections, negated.</summary>
    internal static class KorektaHaMag
    {
        internal static void Kopiuj(ObiektErp korekta, object oryginalId)
        {
            var elementy = (KolekcjaErp)korekta.Wartosc("Elementy");
            using (var polaczenie = korekta.Sesja.Polacz())
            {
                using (var polecenie = new SqlCommand("SELECT TrN_PodId, TrN_MagZrdId FROM CDN.TraNag WHERE TrN_TrNId = @p0", polaczenie))
                {
                    polecenie.Parameters.AddWithValue("@p0", oryginalId);
                    using (var czytnik = polecenie.ExecuteReader())
                        if (!czytnik.Read()) throw new System.ArgumentException("Nie ma dokumentu " + oryginalId);
                        else
                        {
                            korekta.UstawWartosc("Podmiot", czytnik.GetValue(0));
                            korekta.UstawWartosc("MagazynZrodlowyID", czytnik.GetValue(1));
                        }
                }
                using (var polecenie = new SqlCommand("SELECT e.TrE_Lp, e.TrE_TwrId, e.TrE_Cena, e.TrE_Ilosc + ISNULL((SELECT SUM(k.TrE_Ilosc) " +
                    "FROM CDN.TraElem k JOIN CDN.TraNag n ON n.TrN_TrNId = k.TrE_TrNId WHERE n.TrN_ZwrId = e.TrE_TrNId AND k.TrE_Lp = e.TrE_Lp), 0) " +
                    "FROM CDN.TraElem e WHERE e.TrE_TrNId = @p0 ORDER BY e.TrE_Lp", polaczenie))
                {
                    polecenie.Parameters.AddWithValue("@p0", oryginalId);
                    using (var czytnik = polecenie.ExecuteReader())
                        while (czytnik.Read())
                        {
                            var element = (ObiektErp)elementy.AddNew(null);
                            element.UstawWartosc("Lp", System.Convert.ToInt32(czytnik.GetValue(0)));
                            element.UstawWartosc("TowarID", System.Convert.ToInt32(czytnik.GetValue(1)));
                            element.UstawWartosc("CenaT", System.Convert.ToDouble(czytnik.GetValue(2)));
                            element.UstawWartosc("Ilosc", -System.Convert.ToDouble(czytnik.GetValue(3)));
                        }
                }
            }
        }
    }

    /// <summary>CDN.SerwisHaMag: AgregujDokumenty2 makes one document of type typDocelowy in warehouse magId from the
    /// source documents whose ids are the recordset's field ID (their contractor and lines), stores it with a relation
    /// source → new document (CDN.TraNagRelacje) and gives its id.</summary>
    public class SerwisHaMag : ObiektErp
    {
        public void AgregujDokumenty2(int typZrodla, object zrodla, int magId, int typDocelowy, ref int klasa, ref int rodzaj, ref int id)
        {
            dynamic rs = zrodla;
            var dokumenty = new KolekcjaErp(Sesja, Rejestr.Znajdz("CDN.DokumentyHaMag"), null, null);
            var dok = (ObiektErp)dokumenty.AddNew(null);
            dok.UstawWartosc("TypDokumentu", typDocelowy);
            dok.UstawWartosc("MagazynZrodlowyID", magId);
            var zrodlaId = new System.Collections.Generic.List<int>();
            for (rs.MoveFirst(); !(bool)rs.EOF; rs.MoveNext())
            {
                zrodlaId.Add(System.Convert.ToInt32(rs.Fields["ID"].Value));
                var zrodlo = (ObiektErp)dokumenty.Item("TrN_TrNId = " + zrodlaId[zrodlaId.Count - 1]);
                dok.UstawWartosc("Podmiot", zrodlo.Wartosc("Podmiot"));
                foreach (ObiektErp e in (KolekcjaErp)zrodlo.Wartosc("Elementy"))
                {
                    var nowy = (ObiektErp)((KolekcjaErp)dok.Wartosc("Elementy")).AddNew(null);
                    foreach (string p in new[] { "TowarID", "Ilosc", "CenaT" }) nowy.UstawWartosc(p, e.Wartosc(p));
                }
            }
            Sesja.Zapisz(dok);
            foreach (int zrodloId in zrodlaId)
                Sesja.Skalar("INSERT INTO CDN.TraNagRelacje (TrR_TrNId, TrR_FaId, TrR_FaTyp) VALUES (@p0, @p1, @p2)", zrodloId, dok.Id, typDocelowy);
            klasa = typDocelowy;
            rodzaj = typDocelowy * 1000;
            id = dok.Id;
        }
    }

    /// <summary>An element of CDN.DokumentyHaMag (CDN.TraElem).</summary>
    public class ElementHaMag : ObiektErp
    {
        public object ID => Pobierz();
        public object Stawka { get => Pobierz(); set => Ustaw(value); }
        public object MagID { get => Pobierz(); set => Ustaw(value); }

        /// <summary>As in the ERP, the product code sets the product: TowarID from CDN.Towary (an unknown code fails).</summary>
        public object TowarKod
        {
            get => Pobierz();
            set
            {
                object id = Sesja.Skalar("SELECT Twr_TwrId FROM CDN.Towary WHERE Twr_Kod = @p0", value);
                if (id == null) throw new System.ArgumentException("Nie znaleziono towaru o kodzie '" + value + "'");
                Ustaw(value);
                Ustaw(System.Convert.ToInt32(id), "TowarID");
            }
        }
    }
}
