/*
 * Writes one imported document into the ERP through late-bound session objects. It first checks
 * whether a linked service order holds the document back. It then takes the host session and
 * document, or opens a new session, and resolves the contractor and items. Next it fills the
 * header, adds one position per element row, saves the session, and only after that links the
 * positions to the service order. The result carries the saved ID and full number, or ErrStatus 2
 * when the document is held back.
 */
using System.Collections.Generic;
using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// Zapisuje dokument w ERP (CDN.DokumentyHaMag): kontrahent knt albo getKnt, towary getTowar, magazyn mag,
        /// definicja ddf, forma płatności fpId, Bufor 0 gdy checkIn &gt; 0; w dokumencie gospodarza, gdy podano
        /// SesjaObj i DokumentObj. Gdy zlecenie serwisowe dokumentu czeka na import, a schemat ma parametr
        /// CzekajNaSchemat, dokument czeka (ErrStatus 2, bez zapisu).
        /// </summary>
        public dsSchematyImportu.ImportResoult saveToOptima(bool loguj, int rodzaj, int typ, int knt, int mag, int ddf, int checkIn, int fpId, bool b, string czekajNaSchemat)
        {
            var wynik = new dsSchematyImportu.ImportResoult { Type = typ };
            int srzId = ZlecenieSerwisoweIdDlaDokumentu(Id, out bool czeka);
            if (czeka && !string.IsNullOrEmpty(czekajNaSchemat))
            {
                wynik.ErrStatus = 2;
                wynik.ErrMsg = "Dokument " + InvoiceNumber + " czeka na import zlecenia serwisowego (schemat " + czekajNaSchemat + ")";
                Log.LogAdd(wynik.ErrMsg, 3);
                return wynik;
            }

            dynamic Sesja = SesjaObj;
            dynamic Dok = DokumentObj;
            // If either host object is missing, both are dropped, so a host document is never
            // filled through a new session.
            if (Sesja == null || Dok == null)
            {
                if (loguj) Program.ERP.LogIn();
                Sesja = Program.ERP.Login.CreateSession();
                Dok = null;
            }

            // Kontrahent i towary przed dokumentem: getKnt i getTowar zapisują sesję.
            dynamic Knt = knt != 0 ? Sesja.CreateObject("CDN.Kontrahenci", null)["Knt_KntId=" + knt] : getKnt(Sesja);
            foreach (ElementsRow e in Elements.Rows)
                getTowar(e, Sesja, Knt);

            if (Dok == null)
            {
                Dok = Sesja.CreateObject("CDN.DokumentyHaMag", null).AddNew(null);
                // Zero in rodzaj or ddf leaves that property of the new document untouched, while
                // typ is set on every new document.
                if (rodzaj != 0) Dok.Rodzaj = rodzaj;
                Dok.TypDokumentu = typ;
                if (ddf != 0) Dok.Numerator.DefinicjaDokumentu = Sesja.CreateObject("CDN.DefinicjeDokumentow", null)["DDf_DDfID=" + ddf];
            }
            if (Knt != null) Dok.Podmiot = Knt;
            if (mag != 0) PrzypiszMagazynZrodlowy(Dok, Sesja.CreateObject("CDN.Magazyny", null)["Mag_MagId=" + mag], typ);
            if (fpId != 0) Dok.FormaPlatnosci = Sesja.CreateObject("CDN.FormyPlatnosci", null)["FPl_FPlId=" + fpId];
            if (InvoiceNumber != "") Dok.NumerObcy = InvoiceNumber;
            if (srzId != 0) SetPropR(Dok, "ZlecenieId", srzId);

            // Positions and item codes go into two lists with one entry per element row at the
            // same index, which is how UtworzRelacjeCzesciZlecenia receives them.
            var pozycje = new List<dynamic>();
            var kody = new List<string>();
            foreach (ElementsRow e in Elements.Rows)
            {
                dynamic Poz = Dok.Elementy.AddNew(null);
                Poz.TowarID = e.OptimaId;
                Poz.Ilosc = e.InvoiceQuantity;
                Poz.CenaT = e.InvoiceUnitNetPrice;
                pozycje.Add(Poz);
                kody.Add(e.OptimaKod);
            }
            Dok.Bufor = checkIn > 0 ? 0 : 1;
            Sesja.Save();
            // Linking to the service order runs only after Sesja.Save has returned, so it works
            // with positions already saved.
            if (srzId != 0) UtworzRelacjeCzesciZlecenia(srzId, pozycje, kody);

            wynik.Id = (int)Dok.ID;
            wynik.Numer = (string)Dok.NumerPelny;
            Log.LogAdd("Zapisano dokument " + wynik.Numer + " (" + InvoiceNumber + ")", 3);
            return wynik;
        }
    }
}
