/*
 * Imports one attachment row into the ERP database. saveAttachmentToErp picks the byte source from
 * schemat.Isc_Parm1: "DB" reads the bytes through GetFileFromDB, while an "AP:" prefix fetches
 * them from the portal through GetFileFromAM. GetFileFromAM asks the API for a download URL and
 * takes the file name from that URL via WyciagnijNazwePliku. With bytes in hand, one schema query
 * creates the attachment record and returns its id, and a second query writes the bytes against
 * that id. Failures are logged and yield null.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace optimaEdi;

public class dsAttachmentOpt : dsAttachment
{
	public class FileInfoStruct
	{
		public byte[] file;

		public string fileName;

		public string extension;
	}

	public override dsSchematyImportu.ImportResoult saveAttachmentToErp(dsSchematyImportu.ImportSchematRow schemat, AttachmentsRow crow)
	{
		Log.LogAdd("Import Attachment DB " + crow.Name + " Id:" + crow.Id);
		// Called before the commands below, which both run on Erp.conn.
		Erp.PolaczRemoteSql(schemat);
		byte[] plik = null;
		// Logs the source setting with any API key after "AP:" masked.
		Log.LogAdd("Import Isc_Parm1" + ((schemat.Isc_Parm1 != null && schemat.Isc_Parm1.StartsWith("AP:")) ? "AP:***" : schemat.Isc_Parm1));
		if (schemat.Isc_Parm1 == "DB")
		{
			plik = GetFileFromDB(schemat.Isc_ImpNagCond, crow.Id);
		}
		else if (schemat.Isc_Parm1 != null && schemat.Isc_Parm1.StartsWith("AP:"))
		{
			// Takes the text between the first and second colon, so "AP:abc" gives "abc"; a key
			// that itself contains a colon would be cut there.
			string apiKey = schemat.Isc_Parm1.Split(':')[1];
			FileInfoStruct fileFromAM = GetFileFromAM(crow.Id, apiKey);
			if (fileFromAM != null)
			{
				plik = fileFromAM.file;
				// The portal's file name replaces the row's name, so @FileName and the logs use
				// it.
				crow.Name = fileFromAM.fileName;
			}
			else
			{
				Log.LogAdd("Nie udało się pobrać załącznika z portalu");
			}
		}
		// Any other Isc_Parm1 value, a failed download or empty bytes leaves nothing to save and
		// ends at return null.
		if (plik != null && plik.Length != 0)
		{
			SqlCommand sqlCommand = new SqlCommand(schemat.Isc_ImpElemQuery, Erp.conn);
			sqlCommand.Parameters.Add(new SqlParameter("@TrVId", crow.ParentId));
			sqlCommand.Parameters.Add(new SqlParameter("@OperatorId", Erp.ERP.getOperator().Id));
			sqlCommand.Parameters.Add(new SqlParameter("@FileName", crow.Name));
			// The logged text is the query with its placeholders filled in, and the operator shown
			// as 0 rather than the real id.
			Log.LogAdd("Attachment DB|Procedura " + schemat.Isc_ImpElemQuery.Replace("@TrVId", crow.ParentId.ToString()).Replace("@OperatorId", "0").Replace("@FileName", "'" + crow.Name + "'"));
			try
			{
				// The first query must return the new attachment id; a result of 0 skips the byte
				// write and falls through to return null.
				int zalacznikId = int.Parse(sqlCommand.ExecuteScalar().ToString());
				if (zalacznikId != 0)
				{
					SqlCommand sqlCommandPlik = new SqlCommand(schemat.Isc_ImpElemCond, Erp.conn);
					sqlCommandPlik.Parameters.Add(new SqlParameter("@Id", zalacznikId));
					sqlCommandPlik.Parameters.Add(new SqlParameter("@File", plik));
					sqlCommandPlik.ExecuteNonQuery();
					return new dsSchematyImportu.ImportResoult(zalacznikId, "Zal");
				}
				Log.LogAdd("Import Attachment OK " + crow.Name + " id " + zalacznikId);
			}
			catch (Exception ex)
			{
				Log.LogAdd("BŁĄD|Import Attachment DB " + ex);
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null on any exception, on a missing url in the JSON, or when no file name can be
	/// read from that url.
	/// </summary>
	public FileInfoStruct GetFileFromAM(int attachmentId, string ApiKey)
	{
		FileInfoStruct fileInfo = null;
		using (HttpClient httpClient = new HttpClient())
		{
			try
			{
				httpClient.DefaultRequestHeaders.Add("X-API-Key", ApiKey);
				// The path is appended directly, so PortalUrl has to end with a slash.
				string requestUri = $"{Properties.Settings.Default.PortalUrl}api/cash-entry-documents/{attachmentId}";
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				// Blocks on .Result; any failure, including a non-success status, is caught below.
				HttpResponseMessage httpResponseMessage = httpClient.GetAsync(requestUri).Result;
				httpResponseMessage.EnsureSuccessStatusCode();
				// Reads result.url from the JSON body; the ?. operators give null instead of
				// throwing when a key is missing.
				string url = JObject.Parse(httpResponseMessage.Content.ReadAsStringAsync().Result)["result"]?["url"]?.ToString();
				Log.LogAdd("Pobierz Zalacznik z linku" + url);
				if (!string.IsNullOrEmpty(url))
				{
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
					string nazwaPliku = WyciagnijNazwePliku(url);
					if (string.IsNullOrEmpty(nazwaPliku))
					{
						Log.LogAdd("Nie udało się znaleźć nazwy pliku w URL.");
						return null;
					}
					Log.LogAdd("Pobierz Zalacznik z linku" + url);
					byte[] zawartosc = httpClient.GetByteArrayAsync(url).Result;
					fileInfo = new FileInfoStruct
					{
						file = zawartosc,
						fileName = nazwaPliku
					};
				}
				else
				{
					Log.LogAdd("Nie udało się znaleźć URL pliku w odpowiedzi JSON.");
				}
			}
			catch (Exception ex)
			{
				Log.LogAdd($"Pobieranie Portal Błąd: {ex}");
			}
			return fileInfo;
		}
	}

	private string WyciagnijNazwePliku(string url)
	{
		try
		{
			// Takes the URL-encoded text between "filename%3D" ("filename=") and the next "&", decoded; a
			// url where the name ends the string yields no match and the download is skipped.
			Match match = Regex.Match(url, "filename%3D([^&]+)&");
			if (match.Success)
			{
				return Uri.UnescapeDataString(match.Groups[1].Value);
			}
		}
		catch (Exception ex)
		{
			Log.LogAdd("Błąd podczas wyciągania nazwy pliku: " + ex.Message);
		}
		return null;
	}
}
