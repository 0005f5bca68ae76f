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



		private static void UstawNumerZlecenia(object zlecenie, DokumentLibraryCore.dsCrmTask.TasksRow task)
		{
			int num = 0;
			try
			{
				// Reading Number may throw (for example on a null field); any failure leaves 0,
				// which means "no number" and keeps the ERP's own numbering.
				num = task.Number;
			}
			catch
			{
			}
			string text = Str(() => task.NumberString);
			if (num == 0)
			{
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: zadanie bez numeru — numeracje zostawiam Optimie", 3);
				return;
			}
			try
			{
				dynamic obj = ((dynamic)zlecenie).Numerator;
				if (obj == null)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: zlecenie nie udostepnia Numeratora — numer z Zadaniowki (" + text + ") NIE zostal przeniesiony", 4);
					return;
				}
				string text2 = SetPropR(obj, "NumerNr", num);
				if (text2.Length > 0)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic NumerNr=" + num.ToString() + ": " + text2, 4);
				}
				string text3 = "";
				// The register is the text after the last '/'. For "125/SERW" that gives
				// NumerNr=125 and Rejestr="SERW"; with no '/' or a trailing '/' the register is
				// not set.
				int num2 = text.LastIndexOf('/');
				if (num2 >= 0 && num2 < text.Length - 1)
				{
					text3 = text.Substring(num2 + 1).Trim();
				}
				if (text3.Length > 0)
				{
					string text4 = SetPropR(obj, "Rejestr", text3);
					if (text4.Length > 0)
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie ustawic Rejestr='" + text3 + "': " + text4, 4);
					}
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer z Zadaniowki " + text + " -> NumerNr=" + num.ToString() + " Rejestr='" + text3 + "'", 3);
			}
			catch (Exception ex)
			{
				// The innermost exception is logged because dynamic and COM calls wrap the real
				// cause.
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: przeniesienie numeru '" + text + "' nieudane: [" + ex.GetType().Name + "] " + ex.Message, 4);
			}
		}

		private static void WymusNumerZlecenia(object Sesja, object zlecenie, DokumentLibraryCore.dsCrmTask.TasksRow task, DokumentLibraryCore.dsSchematyImportu.ImportResoult ir)
		{
			int num = 0;
			try
			{
				num = task.Number;
			}
			catch
			{
			}
			if (num == 0)
			{
				return;
			}
			int num2 = 0;
			try
			{
				num2 = (int)((dynamic)zlecenie).NumerNr;
			}
			catch
			{
			}
			if (num2 == num)
			{
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer zgodny z Zadaniowka (NumerNr=" + num2.ToString() + ")", 3);
				return;
			}
			int num3 = 0;
			try
			{
				num3 = (int)((dynamic)zlecenie).ID;
			}
			catch
			{
			}
			DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: Optima nadala NumerNr=" + num2.ToString() + ", Zadaniowka oczekuje " + num.ToString() + " — wymuszam", 4);
			try
			{
				dynamic obj = ((dynamic)zlecenie).Numerator;
				if (obj != null)
				{
					// An empty string from SetPropR means the property was set; only then is the
					// session saved and NumerNr re-read to confirm it.
					string text = SetPropR(obj, "NumerNr", num);
					if (text.Length == 0)
					{
						((dynamic)Sesja).Save();
						try
						{
							num2 = (int)((dynamic)zlecenie).NumerNr;
						}
						catch
						{
						}
					}
					else
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: NumerNr po zapisie odrzucony: " + text, 4);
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
			// Reached both after the Numerator attempt and when it threw; if num2 still differs,
			// the number is written straight to the table instead.
			if (num2 == num)
			{
				try
				{
					ir.Numer = (string)((dynamic)zlecenie).NumerPelny;
				}
				catch
				{
				}
				DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer wymuszony przez COM -> " + ir.Numer, 3);
			}
			else
			{
				// Without the order's ID the UPDATE below has no row to target, so forcing stops
				// here.
				if (num3 == 0)
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: brak ID zlecenia — rezygnuje z wymuszenia numeru", 4);
					return;
				}
				object obj2 = null;
				try
				{
					// After the UPDATE the row is read back, because the written value is only
					// trusted once the database returns it; ir.Numer then takes the full number
					// stored in the database.
					WykonajSql("UPDATE CDN.SrsZlecenia SET SrZ_NumerNr = " + num.ToString() + " WHERE SrZ_SrZId = " + num3.ToString());
					obj2 = RecordsetZeSql("SELECT SrZ_NumerNr, SrZ_NumerPelny FROM CDN.SrsZlecenia WHERE SrZ_SrZId = " + num3.ToString());
					if (RecordsetGotowy(obj2))
					{
						num2 = LiczbaZPola(obj2, "SrZ_NumerNr");
						string text2 = Convert.ToString(PoleRs(obj2, "SrZ_NumerPelny"));
						if (text2 != null && text2.Trim().Length > 0)
						{
							ir.Numer = text2.Trim();
						}
					}
					ZamknijRecordset(obj2);
					if (num2 == num)
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: numer wymuszony w bazie -> " + ir.Numer, 3);
					}
					else
					{
						DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: UPDATE numeru nie dal oczekiwanej wartosci (jest " + num2.ToString() + ", oczekiwano " + num.ToString() + ")", 4);
					}
				}
				catch (Exception ex2)
				{
					ZamknijRecordset(obj2);
					while (ex2.InnerException != null)
					{
						ex2 = ex2.InnerException;
					}
					// A failure here may mean the expected number is already used by another
					// order; it is only logged and the order keeps the ERP number.
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie udalo sie wymusic numeru " + num.ToString() + " dla zlecenia " + num3.ToString() + " (numer zajety?): " + ex2.Message, 4);
				}
			}
		}

		private static string ZnacznikZadania(int taskId)
		{
			// Description marker for task 42 is "[Zadaniowka #42]"; ZnajdzZlecenieZadania searches
			// for exactly this text.
			return "[Zadaniowka #" + taskId.ToString() + "]";
		}

		// Szuka w bazie zlecenia utworzonego wcześniej dla tego zadania (po znaczniku
		// zadania w opisie). Zwraca też numer PEŁNY z bazy.
		private static DokumentLibraryCore.dsSchematyImportu.ImportResoult ZnajdzZlecenieZadania(int taskId)
		{
			object obj = null;
			try
			{
				string text = null;
				// The description column name is looked up at runtime, preferring SrZ_Opis over
				// SrZ_Uwagi and SrZ_Opis1; if none exists the duplicate check is skipped and null
				// is returned, so the caller may create a new order.
				obj = RecordsetZeSql("SELECT TOP 1 name FROM sys.columns WHERE object_id = OBJECT_ID('CDN.SrsZlecenia') AND name IN ('SrZ_Opis','SrZ_Uwagi','SrZ_Opis1') ORDER BY CASE name WHEN 'SrZ_Opis' THEN 0 ELSE 1 END");
				if (RecordsetGotowy(obj) && !RsEof(obj))
				{
					text = Convert.ToString(PoleRs(obj, "name"));
				}
				ZamknijRecordset(obj);
				obj = null;
				if (string.IsNullOrEmpty(text))
				{
					DokumentLibraryCore.Log.LogAdd("dsCrmTaskOpt: nie ustalono kolumny opisu CDN.SrsZlecenia - kontrola duplikatow po bazie wylaczona", 4);
					return null;
				}
				// The marker's "[" is escaped as "[[]" because LIKE treats brackets as a character
				// class; without it the pattern would never match the literal marker text. ORDER
				// BY SrZ_SrZId returns the oldest matching order when several carry the marker.
				obj = RecordsetZeSql("SELECT TOP 1 SrZ_SrZId, SrZ_NumerPelny FROM CDN.SrsZlecenia WHERE " + text + " LIKE '%" + ZnacznikZadania(taskId).Replace("[", "[[]") + "%' ORDER BY SrZ_SrZId");
				if (RecordsetGotowy(obj) && !RsEof(obj))
				{
					int num = LiczbaZPola(obj, "SrZ_SrZId");
					string text2 = (Convert.ToString(PoleRs(obj, "SrZ_NumerPelny")) ?? "").Trim();
					if (num != 0)
					{
						return new DokumentLibraryCore.dsSchematyImportu.ImportResoult(num, text2, 0);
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
				if (obj != null)
				{
					try
					{
						ZamknijRecordset(obj);
					}
					catch
					{
					}
				}
			}
		}

	}
}
