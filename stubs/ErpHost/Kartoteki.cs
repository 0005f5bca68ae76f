// Stand-in for the ERP host program (not the ERP itself): the product (ProgID CDN.Towary) with the method the code calls
// on it (UstawEAN) and the prices a new product gets, and the product group (CDN.TwrGrupy).
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace ErpHost
{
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
                    var rodzaje = new List<KeyValuePair<int, string>>();
                    using (var polaczenie = Sesja.Polacz())
                    using (var polecenie = new SqlCommand("SELECT DfC_DfCId, DfC_Nazwa FROM CDN.DefCeny ORDER BY DfC_DfCId", polaczenie))
                    using (var czytnik = polecenie.ExecuteReader())
                        while (czytnik.Read()) rodzaje.Add(new KeyValuePair<int, string>(System.Convert.ToInt32(czytnik[0]), czytnik.GetString(1)));
                    foreach (var rodzaj in rodzaje)
                    {
                        var cena = (ObiektErp)ceny.AddNew(null);
                        cena.UstawWartosc("Numer", rodzaj.Key);
                        cena.UstawWartosc("NazwaCeny", rodzaj.Value);
                    }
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
