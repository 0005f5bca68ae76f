namespace DokumentLibraryCore
{
    // Powiadomienia (Erp.powiadomienia).
    public class dsPowiadomienia : ZbiorTypowany { public dsPowiadomienia() { } }
}
