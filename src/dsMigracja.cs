using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    public class dsMigracja : ZbiorTypowany
    {
        public dsMigracja() { }
        public void importKnt(string sql) { throw new NotImplementedException("#16"); }
        public void importTowary(string sql, bool b) { throw new NotImplementedException("#16"); }
        public void importCeny(string cenySql, string towarySql) { throw new NotImplementedException("#16"); }
        public void importStany(string sql, int paczka, int lp) { throw new NotImplementedException("#16"); }
        /// <summary>Grupa towarowa (CDN.TwrGrupy) o kodzie grupa; brakującą zakłada.</summary>
        public static object getGrupaTwr(object sesja, string grupa)
        {
            dynamic Sesja = sesja;
            string filtr = "TwG_Kod = '" + grupa.Replace("'", "''") + "'";
            dynamic g = Sesja.CreateObject("CDN.TwrGrupy", null)[filtr];
            if (g == null)
            {
                // Osobna sesja: numer grupy nadaje zapis, a sesja wołającego ma jeszcze niezapisany towar.
                dynamic s2 = Sesja.Login.CreateSession();
                dynamic nowa = s2.CreateObject("CDN.TwrGrupy", null).AddNew(null);
                nowa.Kod = grupa;
                nowa.Nazwa = grupa;
                s2.Save();
                Log.LogAdd("Dodano grupę towarową " + grupa, 3);
                g = Sesja.CreateObject("CDN.TwrGrupy", null)[filtr];
            }
            return g;
        }
    }
}
