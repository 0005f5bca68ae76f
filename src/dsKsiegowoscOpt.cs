/*
 * Creates one category through a session that is kept between calls and opened on demand from the
 * program's login; the category's fields are filled in, then the session is saved.
 */
using System;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Security.Permissions;
using System.Xml.Serialization;
using DokumentLibraryCore;
using static DokumentLibrary.dsKsiegowosc;



namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : DokumentLibrary.dsKsiegowosc
    {
        public void dodajKategorie(string kodOgolny,string Kod, string Nazwa, string Konto, int Typ)
        {

            // An existing session is reused; a new one is opened only when none is held and a
            // login is available.
            if (Sesja == null && Program.ERP.Login != null)
            {
                Sesja = Program.ERP.Login.CreateSession();
                Log.LogAdd("Otwieram nową sesje Optima", 0, "", 0);
            }                

            dynamic kategoria = Sesja.CreateObject("CDN.Kategorie", null);

            dynamic kategoriaNew = kategoria.AddNew(null);
            kategoriaNew.Kod = Kod;
            kategoriaNew.Opis = Nazwa;
            kategoriaNew.KodOgolny = kodOgolny;

            // Only Typ 2 writes the account to the MA segment; any other value, such as 1, writes
            // it to WN.
            if(Typ==2)
            {
                kategoriaNew.KontoSegmentMA = Konto;
            }
            else
            {
                kategoriaNew.KontoSegmentWN = Konto;
            }
            kategoriaNew.Typ = Typ;

            // A code that differs from its general code becomes a level-2 entry with fixed
            // purchase kind 4, flag 2 and rate 8; a matching code becomes level 1.
            if (Kod != kodOgolny)
            {
                kategoriaNew.Poziom = 2;
                kategoriaNew.RodzajZakupu = 4;
                kategoriaNew.Flaga = 2;
                kategoriaNew.Stawka = 8m;
            }
            else
            {
                kategoriaNew.Poziom = 1;
            }

            kategoriaNew.Odliczenia = 1;
            // A failed save is logged and its session dropped with the unsaved category, so the next
            // category starts from a new session.
            try
            {
                Sesja.Save();
            }
            catch (Exception e)
            {
                Log.LogAdd("Błąd podczas dodawania kategorii " + Kod + " " + e, 0, "", 0);
                Sesja = null;
            }
            
        }
    }
}
