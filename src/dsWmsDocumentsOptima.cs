/*
 * Subclasses DokumentLibraryCore.dsWmsDocuments, adding only a parameterless constructor.
 */
namespace optimaEdi
{
    public class dsWmsDocumentsOptima : DokumentLibraryCore.dsWmsDocuments
    {
        /// <summary>
        /// Empty body: only the base class's parameterless constructor runs.
        /// </summary>
        public dsWmsDocumentsOptima() { }
    }
}
