/*
 * Carries one address with its company, name, tax number and contact fields, used for an order's
 * Nabywca and Dostawa.
 */
namespace DokumentLibraryCore.Integracje
{
    public class AdresZewnetrzny
    {
        public string Nip { get; set; }
        public string Firma { get; set; }
        public string Nazwa { get; set; }
        public string Ulica { get; set; }
        public string Miasto { get; set; }
        public string KodPocztowy { get; set; }
        public string KrajKod { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
    }
}
