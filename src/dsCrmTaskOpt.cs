using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Rozszerzenie dsCrmTask: zamiast domyślnego saveToERP (dodajZadanieCrm)
    /// obsługuje typ importu 11 "Zlecenie serwisowe Optima" (Isc_ImpTyp schematu):
    /// tworzy zlecenie serwisowe (Klasa=900) z czynnościami i częściami z elementów zadania.
    /// </summary>
    public partial class dsCrmTaskOpt : DokumentLibraryCore.dsCrmTask
    {
        /// <summary>
        /// Held as dynamic so COM members are resolved at run time.
        /// </summary>
        private dynamic _sesja;  // System.__ComObject
        private const int KlasaZlecenieSerwisowe = 900;
        private const int LimitProbImportu = 3;             // limit prób dla zleceń serwisowych
        private const int TypDokRW = 304;                   // raport magazynowy RW
        private const int TypDokMM = 312;                   // raport magazynowy MM
        private const int RodzajDokRW = 304000;             // Rodzaj: Raport magazynowy RW
        private const int TypRelacjiCzesc = 902;            // typ relacji zlecenie↔część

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
            // Typ 11 (zlecenie serwisowe) – samodzielna funkcja.
            if (schemat.Isc_ImpTyp == 11)
                return DodajZlecenieSerwisowe(task, schemat);
            // Pozostałe typy – dotychczasowy kod pakietu.
            return DodajZadanieCrm(task, schemat);
        }
    }
}
