/*
 * Saves one imported accounting header row into the ERP as a new VAT register entry. The session
 * in Sesja is created on demand and kept between calls, but it is disposed and cleared after a
 * duplicate or any error, so the next call logs in again. GetNaglowekIngfo(row) is called first,
 * and only after that are Platnosci and Elementy read. The counterparty is resolved and a SQL
 * count rejects an already registered document. Dates, flags, currency, payment and element rows
 * are then copied onto a new register record before it is saved.
 */
using DokumentLibraryCore;
using System;
using System.Data;

namespace optimaEdi
{
    public partial class dsKsiOpt : DokumentLibraryCore.dsKsi
    {
        /// <summary>
        /// Returns the saved record's ID and full number on success, (-10, "duplikat") for a
        /// duplicate, and the initial 0 and empty number when an exception occurs before the ID is
        /// read.
        /// </summary>
        public override DokumentLibraryCore.dsSchematyImportu.ImportResoult saveToERP(DokumentLibraryCore.dsKsi.NaglowkiRow row, dsSchematyImportu.ImportSchematRow schemat)
        {
            Log.LogAdd("uruchomSchemat dsKsi saveToERP", 0);
            string Numer_wewnetrzny = "";
            int ID = 0;
            try
            {

                // The session is opened lazily, by logging in and then creating it from the
                // program's ERP login.
                if (Sesja == null)
                {
                    Erp.ERP.LogIn();
                    this.Sesja = Program.ERP.Login.CreateSession();
                }

                Log.LogAdd("Dodaje zapis w rejestrze w Optimie :" + row.VaN_Dokument);

                GetNaglowekIngfo(row);

                dynamic kontrahent = this.getKnt(Sesja, row);

                dynamic formyPlatnosci = Sesja.CreateObject("CDN.FormyPlatnosci");
                dynamic waluty = Sesja.CreateObject("CDN.Waluty");
                dynamic objRejestr = Sesja.CreateObject("CDN.RejestryVAT");
                dynamic rejestr = objRejestr.AddNew();
                rejestr.Typ = row.VaN_Typ;
                Console.WriteLine("Typ ustawiony");
                if (Erp.conn.State != ConnectionState.Open)
                {
                    Erp.conn.Open();
                }
                // If the connection cannot be opened or the query fails, the entry fails rather than
                // skip the duplicate check.
                if (Erp.conn.State == ConnectionState.Open)
                {
                    string szukajDuplikatu = @" select count(*) from CDN.VatNag where VaN_PodID = @PodID and VaN_Dokument = @Dokument";
                    Console.WriteLine("Szukam Duplikatów.1: " + szukajDuplikatu);
                    var command = new Microsoft.Data.SqlClient.SqlCommand(szukajDuplikatu, Erp.conn);
                    // With no counterparty the lookup uses PodID 0, so duplicates are then matched
                    // only among entries stored with that value.
                    command.Parameters.AddWithValue("@PodID", kontrahent == null ? 0 : (object)kontrahent.ID);
                    command.Parameters.AddWithValue("@Dokument", row.VaN_Dokument.Trim());
                    try
                    {

                        var liczba = command.ExecuteScalar();
                        Console.WriteLine("Szukam Duplikatów.2 " + liczba.ToString());
                        // The count comes back as an object and is compared through its string
                        // form; any positive count means the same document number already exists
                        // for this counterparty.
                        if (int.Parse(liczba.ToString()) > 0)
                        {
                            // The session is released before the early return, and a forced
                            // collection waits for finalizers so the released objects are
                            // finalized before returning.
                            Sesja.Dispose();
                            Sesja = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            return new dsSchematyImportu.ImportResoult(-10, "duplikat");
                        }
                    }
                    catch (Exception m)
                    {
                        Console.WriteLine("Szukam Duplikatów.Ex " + m);
                        throw;
                    }
                }
                rejestr.Podmiot = kontrahent;

                rejestr.Rejestr = row.VaN_Rejestr;
                Console.WriteLine("Rejestr ustawiony: " + rejestr.Rejestr + " kontrahent: " + kontrahent?.Nazwa1);

                // Example: VaN_DeklRokMies 202403 splits into year 2024 and month 3. The first of
                // that month plus one month minus one day gives day 31 of month 3. A value of 0
                // leaves MinValue, and the deduction and tax dates are then not set.
                DateTime dataRozl = DateTime.MinValue;
                if (row.VaN_DeklRokMies != 0)
                {
                    int rok = row.VaN_DeklRokMies / 100;
                    int miesiac = row.VaN_DeklRokMies - rok * 100;
                    dataRozl = (new DateTime(rok, miesiac, 1)).AddMonths(1).AddDays(-1);
                }

                rejestr.DataWys = row.VaN_DataWys;
                // An exception from this assignment is swallowed, and the same assignment is tried
                // again after the elements are added.
                try { rejestr.DataZap = row.VaN_DataZap; } catch (Exception) { }
                rejestr.DataOpe = row.VaN_DataOpe;

                if (dataRozl != DateTime.MinValue)
                {
                    rejestr.DataPrawaOdliczenia = dataRozl;
                    rejestr.DataObowiazkuPodatkowego = dataRozl;
                    rejestr.DeklRokMies = row.VaN_DeklRokMies;
                }

                rejestr.DataWys = row.VaN_DataWys;
                if (row.VaN_Dokument.Trim() != "")
                    rejestr.Dokument = row.VaN_Dokument;
                Console.WriteLine("IdentKsieg ustawiony");
                rejestr.RozliczacVAT = row.VaN_RozliczacVat7;
                rejestr.RozliczacVATUE = row.VaN_RozliczacVatUE;
                rejestr.Finalny = row.VaN_Finalny;
                rejestr.Export = row.VaN_Export;
                rejestr.Detal = row.VaN_Detal;
                rejestr.KategoriaOpis = row.VaN_Kategoria;
                rejestr.Korekta = row.VaN_Korekta;
                rejestr.KorektaDo = row.VaN_KorektaDo;
                rejestr.KorektaVAT = row.VaN_KorektaVAT;

                if (!string.IsNullOrEmpty(row.VaN_Waluta))
                {
                    try
                    {
                        // Single quotes are doubled inside the filter text. If the symbol lookup
                        // throws, the currency is left at its default.
                        rejestr.Waluta = waluty["WNa_Symbol='" + row.VaN_Waluta.Replace("'", "''") + "'"];
                    }
                    catch { }
                }

                if (Platnosci.Count > 0)
                {
                    // Only the first payment is used. A null method becomes an empty name, and
                    // when no form matches, the record keeps its default form while the due date
                    // is still copied.
                    dynamic fom = formyPlatnosci["FPl_Nazwa = '" + (Platnosci[0].Sposob ?? "").Replace("'", "''") + "'"];
                    if (fom != null)
                    {
                        rejestr.FormaPlatnosci = fom;
                    }
                    rejestr.Termin = Platnosci[0].Termin;
                }
                // Each element row is added to the register through DodajElementyDoRejestru, in
                // table order.
                foreach (dsKsi.ElementyRow element in Elementy)
                {
                    Log.LogAdd("Dodaje element Stawka:" + element.VaT_Stawka.ToString() + " kwota " + element.VaT_Netto.ToString() + ",dok :" + element.VaT_KatOpis);
                    DodajElementyDoRejestru(rejestr, element);
                }
                Log.LogAdd("Zapisuje dokument rejestru VAT " + row.VaN_Dokument);
                // The dates, settlement period and payment are assigned again after the elements.
                // Whatever the element additions changed, the saved record therefore carries the
                // row's values.
                try
                {
                    rejestr.DataZap = row.VaN_DataZap;
                }
                catch
                {
                }
                rejestr.DataOpe = row.VaN_DataOpe;
                rejestr.DataWys = row.VaN_DataWys;
                if (dataRozl != DateTime.MinValue)
                {
                    rejestr.DataPrawaOdliczenia = dataRozl;
                    rejestr.DataObowiazkuPodatkowego = dataRozl;
                    rejestr.DeklRokMies = row.VaN_DeklRokMies;
                }
                Console.WriteLine("DataZap ustawiona");
                if (Platnosci.Count > 0)
                {
                    dynamic fom = formyPlatnosci["FPl_Nazwa = '" + (Platnosci[0].Sposob ?? "").Replace("'", "''") + "'"];
                    if (fom != null)
                    {
                        rejestr.FormaPlatnosci = fom;
                    }
                    rejestr.Termin = Platnosci[0].Termin;
                }


                // ID and NumerPelny are read only after Save, once the ERP has stored the record.
                Sesja.Save();
                ID = (int)rejestr.ID;
                Numer_wewnetrzny = (string)rejestr.NumerPelny;



                Log.LogAdd("Dodaje informacje do Loga importu " + row.VaN_Dokument);
                Log.LogAdd("Dokument dodany " + row.VaN_Dokument);
            }
            catch (Exception E)
            {
                // Any failure, including a rethrown duplicate-query error, is logged rather than
                // thrown. The session is then discarded the same way as for a duplicate.
                Log.LogAdd("Wystąpił błąd podczas dodawania rejestru " + E);
                Sesja?.Dispose();
                Sesja = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // This reports whatever ID and number were set before any failure.
            return new dsSchematyImportu.ImportResoult(ID, Numer_wewnetrzny);
        }
    }
}
