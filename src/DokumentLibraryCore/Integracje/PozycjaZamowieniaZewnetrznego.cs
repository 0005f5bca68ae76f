/*
 * One line of an external order: code, EAN, name, quantity, VAT rate, gross price and a service
 * flag.
 */
namespace DokumentLibraryCore.Integracje
{
    public class PozycjaZamowieniaZewnetrznego
    {
        public string Kod { get; set; }
        public string Ean { get; set; }
        public string Nazwa { get; set; }
        public bool Usluga { get; set; }
        public decimal Ilosc { get; set; }
        public decimal StawkaVat { get; set; }
        public decimal CenaBrutto { get; set; }
    }
}
