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
