using System.Text.RegularExpressions;

namespace DokumentLibraryCore.Integracje
{
    public static class AdresParser
    {
        // "<ulica> <nr domu>[/, m., lok. <nr lokalu>]"; nazwa ulicy może zawierać liczby ("3 Maja", "Al. 29 Listopada").
        static readonly Regex Adres = new Regex(@"^(?<ulica>.*?)[\s,]+(?<dom>\d+\s?[a-z]?(?:-\d+[a-z]?)?)"
            + @"(?:\s*(?:/|\\|,?\s*(?:m|lok|lokal|mieszk)\.?)\s*(?<lokal>\w+))?\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>Ulica, numer domu i numer lokalu z jednego pola adresu ("Długa 12/3" → "Długa", "12", "3"); bez numeru cały tekst to ulica.</summary>
        public static (string, string, string) RozbijUlice(string ulica)
        {
            string tekst = (ulica ?? "").Trim();
            Match m = Adres.Match(tekst);
            if (!m.Success || m.Groups["ulica"].Value.Trim().Length == 0) return (tekst, "", "");
            return (m.Groups["ulica"].Value.Trim().TrimEnd(','), m.Groups["dom"].Value.Replace(" ", ""), m.Groups["lokal"].Value);
        }
    }
}
