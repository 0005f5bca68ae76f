/*
 * Holds one line's goods code with its ordered and fulfilled quantities, keyed by TrEId.
 */
namespace DokumentLibraryCore.Easyship
{
    public class EasyshipRealizacja
    {
        public int TrEId { get; set; }
        public string TwrKod { get; set; }
        public decimal IloscZamowiona { get; set; }
        public decimal IloscZrealizowana { get; set; }
    }
}
