namespace DokumentLibraryCore
{
    // Dokumenty magazynowe WMS (baza dsWmsDocumentsOptima).
    public class dsWmsDocuments : ZbiorTypowany { }
}
