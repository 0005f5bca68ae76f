using System;
using System.IO;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Dziennik operacji: do pliku, na konsolę i do okna postępu, wg poziomu szczegółowości.
    /// </summary>
    public class Log
    {
        public enum LogLevel { DEBUG = 0, TRACE = 1, WARN = 2, INFO = 3, ERROR = 4 }

        static bool doPliku;
        static bool naKonsole = true;
        static int poziom = 5;
        static string plik;
        static PostepOperacji okno;
        static readonly object blokada = new object();

        /// <summary>
        /// doPliku: zapis do pliku nazwa.log obok programu; naKonsole: wypis na konsolę; pokazOkno: okno postępu;
        /// poziom: zapisywane są wpisy o poziomie nie wyższym niż ten.
        /// </summary>
        public static void initLog(bool doPliku, bool naKonsole, bool pokazOkno, string nazwa, int poziom, PostepOperacji postep)
        {
            Log.doPliku = doPliku;
            Log.naKonsole = naKonsole;
            Log.poziom = poziom;
            plik = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, nazwa + ".log");
            okno = pokazOkno ? postep : null;
            okno?.Show();
        }

        public static void LogAdd(string text, int level = 0, string zrodlo = "", int id = 0)
        {
            if (level > poziom) return;
            string linia = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + (LogLevel)level + "] "
                + (string.IsNullOrEmpty(zrodlo) ? "" : zrodlo + (id != 0 ? "(" + id + ")" : "") + ": ") + text;
            lock (blokada)
            {
                if (naKonsole) Console.WriteLine(linia);
                if (doPliku)
                {
                    try { File.AppendAllText(plik, linia + Environment.NewLine); }
                    catch (IOException) { }
                }
            }
            okno?.Dodaj(linia);
        }
    }
}
