/*
 * Turns a source document into a new document of the schema's type, then fits its line quantities
 * to what was actually picked. The first stage passes the source id to an ERP aggregation call,
 * which returns the new document id; an exception or a zero id ends with an error result. The
 * second stage reopens the new document, maps each line back to its source line, and for lines
 * picked short either scales the quantity or marks the line for deletion. Deletions run after the
 * scan, optional confirmation follows, and the session is saved only when something changed. A
 * failure in the second stage leaves the document with full quantities and says so in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DokumentLibraryCore;
using DokumentLibraryCore.Easyship;

namespace optimaEdi
{
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// ERP-native: przeliczy ilości dokumentu optima do ilości z Easyship (part-picking),
        /// albo usunie pozycję jeżeli w Easyship zrealizowano 0 szt. części z pozycji.
        /// </summary>
        public override dsSchematyImportu.ImportResoult utworzDokumentZRealizacji(int zrodloTrNId,
            IList<DokumentLibraryCore.Easyship.EasyshipRealizacja> realizacja, dsSchematyImportu.ImportSchematRow schemat)
        {
            var r = new dsSchematyImportu.ImportResoult { ErrMsg = "" };
            // A schema type of 0 means unset, so 302 is used; this value also goes into error
            // messages.
            int typ = schemat.Isc_ImpTyp != 0 ? schemat.Isc_ImpTyp : 302;
            int id = 0;
            try
            {
                int magFrom = MagazynDokumentu(zrodloTrNId);
                dynamic api = Program.ERP.Login.CreateSession();
                // The aggregation call takes source ids as a recordset, so a one-field recordset
                // with a single row holding the source id is built here.
                dynamic rs = Activator.CreateInstance(Type.GetTypeFromProgID("ADODB.Recordset"));
                rs.Fields.Append("ID", 3);
                rs.Open();
                rs.AddNew();
                rs.Fields["ID"].Value = zrodloTrNId;
                rs.Update();
                dynamic refDok = api.CreateObject("CDN.SerwisHaMag", null);
                int typKlasa = 0, typRodzaj = 0;
                // typKlasa, typRodzaj and id are filled by reference; if id is still 0, no
                // document was created.
                refDok.AgregujDokumenty2(TypRezerwacjaOdbiorcy, rs, magFrom, typ, ref typKlasa, ref typRodzaj, ref id);
                Log.LogAdd("Easyship: AgregujDokumenty2(" + TypRezerwacjaOdbiorcy + "->" + typ + ", RO " + zrodloTrNId + ") -> id=" + id
                    + " klasa=" + typKlasa + " rodzaj=" + typRodzaj, 3, "", 0);
                if (id == 0)
                {
                    r.ErrStatus = 1;
                    r.ErrMsg = "AgregujDokumenty2 nie zwróciło id nowego dokumentu";
                    return r;
                }
            }
            catch (Exception e)
            {
                Log.LogAdd("Easyship: konwersja RO " + zrodloTrNId + " nie powiodła się: " + e, 4, "", 0);
                r.ErrStatus = 1;
                r.ErrMsg = "Konwersja RO->" + typ + ": " + e.Message;
                return r;
            }
            // Id and Type are set before the second stage, so a failed correction still reports
            // the created document.
            r.Id = id;
            r.Type = typ;
            try
            {
                // Keys are the new document's line numbers, and values are the source line ids.
                var mapa = MapaPozycjiZeZrodla(zrodloTrNId, id);
                // Duplicate TrEId values make ToDictionary throw, which goes to the catch below
                // after the document already exists.
                var realizacjaPoTrEId = realizacja.ToDictionary(x => x.TrEId);
                dynamic api = Program.ERP.Login.CreateSession();
                dynamic dokumenty = api.CreateObject("CDN.DokumentyHaMag", null);
                dynamic dok = dokumenty.Item("TrN_TrNID=" + id);
                r.Numer = (string)dok.NumerPelny;
                var drop = new List<int>();
                bool zmiana = false;
                int i = 0;
                while (i < dok.Elementy.Count)
                {
                    dynamic e = dok.Elementy[i];
                    int lp = Convert.ToInt32(e.Lp);
                    // Lines picked in full or over-picked, or with no mapping or realization
                    // entry, keep their quantity.
                    if (mapa.TryGetValue(lp, out int trEIdZrodla)
                        && realizacjaPoTrEId.TryGetValue(trEIdZrodla, out DokumentLibraryCore.Easyship.EasyshipRealizacja real)
                        && real.IloscZrealizowana < real.IloscZamowiona)
                    {
                        if (real.IloscZrealizowana <= 0)
                        {
                            drop.Add(lp);
                        }
                        else
                        {
                            double ilo = Convert.ToDouble(e.Ilosc);
                            // Example: quantity 10, picked 3 of 4 ordered, gives 10 * 0.75 = 7.5,
                            // rounded to four decimals.
                            double przeliczona = Math.Round(ilo * (double)(real.IloscZrealizowana / real.IloscZamowiona), 4);
                            Log.LogAdd("Easyship: " + r.Numer + " Lp " + lp + " " + real.TwrKod + ": "
                                + ilo.ToString() + " -> " + przeliczona.ToString(), 3, "", 0);
                            e.Ilosc = przeliczona;
                        }
                        zmiana = true;
                    }
                    i++;
                }
                // Lines are deleted only after the scan, so removals cannot shift the indexes the
                // loop walks.
                foreach (int lp in drop)
                {
                    Log.LogAdd("Easyship: " + r.Numer + " usuwam Lp " + lp + " (nie zrealizowano)", 3, "", 0);
                    dok.Elementy.Delete("TrE_Lp=" + lp);
                }
                if (schemat.Isc_ImpDokCheckIn > 0)
                {
                    dok.Bufor = 0;
                    // A CheckIn value of 1 also sets GenerujWZ; any other positive value clears
                    // it.
                    dok.GenerujWZ = schemat.Isc_ImpDokCheckIn == 1 ? 1 : 0;
                    zmiana = true;
                }
                if (zmiana)
                {
                    api.Save();
                }
                // The number is read again after saving, so the result holds the number as it
                // stands after saving.
                r.Numer = (string)dok.NumerPelny;
            }
            catch (Exception e)
            {
                Log.LogAdd("Easyship: dokument " + id + " z RO " + zrodloTrNId + " utworzony, ale korekta/zatwierdzenie nie powiodło się: " + e, 4, "", 0);
                r.ErrStatus = 1;
                // Numer is null if the failure happened before it was read, so the id is shown
                // instead.
                r.ErrMsg = "Dokument " + (r.Numer ?? id.ToString()) + " utworzony z pełnymi ilościami RO, ale korekta do realizacji WMS / zatwierdzenie nie powiodło się — popraw ręcznie: " + e.Message;
            }
            return r;
        }
    }
}
