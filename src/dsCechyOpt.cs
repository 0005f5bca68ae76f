/*
 * Writes one feature value for an ERP object. The object type selects which configured SQL text
 * runs, and the definition id, object id and value are bound as @DefAtr, @ObId and @Wartosc.
 */
using System.Data;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;

namespace optimaEdi;

public class dsCechyOpt : dsCechy
{
	public override dsSchematyImportu.ImportResoult saveCechaToErp(dsSchematyImportu.ImportSchematRow schemat, CechyRow crow)
	{
		SqlCommand sqlCommand;
		// Types 3, 4, 0 and 1 map to the customer, item, document and CRM query settings; any
		// other type returns null without touching the database.
		if (crow.ObiektTyp == 3)
		{
			sqlCommand = new SqlCommand(Properties.Settings.Default.FeaturesCustQuery, Erp.conn);
		}
		else if (crow.ObiektTyp == 4)
		{
			sqlCommand = new SqlCommand(Properties.Settings.Default.FeaturesItemsQuery, Erp.conn);
		}
		else if (crow.ObiektTyp == 0)
		{
			sqlCommand = new SqlCommand(Properties.Settings.Default.FeaturesDocQuery, Erp.conn);
		}
		else if (crow.ObiektTyp == 1)
		{
			sqlCommand = new SqlCommand(Properties.Settings.Default.FeaturesCrmQuery, Erp.conn);
		}
		else
		{
			return null;
		}
		SqlParameter defAtr = new SqlParameter("@DefAtr", SqlDbType.Int);
		defAtr.Value = crow.DefId;
		sqlCommand.Parameters.Add(defAtr);
		SqlParameter obId = new SqlParameter("@ObId", SqlDbType.Int);
		obId.Value = crow.ObiektId;
		sqlCommand.Parameters.Add(obId);
		sqlCommand.Parameters.Add(new SqlParameter("@Wartosc", crow.Wartosc));
		try
		{
			sqlCommand.ExecuteNonQuery();
			// Success returns 1 with the value; errors are logged at level 4 and give null.
			return new dsSchematyImportu.ImportResoult(1, crow.Wartosc);
		}
		catch (System.Exception ex)
		{
			Log.LogAdd("Błąd zapisu cechy " + crow.DefId + " obiektu " + crow.ObiektId + ": " + ex.Message, 4);
			return null;
		}
	}
}
