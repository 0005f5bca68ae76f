/*
 * Builds a warehouse RW document from the parts of one service order (zlecenie), driving the ERP
 * objects on the given session through dynamic calls, and returns a text report instead of
 * throwing. The parts are loaded first, then the header gets its type, order link, document
 * definition, entity and source warehouse, one line is added per part, and the document is saved.
 * After that its ID is read back, approval is tried by setting Bufor to 0 and saving again, and
 * each saved line is linked to its part through relation objects and a stored procedure. The
 * string etap is updated before each stage so the outer catch can report where it stopped, while
 * the optional sub-steps catch their own errors and the run goes on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Data.SqlClient;

namespace optimaEdi
{
    /// <summary>
    /// Tworzenie dokumentu RW z zrealizowanego zlecenia serwisowego.
    /// Obiekty ERP sa obslugiwane przez dynamic (Sesja.CreateObject).
    /// </summary>
    public partial class dsCrmTaskOpt : DokumentLibraryCore.dsCrmTask
    {
        /// <summary>
        /// Tworzy dokument RW dla jednego zrealizowanego zlecenia.
        ///
        /// Zwraca raport tekstowy, nigdy nie rzuca dalej.
        /// </summary>
        public static string UtworzRwDlaZlecenia(object Sesja, int zlecenieId, int podmiotTyp, int podmiotId)
        {
            // Every exit path returns this text, so the caller always gets a report even when a
            // stage fails.
            var log = new StringBuilder();

            List<CzescRw> czesci;
            try
            {
                czesci = WczytajCzesci(zlecenieId);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                // The message comes from the innermost exception, because the loop above strips
                // the wrapping exceptions.
                log.AppendLine("  RW: nie udalo sie wczytac czesci — " + ex.Message);
                return log.ToString();
            }
            // An empty parts list returns before any ERP object is created, so no empty document
            // is saved.
            if (czesci.Count == 0)
            {
                log.AppendLine("  RW: zlecenie nie ma czesci — nie ma z czego zrobic dokumentu");
                return log.ToString();
            }

            string etap = "start";
            try
            {
                etap = "utworzenie dokumentu";
                dynamic daneRw = ((dynamic)Sesja).CreateObject("CDN.DokumentyHaMag", null);
                dynamic rw = daneRw.AddNew(null);

                etap = "Rodzaj/TypDokumentu";
                rw.Rodzaj = RodzajDokRW;
                rw.TypDokumentu = TypDokRW;

                etap = "powiazanie ze zleceniem";
                // SetPropR returns an empty string on success and error text otherwise; a rejected
                // value is only reported, and the next line logs the value the header actually
                // holds.
                string bladZlec = SetPropR(rw, "ZlecenieId", zlecenieId);
                log.AppendLine("  RW: ZlecenieId=" + PropOpis(rw, "ZlecenieId") + (bladZlec.Length > 0 ? " (zapis odrzucony: " + bladZlec + ")" : ""));

                etap = "definicja dokumentu";
                // This inner try keeps a failed definition lookup from aborting the document; the
                // document then goes on without an assigned definition.
                try
                {
                    dynamic defDok = ((dynamic)Sesja).CreateObject("CDN.DefinicjeDokumentow", null);
                    dynamic defRw = defDok["DDf_Klasa=" + TypDokRW.ToString() + " and DDf_Symbol='RW'"];
                    if (defRw != null)
                    {
                        rw.Numerator.DefinicjaDokumentu = defRw;
                        log.AppendLine("  RW: definicja DDf_DDfID=" + Convert.ToString(defRw.ID));
                    }
                    else
                    {
                        log.AppendLine("  RW: nie znaleziono definicji RW klasy " + TypDokRW.ToString());
                    }
                }
                catch (Exception exDef)
                {
                    while (exDef.InnerException != null) exDef = exDef.InnerException;
                    log.AppendLine("  RW: definicja dokumentu — " + exDef.Message);
                }

                etap = "podmiot";
                // Only podmiotTyp 1 with a nonzero id is looked up among contractors; for example
                // typ=2, id=15 is logged as unsupported and the header stays without an entity.
                if (podmiotTyp == 1 && podmiotId != 0)
                {
                    dynamic kontrahenci = ((dynamic)Sesja).CreateObject("CDN.Kontrahenci", null);
                    dynamic kontrahent = kontrahenci["Knt_KntId=" + podmiotId.ToString()];
                    if (kontrahent != null)
                    {
                        rw.Podmiot = kontrahent;
                    }
                    else
                    {
                        log.AppendLine("  RW: nie znaleziono kontrahenta Knt_KntId=" + podmiotId.ToString());
                    }
                }
                else
                {
                    log.AppendLine("  RW: podmiot typ=" + podmiotTyp.ToString() + " id=" + podmiotId.ToString() + " — nieobslugiwany typ, dokument bez podmiotu");
                }

                etap = "magazyn zrodlowy";
                // The header's source warehouse is taken from the first part only; the other
                // parts' MagId values are applied per line further down.
                int magId = czesci[0].MagId;

                if (magId != 0)
                {
                    dynamic mag = ((dynamic)Sesja).CreateObject("CDN.Magazyny", null);
                    dynamic magRekord = mag["Mag_MagId=" + magId.ToString()];
                    if (magRekord != null)
                    {
                        log.AppendLine("  RW: magazyn Mag_MagId=" + magId.ToString() + " symbol=" + Convert.ToString(magRekord.Symbol) + " typ=" + Convert.ToString(magRekord.Typ));
                        // The numeric ID is tried first, and the warehouse record object is
                        // assigned only if that is rejected.
                        string bladM = SetPropR(rw, "MagazynZrodlowyID", magId);
                        if (bladM.Length > 0)
                        {
                            log.AppendLine("  RW: MagazynZrodlowyID zglosilo: " + bladM);
                            string bladO = SetPropR(rw, "MagazynZrodlowy", magRekord);
                            if (bladO.Length > 0) log.AppendLine("  RW: MagazynZrodlowy (obiekt) zglosilo: " + bladO);
                        }

                        // Weryfikacja zwrotna — sprawdza, na czym realnie stanela
                        // wartosc magazynu zrodlowego.
                        int odczytanyZrodlowy = -1;
                        // If the read-back fails, the value stays -1, so the log shows a warning
                        // instead of throwing; with magId=5, a read of 5 gives OK and a failed
                        // read gives "expected 5".
                        try { odczytanyZrodlowy = Convert.ToInt32(Prop(rw, "MagazynZrodlowyID")); } catch { }
                        log.AppendLine("  RW: naglowek -> MagazynZrodlowyID=" + odczytanyZrodlowy.ToString()
                            + " Serwisowy=" + PropOpis(rw, "Serwisowy") + (odczytanyZrodlowy == magId ? " (OK)" : " (UWAGA: oczekiwano " + magId.ToString() + ")"));
                    }
                    else
                    {
                        log.AppendLine("  RW: nie znaleziono magazynu Mag_MagId=" + magId.ToString());
                    }
                }

                etap = "pozycje";
                dynamic elem = rw.Elementy;
                // Lines are kept in the same order as czesci, so index i pairs a part with its
                // document line in the relation stage.
                var dodane = new List<object>();
                foreach (CzescRw czesc in czesci)
                {
                    dynamic pozycja = elem.AddNew(null);
                    pozycja.TowarKod = czesc.TwrKod;
                    pozycja.Ilosc = czesc.Ilosc;

                    // A zero rate leaves the line's own default, and any rejection from SetPropR
                    // is ignored here.
                    if (czesc.Stawka != 0d)
                    {
                        SetPropR(pozycja, "Stawka", czesc.Stawka);
                    }

                    string bladT = SetPropR(pozycja, "MagID", czesc.MagId);
                    log.AppendLine("  RW: pozycja " + czesc.TwrKod + " MagID=" + PropOpis(pozycja, "MagID") + (bladT.Length > 0 ? " (odrzucone: " + bladT + ")" : ""));

                    dodane.Add(pozycja);
                }

                etap = "zapis dokumentu";
                // An exception from this first Save goes to the outer catch with etap "zapis
                // dokumentu".
                rw.Save((dynamic)Sesja);

                int dokRwId = 0;
                // Failed reads leave 0 and an empty number, and the zero ID is tested next.
                try { dokRwId = (int)rw.ID; } catch { }
                string dokRwNumer = "";
                try { dokRwNumer = Convert.ToString(rw.NumerPelny); } catch { }
                // Stopping here leaves the saved document in place but creates no relations that
                // would point at an unknown ID.
                if (dokRwId == 0)
                {
                    log.AppendLine("  RW: dokument zapisany, ale nie udalo sie odczytac jego ID — przerywam przed relacjami, zeby nie zrobic sierot");
                    return log.ToString();
                }
                log.AppendLine("  RW: utworzono dokument " + dokRwNumer + " (TrNId=" + dokRwId.ToString() + ", pozycji: " + dodane.Count.ToString() + ")");

                etap = "zatwierdzenie dokumentu";
                // Zatwierdzenie (Bufor=0 + pelny Save). Odrzucony Bufor i blad
                // Save informuja uzytkownika i zostawiaja dokument w buforze
                // do recznego zatwierdzenia.
                string blBufor = SetPropR(rw, "Bufor", 0);
                // The second Save runs only when Bufor=0 was accepted; either failure is logged
                // and processing still moves on to relations.
                if (blBufor.Length == 0)
                {
                    try { rw.Save((dynamic)Sesja); log.AppendLine("  RW: dokument zatwierdzony (Bufor=" + PropOpis(rw, "Bufor") + ")"); }
                    catch (Exception exZat)
                    {
                        while (exZat.InnerException != null) exZat = exZat.InnerException;
                        log.AppendLine("  RW: NIE udalo sie zatwierdzic dokumentu — " + exZat.Message + " (zostaje w buforze, do zatwierdzenia recznie)");
                        DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: zatwierdzenie RW " + dokRwNumer + " nieudane: " + exZat.Message, 4, "", 0);
                    }
                }
                else
                {
                    log.AppendLine("  RW: nie udalo sie ustawic Bufor=0 — " + blBufor + " (dokument zostaje w buforze)");
                    DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: Bufor=0 odrzucone dla RW " + dokRwNumer + ": " + blBufor, 4, "", 0);
                }

                etap = "relacje";
                // All relations go into this one collection, which is saved once after the loop.
                dynamic traElem = ((dynamic)Sesja).CreateObject("CDN.TraElemRelacje", null);
                int zapisaneRelacje = 0;
                // Both counts bound the loop, so a shorter line list never indexes past dodane.
                for (int i = 0; i < czesci.Count && i < dodane.Count; i++)
                {
                    int traElemId = 0;
                    // Line IDs are read after the header Save; a line with no ID is skipped and is
                    // missing from the saved/total count.
                    try { traElemId = Convert.ToInt32(Prop(dodane[i], "ID")); } catch { }
                    if (traElemId == 0)
                    {
                        log.AppendLine("  RW: pozycja " + (i + 1).ToString() + " (" + czesci[i].TwrKod + ") nie ma ID — pomijam relacje");
                        continue;
                    }
                    dynamic relacja = traElem.AddNew(null);
                    relacja.ParentTyp = TypRelacjiCzesc;
                    relacja.ParentId = czesci[i].SrCId;
                    relacja.ChildTyp = TypDokRW;
                    relacja.ChildId = traElemId;
                    relacja.Flaga = 0;
                    // The count covers relations added before the single Save below; if that Save
                    // throws, the outer catch reports stage "relacje".
                    zapisaneRelacje++;
                }
                traElem.Save((dynamic)Sesja);
                log.AppendLine("  RW: relacji 902->304 zapisanych: " + zapisaneRelacje.ToString() + "/" + czesci.Count.ToString());

                // The call is built from integer values only, and a failure of the procedure is
                // logged without undoing the saved relations.
                string sqlRwRel = "exec CDN.SrsZapiszRelacjeAuto " + zlecenieId.ToString() + "," + dokRwId.ToString() + "," + TypDokRW.ToString();
                try
                {
                    WykonajSql(sqlRwRel);
                    log.AppendLine("  RW: " + sqlRwRel + " — OK");
                }
                catch (Exception exRel)
                {
                    while (exRel.InnerException != null) exRel = exRel.InnerException;
                    log.AppendLine("  RW: " + sqlRwRel + " — BLAD: " + exRel.Message);
                }
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                // By this point the document may already be saved, depending on etap, so the stage
                // name is written to both the library log and the report.
                DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: budowa RW dla zlecenia " + zlecenieId.ToString() + " nieudana na etapie '" + etap + "': [" + ex.GetType().Name + "] " + ex.Message, 4, "", 0);
                log.AppendLine("  RW: BLAD na etapie '" + etap + "' — " + ex.Message);
            }

            return log.ToString();
        }
    }
}
