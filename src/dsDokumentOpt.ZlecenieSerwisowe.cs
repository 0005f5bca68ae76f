/*
 * Links ERP documents to service orders. It first finds the order for a document through the
 * relation tables on Erp.remoteConn. It then pairs newly added document items with that order's
 * parts by item code and writes relation rows on Erp.conn. It can also set a document's source
 * warehouse through reflection, falling back to assigning the warehouse object. Database errors
 * are logged at level 4 and turned into a 0 result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using DokumentLibraryCore;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
using System.Reflection;

namespace optimaEdi
{
    public partial class dsDokumentOpt: dsDokument
    {
    /// <summary>
    /// Drops the flag, so 0 here can mean either that no order is linked or that the order is
    /// linked but not yet synchronised.
    /// </summary>
    private static int ZlecenieSerwisoweIdDlaDokumentu(int dokumentId) => ZlecenieSerwisoweIdDlaDokumentu(dokumentId, out _);

    private static int ZlecenieSerwisoweIdDlaDokumentu(int dokumentId, out bool czekaNaSynchronizacjeZlecenia)
    {
        czekaNaSynchronizacjeZlecenia = false;
        // A zero document id or a missing remote connection returns 0 without running any query.
        if (dokumentId == 0 || Erp.remoteConn == null) return 0;
        try
        {
            using var cmd = new SqlCommand("SELECT t.ErpId FROM dbo.ApiObjectRelations r JOIN dbo.ApiCrmTasks t ON t.Id = r.ObjectId WHERE r.RelObjectId = @docId AND r.ObjectType = 1 AND r.RelObjectType = 0", Erp.remoteConn);
            cmd.Parameters.AddWithValue("@docId", dokumentId);
            object v = cmd.ExecuteScalar();
            if (v == null || v is DBNull) return 0;
            int id = Convert.ToInt32(v);
            // A related task row with ErpId 0 means the order exists but has no ERP id yet, so the
            // flag is set while 0 is still returned.
            if (id == 0) czekaNaSynchronizacjeZlecenia = true;
            return id;
        }
        catch (Exception ex)
        {
            Log.LogAdd($"dsDokumentOpt: nie udalo sie ustalic zlecenia dla dokumentu {dokumentId}: {ex.Message}", 4);
            return 0;
        }
    }

    /// <summary>
    /// Returns how many relation rows were inserted; nowePozycjeKod must hold each item's code at
    /// the same index as nowePozycje.
    /// </summary>
    private static int UtworzRelacjeCzesciZlecenia(int srzId, List<dynamic> nowePozycje, List<string> nowePozycjeKod)
    {
        if (nowePozycje.Count == 0) return 0;
        // Each code maps to a queue of part ids so that duplicate codes pair off in turn. For
        // example, parts 5 and 7 with code X and two new X items give 5 then 7, and a third X item
        // is skipped. Pairing follows the reader's row order.
        var czesci = new Dictionary<string, Queue<int>>();
        try
        {
            using var cmd = new SqlCommand("SELECT SrC_SrCId, SrC_TwrKod FROM CDN.SrsCzesci WHERE SrC_SrZId = @srzId", Erp.conn);
            cmd.Parameters.AddWithValue("@srzId", srzId);
            using var rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                string kod = Convert.ToString(rdr["SrC_TwrKod"]).Trim();
                int id = Convert.ToInt32(rdr["SrC_SrCId"]);
                if (!czesci.ContainsKey(kod)) czesci[kod] = new Queue<int>();
                czesci[kod].Enqueue(id);
            }
        }
        catch (Exception ex)
        {
            Log.LogAdd($"dsDokumentOpt: nie udalo sie odczytac czesci zlecenia {srzId} do dopasowania relacji: {ex.Message}", 4);
            return 0;
        }
        int wstawione = 0;
        for (int i = 0; i < nowePozycje.Count; i++)
        {
            // A null code becomes an empty string, which only matches parts whose trimmed code is
            // also empty.
            string kod = (nowePozycjeKod[i] ?? "").Trim();
            if (!czesci.ContainsKey(kod) || czesci[kod].Count == 0)
            {
                // Brak czesci pasujacej do pozycji — relacja pominieta.
                Log.LogAdd($"dsDokumentOpt: pozycja z kodem '{kod}' nie ma dopasowanej czesci na zleceniu {srzId} — relacja pominieta", 4);
                continue;
            }
            int pozycjaId;
            // The item ID is read before dequeuing, so an unreadable ID does not use up a part.
            try { pozycjaId = Convert.ToInt32(nowePozycje[i].ID); }
            catch (Exception ex) { Log.LogAdd($"dsDokumentOpt: nie udalo sie odczytac ID pozycji '{kod}': {ex.Message}", 4); continue; }
            // Once dequeued, a part stays consumed even if the insert below fails.
            int czescId = czesci[kod].Dequeue();
            try
            {
                using var ins = new SqlCommand("INSERT INTO cdn.TraElemRelacje (TeR_ParentTyp,TeR_ParentId,TeR_ChildTyp,TeR_ChildId,TeR_Flaga) VALUES (902,@czescId,304,@elemId,0)", Erp.conn);
                ins.Parameters.AddWithValue("@czescId", czescId);
                ins.Parameters.AddWithValue("@elemId", pozycjaId);
                ins.ExecuteNonQuery();
                wstawione++;
            }
            catch (Exception ex) { Log.LogAdd($"dsDokumentOpt: nie udalo sie wstawic relacji czesc={czescId} -> pozycja={pozycjaId}: {ex.Message}", 4); }
        }
        return wstawione;
    }
        /// <summary>
        /// Returns an empty string on success, otherwise the innermost exception message, because
        /// InvokeMember wraps setter errors in TargetInvocationException.
        /// </summary>
        private static string SetPropR(dynamic o, string nazwa, dynamic wartosc)
        {
            try
            {
                ((object)o).GetType().InvokeMember(nazwa, BindingFlags.SetProperty, null, o, new object[] { wartosc });
                return "";
            }
            catch (Exception e)
            {
                while (e.InnerException != null) e = e.InnerException;
                return e.Message;
            }
        }

        /// <summary>
        /// A null warehouse leaves the document untouched. For RW documents the ID property is
        /// tried first; a zero or unreadable ID, or a failing setter, falls through to the object
        /// assignment that other types always use.
        /// </summary>
        private static void PrzypiszMagazynZrodlowy(dynamic Dok, dynamic magazyn, int typDokumentu)
        {
            if (magazyn == null) return;
            if (typDokumentu == TypDokRW)
            {
                int id = 0;
                try { id = Convert.ToInt32(magazyn.ID); } catch { }
                if (id != 0)
                {
                    string err = SetPropR(Dok, "MagazynZrodlowyID", id);
                    if (err.Length == 0)
                    {
                        Log.LogAdd($"dsDokumentOpt: RW - magazyn {id} ustawiony przez MagazynZrodlowyID", 3);
                        return;
                    }
                    Log.LogAdd($"dsDokumentOpt: RW - MagazynZrodlowyID({id}) zglosilo: {err} — probuje przypisaniem przez obiekt", 4);
                }
            }
            Dok.MagazynZrodlowy = magazyn;
        }
    }
}
