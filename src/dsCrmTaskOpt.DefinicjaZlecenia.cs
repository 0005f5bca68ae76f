/*
 * Picks the document definition for a service order created from a CRM task and assigns it to the
 * order. It tries three lookups in turn: the category's numeric id, then a definition symbol equal
 * to the category name, then a default symbol taken from the import schema parameter. The first
 * match wins, and each outcome is logged.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Net.Http;
using System.Windows.Forms;
using DokumentLibraryCore;
using Newtonsoft.Json.Linq;

namespace optimaEdi
{
    /// <summary>
    /// Import zadan CRM jako zlecen serwisowych w Optimie.
    /// </summary>
    public partial class dsCrmTaskOpt : dsCrmTask
    {
        /// <summary>
        /// Any failure here is caught and logged, not thrown, so the caller gets no error when the
        /// definition cannot be set.
        /// </summary>
        private static void UstawDefinicjeZlecenia(dynamic Sesja, dynamic zlecenie,
                                                   TasksRow task, dsSchematyImportu.ImportSchematRow schemat)
        {
            int catId = 0;
            // If reading CategoryId throws, catId stays 0, and 0 makes step 1 below be skipped.
            try { catId = task.CategoryId; } catch { }
            string catName = Str(() => task.Category);
            try
            {
                dynamic defs = Sesja.CreateObject("CDN.DefinicjeDokumentow", null);
                dynamic definicja = null;
                string logKat = "";

                // 1) definicja wg ErpId kategorii (DDf_DDfID)
                if (catId != 0)
                {
                    // The filter needs both the id and the service-order class to match, so a
                    // definition of another class with the same id is not picked.
                    definicja = defs["DDf_DDfID=" + catId + " and DDf_Klasa=" + KlasaZlecenieSerwisowe];
                    if (definicja != null) logKat = "ErpId kategorii=" + catId;
                }

                // 2) definicja po symbolu rownym nazwie kategorii (DDf_Symbol)
                if (definicja == null && catName.Length > 0)
                {
                    // Doubling apostrophes keeps the name inside the quoted filter literal; for
                    // example, O'Neil becomes O''Neil.
                    string symEsc = catName.Replace("'", "''");
                    definicja = defs["DDf_Klasa=" + KlasaZlecenieSerwisowe + " and DDf_Symbol='" + symEsc + "'"];
                    if (definicja != null) logKat = "symbol kategorii=" + catName;
                }

                // 3) fallback z parametru schematu Isc_Parm1: symbol domyslnej definicji
                if (definicja == null)
                {
                    // This is read only when neither category lookup found a definition.
                    string domyslna = ParametrSchematu(schemat, "domyslnaDefinicja");
                    if (domyslna.Length > 0)
                    {
                        definicja = defs["DDf_Klasa=" + KlasaZlecenieSerwisowe + " and DDf_Symbol='" + domyslna.Replace("'", "''") + "'"];
                        if (definicja != null) logKat = "domyslna z Isc_Parm1=" + domyslna;
                        else Log.LogAdd("dsCrmTaskOpt: Isc_Parm1 wskazuje domyslnaDefinicja='" + domyslna + "', ale nie ma takiej definicji klasy " + KlasaZlecenieSerwisowe, 4);
                    }
                }

                // When nothing matched, DefinicjaDokumentu on the order is left as it was.
                if (definicja != null)
                {
                    zlecenie.DefinicjaDokumentu = definicja;
                    Log.LogAdd("dsCrmTaskOpt: definicja zlecenia wg " + logKat + " -> DDf_DDfID=" + Convert.ToString(definicja.ID), 3);
                }
                else
                {
                    Log.LogAdd("dsCrmTaskOpt: brak definicji dla kategorii '" + catName + "' (ErpId=" + catId + ") i brak domyslnej w Isc_Parm1 — zostaje domyslna Optimy", 4);
                }
            }
            catch (Exception e)
            {
                // The loop walks down to the innermost exception, and its type and message are
                // what gets logged.
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic definicji zlecenia dla kategorii '" + catName + "': [" + inner.GetType().Name + "] " + inner.Message, 4);
            }
        }
    }
}
