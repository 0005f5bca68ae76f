// Stand-in for the ERP host program (not the ERP itself): contractor and product objects with the methods the code
// calls on them (NumerNIP.UstawNIP, UstawEAN) and the prices a new product gets.
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace ErpHost
{
    /// <summary>CDN.Kontrahenci: NumerNIP is a sub-object whose UstawNIP sets the contractor's NIP.</summary>
    public class Kontrahent : ObiektErp
    {
        public object NumerNIP
        {
            get
            {
                if (!Podrzedne.TryGetValue("NumerNIP", out object n)) Podrzedne["NumerNIP"] = n = new NumerNip { Sesja = Sesja, Wlasciciel = this };
                return n;
            }
        }
    }

    public class NumerNip : ObiektErp
    {
        /// <summary>NIP = the number, NipE = the country prefix and the number.</summary>
        public void UstawNIP(string prefiks, string nip, int typ)
        {
            Wlasciciel.UstawWartosc("NIP", nip);
            Wlasciciel.UstawWartosc("NipE", prefiks + nip);
        }
    }

    /// <summary>CDN.Towary: UstawEAN sets the EAN; a new product has one price of each type in CDN.DefCeny.</summary>
    public class Towar : ObiektErp
    {
        public void UstawEAN(string ean) => Ustaw(ean, "EAN");

        /// <summary>A new product is stored with its prices even when the code never read them.</summary>
        protected internal override void PrzedZapisem()
        {
            if (Nowy) _ = Ceny;
        }

        public object Ceny
        {
            get
            {
                bool pierwszy = !Podrzedne.ContainsKey("Ceny");
                var ceny = (KolekcjaErp)Wartosc("Ceny");
                if (pierwszy && Nowy)
                {
                    var nazwy = new List<string>();
                    using (var polaczenie = Sesja.Polacz())
                    using (var polecenie = new SqlCommand("SELECT DfC_Nazwa FROM CDN.DefCeny ORDER BY DfC_DfCId", polaczenie))
                    using (var czytnik = polecenie.ExecuteReader())
                        while (czytnik.Read()) nazwy.Add(czytnik.GetString(0));
                    foreach (string nazwa in nazwy) ((ObiektErp)ceny.AddNew(null)).UstawWartosc("NazwaCeny", nazwa);
                }
                return ceny;
            }
        }
    }

    /// <summary>CDN.TwrGrupy: a product group, GIDNumer = its key.</summary>
    public class GrupaTowarowa : ObiektErp
    {
        public object GIDNumer => Wartosc("ID");
    }
}
