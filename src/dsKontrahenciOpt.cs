namespace optimaEdi
{
    /// <summary>
    /// Adds no members to DokumentLibraryCore.dsKontrahenci.
    /// </summary>
    public class dsKontrahenciOpt : DokumentLibraryCore.dsKontrahenci
    {
        public dsKontrahenciOpt() { }
    }
}
