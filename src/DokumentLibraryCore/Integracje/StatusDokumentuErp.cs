/*
 * Reports an ERP document's state by ErpId: whether it exists, its number, its approval and
 * cancellation flags, and NrListu.
 */
namespace DokumentLibraryCore.Integracje
{
    public class StatusDokumentuErp
    {
        public int ErpId { get; set; }
        public bool Istnieje { get; set; }
        public string Numer { get; set; }
        public bool Zatwierdzony { get; set; }
        public bool Anulowany { get; set; }
        public string NrListu { get; set; }
    }
}
