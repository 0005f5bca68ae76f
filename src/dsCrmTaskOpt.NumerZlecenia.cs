/*
 * Carries a CRM task's number onto an Optima service order reached through late-bound dynamic
 * calls, and finds orders already created for a task. UstawNumerZlecenia writes the number and the
 * register into the order's Numerator. WymusNumerZlecenia later compares NumerNr with the task
 * number. On a mismatch it retries through the Numerator and the session's Save, then falls back
 * to a direct UPDATE of CDN.SrsZlecenia, copying the resulting full number into the import result.
 * ZnajdzZlecenieZadania searches order descriptions for the marker text built by ZnacznikZadania.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Windows.Forms;
using optimaEdi;
using static DokumentLibraryCore.dsSchematyImportu;
using static optimaEdi.dsCrmTaskOpt;


namespace optimaEdi
{
	public partial class dsCrmTaskOpt : DokumentLibraryCore.dsCrmTask
	{



		/// <summary>
		/// Every failure here is only logged, so the order keeps whatever number Optima assigns
		/// when the Numerator cannot be set.
		/// </summary>
		private static void UstawNumerZlecenia(object zlecenie, DokumentLibraryCore.dsCrmTask.TasksRow task)
		{
			int numer = 0;
			// A throwing Number getter leaves numer at 0, which is treated the same as a task
			// without a number.
			try
			{
				numer = task.Number;
			}
			catch
			{
			}
			string numerTekst = Str(() => task.NumberString);
			if (numer == 0)
			{
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: zadanie bez numeru — numeracje zostawiam Optimie", 3);
				return;
			}
			try
			{
				// Late binding: a missing Numerator member throws at runtime and lands in the
				// catch below.
				dynamic numerator = ((dynamic)zlecenie).Numerator;
				if (numerator == null)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: zlecenie nie udostepnia Numeratora — numer z Zadaniowki (" + numerTekst + ") NIE zostal przeniesiony", 4);
					return;
				}
				// SetPropR returns an empty string on success and error text otherwise.
				string bladNumeru = SetPropR(numerator, "NumerNr", numer);
				if (bladNumeru.Length > 0)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic NumerNr=" + numer.ToString() + ": " + bladNumeru, 4);
				}
				string rejestr = "";
				// The register is the text after the last slash, e.g. "ZS/15/A" gives "A";
				// "ZS/15/" leaves it empty because the slash is the last character.
				int ukosnik = numerTekst.LastIndexOf('/');
				if (ukosnik >= 0 && ukosnik < numerTekst.Length - 1)
				{
					rejestr = numerTekst.Substring(ukosnik + 1).Trim();
				}
				if (rejestr.Length > 0)
				{
					string bladRejestru = SetPropR(numerator, "Rejestr", rejestr);
					if (bladRejestru.Length > 0)
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic Rejestr='" + rejestr + "': " + bladRejestru, 4);
					}
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer z Zadaniowki " + numerTekst + " -> NumerNr=" + numer.ToString() + " Rejestr='" + rejestr + "'", 3);
			}
			catch (Exception ex)
			{
				// Only the innermost exception is logged, since late-bound calls can wrap the real
				// error.
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: przeniesienie numeru '" + numerTekst + "' nieudane: [" + ex.GetType().Name + "] " + ex.Message, 4);
			}
		}

		/// <summary>
		/// Runs after the order already has a number; it escalates from the Numerator plus session
		/// Save to a raw SQL UPDATE when the numbers still differ.
		/// </summary>
		private static void WymusNumerZlecenia(object Sesja, object zlecenie, DokumentLibraryCore.dsCrmTask.TasksRow task, DokumentLibraryCore.dsSchematyImportu.ImportResoult ir)
		{
			int numer = 0;
			try
			{
				numer = task.Number;
			}
			catch
			{
			}
			if (numer == 0)
			{
				return;
			}
			int nadanyNumer = 0;
			try
			{
				// An unreadable NumerNr stays 0, which differs from any nonzero task number, so
				// forcing proceeds.
				nadanyNumer = (int)((dynamic)zlecenie).NumerNr;
			}
			catch
			{
			}
			if (nadanyNumer == numer)
			{
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer zgodny z Zadaniowka (NumerNr=" + nadanyNumer.ToString() + ")", 3);
				return;
			}
			int zlecenieId = 0;
			try
			{
				// The ID is needed only by the SQL fallback; 0 later aborts that fallback.
				zlecenieId = (int)((dynamic)zlecenie).ID;
			}
			catch
			{
			}
			DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: Optima nadala NumerNr=" + nadanyNumer.ToString() + ", Zadaniowka oczekuje " + numer.ToString() + " — wymuszam", 4);
			try
			{
				dynamic numerator = ((dynamic)zlecenie).Numerator;
				if (numerator != null)
				{
					string blad = SetPropR(numerator, "NumerNr", numer);
					if (blad.Length == 0)
					{
						((dynamic)Sesja).Save();
						try
						{
							nadanyNumer = (int)((dynamic)zlecenie).NumerNr;
						}
						catch
						{
						}
					}
					else
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: NumerNr po zapisie odrzucony: " + blad, 4);
					}
				}
			}
			catch (Exception ex)
			{
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: druga proba przez COM nieudana: " + ex.Message, 4);
			}
			// Reached both after the Numerator attempt and when it threw; if nadanyNumer still differs,
			// the number is written straight to the table instead.
			if (nadanyNumer == numer)
			{
				try
				{
					// On success the import result takes the order's full number from NumerPelny.
					ir.Numer = (string)((dynamic)zlecenie).NumerPelny;
				}
				catch
				{
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer wymuszony przez COM -> " + ir.Numer, 3);
			}
			else
			{
				if (zlecenieId == 0)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: brak ID zlecenia — rezygnuje z wymuszenia numeru", 4);
					return;
				}
				object rs = null;
				try
				{
					// The UPDATE is followed by a SELECT so success is judged by the value
					// actually stored, and the full number comes from the database.
					WykonajSql("UPDATE CDN.SrsZlecenia SET SrZ_NumerNr = " + numer.ToString() + " WHERE SrZ_SrZId = " + zlecenieId.ToString());
					rs = RecordsetZeSql("SELECT SrZ_NumerNr, SrZ_NumerPelny FROM CDN.SrsZlecenia WHERE SrZ_SrZId = " + zlecenieId.ToString());
					if (RecordsetGotowy(rs))
					{
						nadanyNumer = LiczbaZPola(rs, "SrZ_NumerNr");
						string numerPelny = Convert.ToString(PoleRs(rs, "SrZ_NumerPelny"));
						if (numerPelny != null && numerPelny.Trim().Length > 0)
						{
							ir.Numer = numerPelny.Trim();
						}
					}
					ZamknijRecordset(rs);
					if (nadanyNumer == numer)
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer wymuszony w bazie -> " + ir.Numer, 3);
					}
					else
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: UPDATE numeru nie dal oczekiwanej wartosci (jest " + nadanyNumer.ToString() + ", oczekiwano " + numer.ToString() + ")", 4);
					}
				}
				catch (Exception ex)
				{
					// The recordset is closed here too, because an exception skips the close in
					// the try block.
					ZamknijRecordset(rs);
					while (ex.InnerException != null)
					{
						ex = ex.InnerException;
					}
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie wymusic numeru " + numer.ToString() + " dla zlecenia " + zlecenieId.ToString() + " (numer zajety?): " + ex.Message, 4);
				}
			}
		}

		/// <summary>
		/// For taskId 42 this yields "[Zadaniowka #42]"; the closing bracket keeps "#4" from
		/// matching "#42".
		/// </summary>
		private static string ZnacznikZadania(int taskId)
		{
			return "[Zadaniowka #" + taskId.ToString() + "]";
		}

		// Szuka w bazie zlecenia utworzonego wcześniej dla tego zadania (po znaczniku
		// zadania w opisie). Zwraca też numer PEŁNY z bazy.
		private static DokumentLibraryCore.dsSchematyImportu.ImportResoult ZnajdzZlecenieZadania(int taskId)
		{
			object rs = null;
			try
			{
				string kolumnaOpisu = null;
				// Chooses the description column, preferring SrZ_Opis and otherwise taking
				// SrZ_Uwagi or SrZ_Opis1, whichever exists.
				rs = RecordsetZeSql("SELECT TOP 1 name FROM sys.columns WHERE object_id = OBJECT_ID('CDN.SrsZlecenia') AND name IN ('SrZ_Opis','SrZ_Uwagi','SrZ_Opis1') ORDER BY CASE name WHEN 'SrZ_Opis' THEN 0 ELSE 1 END");
				if (RecordsetGotowy(rs) && !RsEof(rs))
				{
					kolumnaOpisu = Convert.ToString(PoleRs(rs, "name"));
				}
				ZamknijRecordset(rs);
				// Cleared so the finally block does not close the same recordset twice.
				rs = null;
				if (string.IsNullOrEmpty(kolumnaOpisu))
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie ustalono kolumny opisu CDN.SrsZlecenia - kontrola duplikatow po bazie wylaczona", 4);
					return null;
				}
				// In LIKE, "[" opens a character class, so it is escaped as "[[]"; the earliest
				// matching order by ID wins.
				rs = RecordsetZeSql("SELECT TOP 1 SrZ_SrZId, SrZ_NumerPelny FROM CDN.SrsZlecenia WHERE " + kolumnaOpisu + " LIKE '%" + ZnacznikZadania(taskId).Replace("[", "[[]") + "%' ORDER BY SrZ_SrZId");
				if (RecordsetGotowy(rs) && !RsEof(rs))
				{
					int zlecenieId = LiczbaZPola(rs, "SrZ_SrZId");
					string numer = (Convert.ToString(PoleRs(rs, "SrZ_NumerPelny")) ?? "").Trim();
					// A zero ID is treated as no match.
					if (zlecenieId != 0)
					{
						return new DokumentLibraryCore.dsSchematyImportu.ImportResoult(zlecenieId, numer, 0);
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: sprawdzenie istniejacego zlecenia zadania " + taskId.ToString() + " nieudane: " + ex.Message, 4);
				return null;
			}
			finally
			{
				if (rs != null)
				{
					try
					{
						ZamknijRecordset(rs);
					}
					catch
					{
					}
				}
			}
		}

	}
}
