using System;
using System.IO;
using DokumentLibraryCore;

namespace DokumentLibrary
{
    /// <summary>
    /// Pobieranie plików EDI: konstruktor przenosi pliki z katalogu z ustawienia EdiKatalog do katalogu roboczego,
    /// skąd ProcesujAutomat importuje je jako dokumenty; puste ustawienie = nic do pobrania.
    /// </summary>
    public class dsPobieraniePlikow : ZbiorTypowany
    {
        public static string KatalogRoboczy => Path.Combine(Path.GetTempPath(), "optimaEdi", "EDI");

        public dsPobieraniePlikow()
        {
            string zrodlo = optimaEdi.Properties.Settings.Default.EdiKatalog;
            if (string.IsNullOrWhiteSpace(zrodlo) || !Directory.Exists(zrodlo)) return;
            try
            {
                Directory.CreateDirectory(KatalogRoboczy);
                int ile = 0;
                foreach (string plik in Directory.GetFiles(zrodlo))
                {
                    string cel = Path.Combine(KatalogRoboczy, Path.GetFileName(plik));
                    if (File.Exists(cel)) continue;
                    File.Move(plik, cel);
                    ile++;
                }
                Log.LogAdd("Pobrano plików EDI: " + ile + " z " + zrodlo, 3);
            }
            catch (Exception ex)
            {
                Log.LogAdd("Błąd pobierania plików EDI z " + zrodlo + ": " + ex.Message, 4);
            }
        }
    }
}
