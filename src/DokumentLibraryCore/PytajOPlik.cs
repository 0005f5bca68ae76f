namespace DokumentLibraryCore
{
    /// <summary>Pytanie o plik do importu (Erp.PytajOPlik).</summary>
    public class PytajOPlik { }
}
