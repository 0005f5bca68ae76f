namespace DokumentLibraryCore
{
    /// <summary>
    /// Kontrahenci ERP: wyszukiwanie obiektu kontrahenta (CDN.Kontrahenci) we własnej sesji ERP.
    /// </summary>
    public class dsKontrahenci : ZbiorTypowany
    {
        dynamic sesja;

        /// <summary>Aktywny kontrahent o tym NIP (także NIP UE) albo null.</summary>
        public virtual object GetKntByNIP(string nip)
            => znajdz("(Knt_NIP = '" + nip.Replace("'", "''") + "' OR Knt_NipE = '" + nip.Replace("'", "''") + "') and Knt_Nieaktywny = 0");

        /// <summary>Kontrahent o tym kodzie (akronimie) albo null.</summary>
        public virtual object GetKntByKod(string kod) => znajdz("Knt_Kod = '" + kod.Replace("'", "''") + "'");

        object znajdz(string filtr)
        {
            if (sesja == null) sesja = optimaEdi.Program.ERP.Login.CreateSession();
            return sesja.CreateObject("CDN.Kontrahenci", null)[filtr];
        }
    }
}
