using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Rozszerzenie dsCrmTask: zamiast domyślnego saveToERP (dodajZadanieCrm)
    /// obsługuje typ 11 "Zlecenie serwisowe Optima" (atrybut XML ErpType="11"):
    /// tworzy dokument serwisowy (Klasa=900) z pozycjami = nieprzetworzone części
    /// (§6.32–8.6: brak kontrahenta/odbiorcy/RW/MM, §8.8: numeracja GB – jeden
    /// numer na grupę per (zasada, series, dokument), §8.11: email+http).
    /// </summary>
    public partial class dsCrmTaskOpt : DokumentLibraryCore.dsCrmTask
    {
        /// <summary>
        /// Held as dynamic so COM members are resolved at run time.
        /// </summary>
        private dynamic _sesja;  // System.__ComObject
        private const int KlasaZlecenieSerwisowe = 900;     // §8.4 tabela
        private const int LimitProbImportu = 3;             // limit prób dla zleceń serwisowych
        private const int TypDokRW = 304;                   // raport magazynowy RW
        private const int TypDokMM = 312;                   // raport magazynowy MM
        private const int RodzajDokRW = 304000;             // §8.5 Rodzaj: Raport magazynowy RW
        private const int TypRelacjiCzesc = 902;            // §8.7a R.Typ: relacja zlecenie↔część

        /// <summary>
        /// Loguje do ERP i otwiera własną sesję Optima (COM), jeśli jeszcze nie istnieje.
        /// </summary>
        private object EnsureSesja()
        {
            // LogIn runs on every call, even when a session already exists; only the session
            // creation is guarded.
            DokumentLibraryCore.Erp.ERP.LogIn();
            // A new session is created only once and only when a login object exists; otherwise
            // _sesja stays null and null is returned.
            if (_sesja == null && Program.ERP.Login != null)
            {
                // gdy sesja nie istnieje, utwórz ją na bazie aktualnego loginu
                _sesja = Program.ERP.Login.CreateSession();
                DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: otwieram nową sesję Optima", 0, "", 0);
            }
            return _sesja;
        }

        /// <summary>
        /// Routing depends on the schema's import type, not on the task row: type 11 becomes a
        /// service document, every other value falls through to the regular CRM task save.
        /// </summary>
        public override dsSchematyImportu.ImportResoult saveToERP(TasksRow task, dsSchematyImportu.ImportSchematRow schemat)
        {
            // §8.1: klasyfikator typu wyższego rzędu – ErpType="11" → samodzielna funkcja.
            if (schemat.Isc_ImpTyp == 11)
                return DodajZlecenieSerwisowe(task, schemat);
            // Pozostałe typy – dotychczasowy kod pakietu.
            return DodajZadanieCrm(task, schemat);
        }
    }
}
