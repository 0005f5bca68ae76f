/*
 * Finds records that were sent for import again and decides, record by record, whether to replace
 * them in Optima. The rows come from one of two views, picked by the import kind, into ImportElem.
 * A record unchanged in Optima since its import is always replaced. A record edited in Optima
 * after import is replaced or skipped by the user's answer. Replacing means deleting the Optima
 * record and then reverting the earlier log entry. If anything was deleted, the Optima session is
 * dropped at the end.
 */
using DokumentLibrary;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using System;
using System.Data.Common;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;
namespace optimaEdi
{
    public partial class dsKsiegowoscOpt : dsKsiegowosc
    {
        public override void SprawdzZmienioneZapisy(RodzajImportu r, int impSes)
        {
            Log.LogAdd("Sprawdzam dokumenty powtórnie wysłane do importu", 0, "", 0);
            // Emptying the table first stops Fill from adding to rows left over from an earlier
            // call.
            ImportElem.Clear();
            string sql;
            if (r == RodzajImportu.Dekret)
            {
                sql = "select * from dbo.PowtorkaDekNagImpView";
            }
            else
            {
                sql = "select * from dbo.PowtorkaVatNagImpView";
            }
            SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, Erp.conn);
            try
            {
                dataAdapter.Fill(ImportElem);
            }
            catch (Exception ex)
            {
                Log.LogAdd("Błąd podczas próby pobrania informacjo o powtórnym imporcie " + ex?.ToString(), 0, "", 0);
                // If the query fails, nothing is asked or deleted and Sesja keeps its value.
                return;
            }
            // One form serves every row, so its last answer carries over. Once Zapamietaj is true,
            // the dialog is skipped and the previous Odp applies to each later modified row.
            PowtornyImportPytanieForm frm = new PowtornyImportPytanieForm();
            bool zmiana = false;
            foreach (ImportElemRow row in ImportElem)
            {
                Log.LogAdd(row.IdentyfikatorKsiegowy + " był już importowany", 0, "", 0);
                bool zmienic = false;
                // An import time earlier than the Optima time means the record changed after
                // import. For example, imported at 10:00 and edited at 11:00 leads to the
                // question.
                if (row.ImE_TSImport < row.ImE_TSOptima)
                {
                    Log.LogAdd(row.IdentyfikatorKsiegowy + " był modyfikowany w Optimie", 0, "", 0);
                    if (!frm.Zapamietaj)
                    {
                        frm.NumerDok = row.IdentyfikatorKsiegowy;
                        frm.ShowDialog();
                    }

                    // An Odp that is neither Tak nor Nie leaves the row untouched and logs no
                    // skip.
                    if (frm.Odp == PowtornyImportPytanieForm.Odpowiedz.Tak)
                    {
                        zmienic = true;
                        Log.LogAdd(row.IdentyfikatorKsiegowy + " zostanie zastąpiony : Decyzja użytkownika ", 0, "", 0);
                    }
                    else if (frm.Odp == PowtornyImportPytanieForm.Odpowiedz.Nie)
                    {
                        zmienic = false;
                        this.dodajImportDoLoga(r, row.NewDokId, 0, impSes, StanImportu.Pominiety);
                        Log.LogAdd(row.IdentyfikatorKsiegowy + " zostani pominięty przy tym i następnym imporcie : Decyzja użytkownika informacja w logu została zaktualizowana", 0, "", 0);
                    }
                }
                else
                {
                    Log.LogAdd(row.IdentyfikatorKsiegowy + " zostanie usuniety i podmieniony ponieważ nie był zmodyfikowany w optimie", 0, "", 0);
                    zmienic = true;
                }
                if (zmienic)
                {
                    zmiana = true;
                    Log.LogAdd(row.IdentyfikatorKsiegowy + " jest usuwany ", 0, "", 0);
                    // The Optima record is removed by its ImE_OptimaId before wycofajLoga reverts
                    // the previous import's log entry.
                    if (r == RodzajImportu.Dekret)
                    {
                        usunDekretOptima(row.ImE_OptimaId);
                    }
                    else
                    {
                        usunVatOptima(row.ImE_OptimaId);
                    }

                    Log.LogAdd(row.IdentyfikatorKsiegowy + " zmieniana jest informacje w logu poprzedniego importu ", 0, "", 0);
                    this.wycofajLoga(row);
                }
            }
            frm.Dispose();

            if (zmiana)
            {
                // Sesja is cleared only when at least one record was deleted. A run that changes
                // nothing keeps the current session.
                Sesja = null;
                Log.LogAdd("Sesja Optimy zostaje wyzerowana ", 0, "", 0);
            }
        }
    }
}
