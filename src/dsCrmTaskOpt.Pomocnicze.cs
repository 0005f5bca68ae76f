/*
 * Helpers that read ERP data through late-bound COM objects and build ERP lookups from a task row.
 * RecordsetZeSql opens an ADO recordset on the firm connection and skips empty leading results by
 * checking RecordsetGotowy. WczytajCzesci then walks the rows with RsEof, PoleRs and the typed
 * field readers, and closes the recordset in a finally block. The lookup methods index ERP
 * collections created from a session with filter strings, and return null or 0 when a lookup
 * fails. Str, Int and Dt wrap reads of task properties so that exceptions become default values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class dsCrmTaskOpt : dsCrmTask
    {
        static readonly Dictionary<int, dsSchematyImportu.ImportResoult> _utworzoneZlecenia = new Dictionary<int, dsSchematyImportu.ImportResoult>();
        static readonly Dictionary<int, int> _probyImportu = new Dictionary<int, int>();

        /// <summary>
        /// One row of the parts procedure result, with the part code trimmed.
        /// </summary>
        class CzescRw
        {
            public int SrCId;
            public string TwrKod;
            public int MagId;
            public double Ilosc;
            public double CenaNetto;
            public double Stawka;
        }

        // Czyta części zlecenia z procedury CDN.PobierzSrsCzesci.
        static List<CzescRw> WczytajCzesci(int zlecenieId)
        {
            List<CzescRw> lista = new List<CzescRw>();
            // The order id is appended as text. The result may be null when opening fails, and
            // RecordsetGotowy treats null as not ready.
            object rs = RecordsetZeSql("exec CDN.PobierzSrsCzesci " + zlecenieId + ",0,','");
            // A failed or empty result yields an empty list. ZamknijRecordset is still called
            // because it accepts null and closed recordsets.
            if (!RecordsetGotowy(rs))
            {
                ZamknijRecordset(rs);
                return lista;
            }
            try
            {
                while (!RsEof(rs))
                {
                    CzescRw r = new CzescRw();
                    r.SrCId = LiczbaZPola(rs, "SrC_SrCId", 0);
                    // This read is not wrapped like the numeric ones, so a missing field
                    // propagates out of the loop; the finally block still closes the recordset.
                    r.TwrKod = Convert.ToString(PoleRs(rs, "SrC_TwrKod"));
                    r.MagId = LiczbaZPola(rs, "SrC_MagId", 0);
                    r.Ilosc = UlamekZPola(rs, "SrC_Ilosc", 0);
                    r.CenaNetto = UlamekZPola(rs, "SrC_CenaNetto", 0);
                    r.Stawka = UlamekZPola(rs, "SrC_Stawka", 0);
                    // Convert.ToString already turns null and DBNull into an empty string, so this
                    // only strips padding from the code.
                    if (r.TwrKod != null) r.TwrKod = r.TwrKod.Trim();
                    lista.Add(r);
                    // The cursor must advance, because the loop ends only when RsEof reports EOF.
                    rs.GetType().InvokeMember("MoveNext", BindingFlags.InvokeMethod, null, rs, new object[] { });
                }
            }
            finally
            {
                ZamknijRecordset(rs);
            }
            return lista;
        }

        /// <summary>
        /// Reads Fields.Item(name).Value by reflection. Item throws for an unknown field name, and
        /// callers decide whether to catch that.
        /// </summary>
        static object PoleRs(object rs, string nazwa)
        {
            object fields = Prop(rs, "Fields");
            if (fields == null) return null;
            object fld = fields.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, fields, new object[] { nazwa });
            return Prop(fld, "Value");
        }

        /// <summary>
        /// A null or DBNull value, or a failed conversion, gives the default. For example, a field
        /// holding "12" gives 12.
        /// </summary>
        static int LiczbaZPola(object rs, string nazwa, int domyslna = 0)
        {
            try
            {
                object v = PoleRs(rs, nazwa);
                return (v == null || v is DBNull) ? domyslna : Convert.ToInt32(v);
            }
            catch { return domyslna; }
        }

        static double UlamekZPola(object rs, string nazwa, double domyslna)
        {
            try
            {
                object v = PoleRs(rs, nazwa);
                return (v == null || v is DBNull) ? domyslna : Convert.ToDouble(v);
            }
            catch { return domyslna; }
        }

        /// <summary>
        /// A failed read counts as end of data, which stops any loop that depends on it.
        /// </summary>
        static bool RsEof(object rs)
        {
            try { return Convert.ToBoolean(Prop(rs, "EOF")); }
            catch { return true; }
        }

        /// <summary>
        /// On failure the method tries to roll back any open transaction and ignores errors from
        /// that attempt. The bare throw then rethrows the original exception.
        /// </summary>
        static void WykonajSql(string sql)
        {
            object polaczenie = Program.ERP.Login.Firm.Connection;
            try
            {
                polaczenie.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, polaczenie, new object[] { sql });
            }
            catch
            {
                try { polaczenie.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, polaczenie, new object[] { "IF @@TRANCOUNT > 0 ROLLBACK TRANSACTION" }); } catch { }
                throw;
            }
        }

        // Recordset z SQL: ADODB tworzony przez Activator (ProgID), adOpenStatic, adLockReadOnly.
        // Puste wyniki poprzedzające właściwy recordset są pomijane (najwyżej 5 razy).
        static object RecordsetZeSql(string sql)
        {
            try
            {
                object polaczenie = Program.ERP.Login.Firm.Connection;
                object rs = Activator.CreateInstance(Type.GetTypeFromProgID("ADODB.Recordset"));
                // The last argument is adCmdText. With a static cursor, RecordCount holds a real
                // count, which RecordsetGotowy relies on.
                rs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, rs, new object[] { sql, polaczenie, 3, 1, 1 });

                int proby = 0;
                // Moves to the next result at most five times while the current one is closed or
                // empty. If none becomes ready, the last one is returned anyway, so callers must
                // check it again.
                while (!RecordsetGotowy(rs) && proby < 5)
                {
                    object nast = null;
                    try
                    {
                        nast = rs.GetType().InvokeMember("NextRecordset", BindingFlags.InvokeMethod, null, rs, new object[] { });
                    }
                    catch { break; }
                    if (nast == null) break;
                    rs = nast;
                    proby++;
                }
                return rs;
            }
            catch (Exception ex)
            {
                // Reflection calls wrap COM errors, so the innermost exception holds the useful
                // message. The failure is logged and null is returned.
                Exception opis = ex;
                while (opis.InnerException != null) opis = opis.InnerException;
                Log.LogAdd("dsCrmTaskOpt: nie udalo sie otworzyc Recordsetu [" + sql + "]: [" + opis.GetType().Name + "] " + opis.Message, 4);
                return null;
            }
        }

        /// <summary>
        /// The recordset is closed only when State is 1 (open). All errors are swallowed, so the
        /// method can be called from a finally block with null or a closed recordset.
        /// </summary>
        static void ZamknijRecordset(object rs)
        {
            if (rs == null) return;
            try
            {
                int stan = -1;
                try { stan = Convert.ToInt32(Prop(rs, "State")); } catch { }
                if (stan == 1) rs.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, rs, new object[] { });
            }
            catch { }
        }

        // Odczyt właściwości COM-obiektu przez Reflection; przy błędzie zwraca null.
        static object Prop(object o, string nazwa)
        {
            // Passing null arguments performs a plain property get. Any failure is hidden behind
            // null, so a null return does not tell a missing property from a null value.
            if (o == null) return null;
            try { return o.GetType().InvokeMember(nazwa, BindingFlags.GetProperty, null, o, null); }
            catch { return null; }
        }

        /// <summary>
        /// Builds diagnostic text instead of throwing. A null object, a null value and a failed
        /// read each produce their own bracketed marker.
        /// </summary>
        static string PropOpis(object o, string nazwa)
        {
            if (o == null) return "<obiekt null>";
            try
            {
                object v = o.GetType().InvokeMember(nazwa, BindingFlags.GetProperty, null, o, null);
                return v == null ? "<null>" : v.ToString();
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                return "<blad: " + ex.Message + ">";
            }
        }

        /// <summary>
        /// For example, this produces "State=1 RecordCount=3 EOF=False".
        /// </summary>
        static string OpisRecordsetu(object rs)
        {
            return "State=" + PropOpis(rs, "State")
                + " RecordCount=" + PropOpis(rs, "RecordCount")
                + " EOF=" + PropOpis(rs, "EOF");
        }

        /// <summary>
        /// A recordset is ready when it is open and not known to be empty. For example, State 1
        /// with RecordCount 5 gives true, State 1 with RecordCount 0 gives false, and State 0 gives
        /// false. An unreadable RecordCount stays at -1 and falls through to the EOF test.
        /// </summary>
        static bool RecordsetGotowy(object rs)
        {
            if (rs == null) return false;
            int stan = -1;
            try { stan = Convert.ToInt32(Prop(rs, "State")); } catch { }
            if (stan != 1) return false;
            int liczba = -1;
            try { liczba = Convert.ToInt32(Prop(rs, "RecordCount")); } catch { }
            if (liczba == 0) return false;
            if (liczba < 0)
            {
                // RecordCount nieznany: o pustym wyniku decyduje EOF.
                try { if (Convert.ToBoolean(Prop(rs, "EOF"))) return false; } catch { }
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise the innermost error message, so the caller
        /// can report it.
        /// </summary>
        static string SetPropR(object o, string nazwa, object wartosc)
        {
            try
            {
                o.GetType().InvokeMember(nazwa, BindingFlags.SetProperty, null, o, new object[] { wartosc });
                return "";
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                return ex.Message;
            }
        }

        /// <summary>
        /// Logs the innermost error and continues, so a failed set does not stop the caller.
        /// </summary>
        static void SetProp(object o, string nazwa, object wartosc)
        {
            try { o.GetType().InvokeMember(nazwa, BindingFlags.SetProperty, null, o, new object[] { wartosc }); }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic " + nazwa + ": " + ex.Message, 4);
            }
        }

        /// <summary>
        /// Prefers the ERP customer id and falls back to CustId. Zero from both means no lookup is
        /// done. The collection is indexed with a filter such as "Knt_KntId=42".
        /// </summary>
        dynamic GetKontrahent(dynamic Sesja, TasksRow task)
        {
            try
            {
                int knt = Int(() => task.CustErpId);
                if (knt == 0) knt = Int(() => task.CustId);
                if (knt == 0) return null;
                dynamic kontrahenci = Sesja.CreateObject("CDN.Kontrahenci", null);
                return kontrahenci["Knt_KntId=" + knt];
            }
            catch (Exception ex)
            {
                Log.LogAdd("dsCrmTaskOpt: nie znaleziono kontrahenta: " + ex.Message, 4);
                return null;
            }
        }

        int GetDeviceErpId(TasksRow task)
        {
            int erpId = 0;
            // The column is read by name. If it is missing, DBNull or not numeric, the exception
            // leaves 0, which falls back to DeviceId.
            try { erpId = Convert.ToInt32(((System.Data.DataRow)task)["DeviceErpId"]); }
            catch { }
            if (erpId == 0) return Int(() => task.DeviceId);
            return erpId;
        }

        dynamic GetUrzadzenie(dynamic Sesja, TasksRow task)
        {
            int srUId = GetDeviceErpId(task);
            if (srUId == 0) return null;
            try
            {
                dynamic urzadzenia = Sesja.CreateObject("CDN.SrsUrzadzenia", null);
                return urzadzenia["SrU_SrUId=" + srUId];
            }
            catch (Exception ex)
            {
                Log.LogAdd("dsCrmTaskOpt: nie znaleziono urządzenia SrU_SrUId=" + srUId + ": " + ex.Message, 4);
                return null;
            }
        }

        /// <summary>
        /// Returns the product id for a code, or 0 for a blank code, no match or a failed lookup.
        /// </summary>
        int GetTowarId(dynamic Sesja, string kod)
        {
            kod = (kod ?? "").Trim();
            if (kod == "") return 0;
            try
            {
                dynamic towary = Sesja.CreateObject("CDN.Towary", null);
                // Apostrophes are doubled for the filter literal, so the code O'K becomes
                // Twr_Kod='O''K'.
                dynamic tw = towary["Twr_Kod='" + kod.Replace("'", "''") + "'"];
                if (tw != null) return (int)tw.ID;
            }
            catch (Exception ex)
            {
                Log.LogAdd("dsCrmTaskOpt: nie znaleziono towaru '" + kod + "': " + ex.Message, 4);
            }
            return 0;
        }

        /// <summary>
        /// Turns a null result or an exception into an empty string.
        /// </summary>
        static string Str(Func<string> f)
        {
            try { return f() ?? ""; }
            catch { return ""; }
        }

        /// <summary>
        /// Any exception, such as reading a DBNull column, becomes 0. Because of this, 0 also means
        /// "no id" for the callers above.
        /// </summary>
        static int Int(Func<int> f)
        {
            try { return f(); }
            catch { return 0; }
        }

        /// <summary>
        /// Dates on or before 1900-01-01 are treated as missing and give null, just as an exception
        /// does.
        /// </summary>
        static DateTime? Dt(Func<DateTime> f)
        {
            try { DateTime x = f(); return x > new DateTime(1900, 1, 1) ? x : (DateTime?)null; }
            catch { return null; }
        }
    }
}
