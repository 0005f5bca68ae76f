/*
 * Creates CRM task records and warehouse documents through late-bound COM objects taken from a
 * session. DodajZadanieCrm fills a new contact from a task row, saves the session and returns the
 * new ID and full number; on failure it drops the shared _sesja field. ParametrSchematu reads
 * key=value settings from the two schema parameter columns, and CzyGenerowacDokumenty uses it for
 * the "generujRW" switch. GenerujDokumentyMagazynowe first checks whether the order has parts with
 * status 0, then tries each candidate recordset until one generates a document. It ends by
 * appending the output of UtworzRwDlaZlecenia and returns all the collected diagnostic text.
 */
using System;

using DokumentLibraryCore;

namespace optimaEdi
{
    public partial class dsCrmTaskOpt : DokumentLibraryCore.dsCrmTask
    {
        private dsSchematyImportu.ImportResoult DodajZadanieCrm(TasksRow task, dsSchematyImportu.ImportSchematRow schemat)
        {
            // Stays null on any failure, so the caller gets null instead of an exception.
            dsSchematyImportu.ImportResoult res = null;
            try
            {
                dynamic Sesja = EnsureSesja();
                dynamic CRM = Sesja.CreateObject("CDN.KONTAKTY", null);
                dynamic oContact = CRM.AddNew(null);
                dynamic kontrahent = GetKontrahent(Sesja, task);
                if (kontrahent != null)
                    oContact.Podmiot = kontrahent;
                // Title is used first; Description is the fallback when Str gives an empty string.
                string taskName = Str(() => task.Title);
                if (taskName == "")
                    taskName = Str(() => task.Description);
                // Each property assignment has its own try, so one rejected property does not stop
                // the save.
                try { oContact.Opis = taskName; } catch { }
                // The owner falls back to VendorId; if both are zero, OpiekunId is left unset.
                int opiekunId = Int(() => task.OwnerId);
                if (opiekunId == 0)
                    opiekunId = Int(() => task.VendorId);
                if (opiekunId != 0)
                    try { oContact.OpiekunId = opiekunId; } catch { }
                try { oContact.Zadanie = 1; } catch { }
                try { oContact.Przypomnienie = 1; } catch { }
                Sesja.Save();
                // Read after Sesja.Save() and passed into the result, with 0 as its third
                // argument.
                int ID = (int)oContact.ID;
                string Numer = (string)oContact.NumerPelny;
                res = new dsSchematyImportu.ImportResoult(ID, Numer, 0);
                Log.LogAdd("dsCrmTaskOpt: dodano zadanie CRM " + res.Numer, 0, "");
            }
            catch (Exception e)
            {
                Log.LogAdd("dsCrmTaskOpt: błąd dodawania zadania CRM: " + e.Message, 4, "");
                // The session goes with the unsaved contact, so the next task's save does not store it.
                try { _sesja?.Dispose(); } catch { }
                _sesja = null;
            }
            return res;
        }

        private static bool CzyGenerowacDokumenty(dsSchematyImportu.ImportSchematRow schemat)
        {
            // True only for "tak" in any letter case; a missing key returns "", which gives false.
            return ParametrSchematu(schemat, "generujRW")
                .Equals("tak", StringComparison.OrdinalIgnoreCase);
        }

        internal static string ParametrSchematu(dsSchematyImportu.ImportSchematRow schemat, string klucz)
        {
            // Both columns are joined with ';' so one split covers both, and entries may be
            // separated by ';', ',' or line breaks. Example: Isc_Parm1 "generujRW = Tak" and
            // Isc_Parm2 "x=1" give "generujRW = Tak;x=1", so the key generujRW returns "Tak".
            string parm = Str(() => schemat.Isc_Parm1) + ";" + Str(() => schemat.Isc_Parm2);
            if (parm.Length == 0)
                return "";
            foreach (string pair in parm.Split(new char[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // p > 0 skips entries with no '=' and entries that start with '='. The first
                // matching key wins, so later duplicates are ignored, and the value is everything
                // after the first '=', trimmed.
                int p = pair.IndexOf('=');
                if (p > 0 && pair.Substring(0, p).Trim().Equals(klucz, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(p + 1).Trim();
            }
            return "";
        }

        public static string GenerujDokumentyMagazynowe(object Sesja, int zlecenieId, int podmiotTyp, int podmiotId)
        {
            System.Text.StringBuilder diag = new System.Text.StringBuilder();

            // Each candidate pairs a label used in the diagnostics with SQL text, and they are
            // tried in this order: the stored procedure first, then the raw table.
            string[][] CandidateRecordsets = new string[][]
            {
                new string[] { "proc PobierzSrsCzesci",   "exec CDN.PobierzSrsCzesci " + zlecenieId + ",0,','" },
                new string[] { "czesci (surowa tabela)",  "SELECT * FROM CDN.SrsCzesci WHERE SrC_SrZId = " + zlecenieId }
            };

            // This recordset is only checked for readiness and then closed; its rows are never
            // read.
            object czesci = RecordsetZeSql(
                "SELECT SrC_SrCId FROM CDN.SrsCzesci WHERE SrC_SrZId = " + zlecenieId + " AND SrC_Status = 0");
            bool maDoPobrania = RecordsetGotowy(czesci);
            ZamknijRecordset(czesci);

            // When status-0 parts exist, the loop runs once for TypDokMM; otherwise the array is
            // empty and only the final RW step runs.
            int[] TypyDoUtworzenia = maDoPobrania ? new int[] { TypDokMM } : new int[0];
            diag.AppendLine("  czesci do pobrania z magazynu (status 0): "
                + (maDoPobrania ? "sa — generuje MM, potem RW" : "brak — pomijam MM, buduje samo RW"));

            foreach (int typDok in TypyDoUtworzenia)
            {
                bool utworzono = false;
                foreach (string[] candidate in CandidateRecordsets)
                {
                    string rsNazwa = candidate[0];
                    object rs = RecordsetZeSql(candidate[1]);
                    if (!RecordsetGotowy(rs))
                    {
                        diag.AppendLine("  typ " + typDok + " / rs[" + rsNazwa + "]: brak uzytecznego Recordsetu ("
                            + OpisRecordsetu(rs) + ")");
                        ZamknijRecordset(rs);
                        continue;
                    }

                    // A new sink is made for each attempt, so the errors it reports belong to that
                    // attempt only.
                    ProgressSinkOpt sink = new ProgressSinkOpt("dsCrmTaskOpt typ=" + typDok + " rs=" + rsNazwa);
                    object docGen = null;
                    try
                    {
                        docGen = ((dynamic)Sesja).CreateObject("CDN.SrsFaktura", null);
                        ProgressSinkOpt.Podepnij(docGen, sink);
                        SetProp(docGen, "NabywcaTyp", podmiotTyp);
                        SetProp(docGen, "NabywcaId", podmiotId);
                        SetProp(docGen, "OdbiorcaTyp", podmiotTyp);
                        SetProp(docGen, "OdbiorcaId", podmiotId);

                        // The arguments to Generuj are the recordset, the order id, the document
                        // type and then five constants. Indexes 5–7 are marked by-ref so the COM
                        // call can write the class, kind and document id back into genParams.
                        object[] genParams = new object[] { rs, zlecenieId, typDok, 0, 1, 0, 0, 0 };
                        System.Reflection.ParameterModifier przezRef = new System.Reflection.ParameterModifier(genParams.Length);
                        przezRef[5] = true;
                        przezRef[6] = true;
                        przezRef[7] = true;
                        docGen.GetType().InvokeMember("Generuj",
                            System.Reflection.BindingFlags.InvokeMethod,
                            null, docGen, genParams,
                            new System.Reflection.ParameterModifier[] { przezRef },
                            null, null);

                        // A failed conversion leaves the value at zero, so an unreadable id counts
                        // as no document created.
                        int idKlasa = 0, idRodzaj = 0, idDok = 0;
                        try { idKlasa = Convert.ToInt32(genParams[5]); } catch { }
                        try { idRodzaj = Convert.ToInt32(genParams[6]); } catch { }
                        try { idDok = Convert.ToInt32(genParams[7]); } catch { }

                        if (idDok != 0)
                        {
                            string linia = "  typ " + typDok + " / rs[" + rsNazwa + "]: OK, id=" + idDok
                                + " klasa=" + idKlasa + " rodzaj=" + idRodzaj;
                            Log.LogAdd("dsCrmTaskOpt:" + linia, 3, "");
                            diag.AppendLine(linia);
                            utworzono = true;
                        }
                        else
                        {
                            string bledyOptimy = sink.OpisBledow();
                            diag.AppendLine("  typ " + typDok + " / rs[" + rsNazwa + "]: bez bledu, ale idDok=0"
                                + (bledyOptimy.Length > 0 ? "  >> Optima: " + bledyOptimy : ""));
                        }
                    }
                    catch (Exception e)
                    {
                        // Reflection invocation wraps the COM error, so the loop unwraps it to the
                        // innermost exception before taking its message.
                        while (e.InnerException != null)
                            e = e.InnerException;
                        string bledyOptimy = sink.OpisBledow();
                        string linia = "  typ " + typDok + " / rs[" + rsNazwa + "]: BLAD — " + e.Message
                            + (bledyOptimy.Length > 0 ? "  >> Optima: " + bledyOptimy : "  >> Optima nie zglosila powodu przez AdviseProgress");
                        Log.LogAdd("dsCrmTaskOpt:" + linia, 4, "");
                        diag.AppendLine(linia);
                    }
                    finally
                    {
                        // The sink is detached and the recordset closed whether Generuj succeeded
                        // or threw, including when CreateObject failed and docGen is still null.
                        ProgressSinkOpt.Odepnij(docGen);
                        ZamknijRecordset(rs);
                    }
                    // The first candidate that returns a non-zero id ends the search for this
                    // document type.
                    if (utworzono)
                        break;
                }
                if (!utworzono)
                    diag.AppendLine("  typ " + typDok + ": zaden kandydat nie utworzyl dokumentu");
            }

            // The RW step runs whether or not the MM step succeeded, and its text is added to the
            // end of the diagnostics.
            diag.Append(dsCrmTaskOpt.UtworzRwDlaZlecenia((dynamic)Sesja, zlecenieId, podmiotTyp, podmiotId));

            return diag.ToString();
        }
    }
}
