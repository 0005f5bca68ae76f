/*
 * Creates a test product through an ERP session, and imports and carries out order corrections.
 * pobierajZamowieniaKorektyIrealizuj loads the import schemas and imports each one from the remote
 * database. It then calls realizujListeKorektNaZamowienie, which builds an SQL filter from that
 * schema. The overload taking that filter first cleans up the database, then fills the shared
 * ListaTrn table and handles each row by its document id. Any ListaTrn contents from an earlier
 * call are cleared first.
 */
using System;
using System.IO.Compression;

namespace optimaEdi
{
    public partial class dsDokumentOpt : DokumentLibraryCore.dsDokument
    {
        public object SesjaObj;
        public object DokumentObj;

        private const int TypDokRW = 304;
        private const int TypRezerwacjaOdbiorcy = 308;
        private const string PlikiProxy = "ComarchOptimaPrintProxy.exe;ComarchOptimaPrintProxy.exe.config;OptimaPrintProxy.Contracts.dll;log4net.dll";

        /// <summary>
        /// Adds the product through the session's "CDN.Towary" collection and saves the whole
        /// session. The code comes from the current time to the second, so two calls in the same
        /// second produce the same code.
        /// </summary>
        protected static void DodanieTowaru(dynamic Sesja)
        {
            dynamic Towary = Sesja.CreateObject("CDN.Towary", null);
            dynamic Towar = Towary.AddNew(null);
            string kodowy = "TEST_C#_" + DateTime.Now.ToString("yyyyMMddHHmmss");

            Towar.Nazwa = "Testowy towar dodany z C# (" + kodowy + ")";
            // This is read right after Nazwa is set, and it is the name printed below.
            string nazwa1 = Towar.Nazwa1;
            Towar.Kod = kodowy;
            Towar.Stawka = 22.00m;
            Towar.StawkaVat = "22.00";
            Towar.StawkaVatZak = "22.00";
            Towar.StawkaZak = 22.00m;
            Towar.JM = "SZT";
            Sesja.Save();
            Console.WriteLine("Towar dodany: " + nazwa1 + " kod: " + kodowy);
        }

        /// <summary>
        /// The session is disposed in finally, even when adding the product throws.
        /// </summary>
        public static void DodajTestowyTowar()
        {
            dynamic Sesja = Program.ERP.Login.CreateSession();
            try { DodanieTowaru(Sesja); } finally { Sesja.Dispose(); }
        }

        /// <summary>
        /// Base-class code that calls getNewDoc gets this subclass rather than the base type.
        /// </summary>
        public override DokumentLibraryCore.dsDokument getNewDoc()
        {
            return new dsDokumentOpt();
        }

        public void pobierajZamowieniaKorektyIrealizuj(bool loguj, Microsoft.Data.SqlClient.SqlConnection conn)
        {
            DokumentLibraryCore.Log.LogAdd("Pobieraj i realizuj zamówienia na korekty. Pobieram schemat ", 0, "", 0);

            DokumentLibraryCore.dsSchematyImportu.ImportSchematRow[] schematy =
                DokumentLibraryCore.dsSchematyImportu.getSchematy(
                    DokumentLibraryCore.dsSchematyImportu.SchematDomyslny.Korekty_na_Zamowienia,
                    DokumentLibraryCore.Erp.conn);

            // Falls back to one schema from getSchematKorektaZamowien only when no schemas were
            // found and the setting is nonzero.
            if (schematy == null && Properties.Settings.Default.ZamowieniaKorektySchemat != 0)
            {
                schematy = new DokumentLibraryCore.dsSchematyImportu.ImportSchematRow[1];
                schematy[0] = DokumentLibraryCore.dsSchematyImportu.getSchematKorektaZamowien();
            }

            // With no schema at all, nothing is imported or carried out.
            if (schematy == null)
                return;

            foreach (DokumentLibraryCore.dsSchematyImportu.ImportSchematRow schemat in schematy)
            {
                DokumentLibraryCore.Log.LogAdd("Pobierz z odległej bazy " + schemat.Isc_Name, 0, "", 0);

                // The import runs before the list query, so rows fetched from the remote database
                // are already local when corrections are listed.
                base.importujZodleglejBazy(schemat, false, false,
                    new DokumentLibrary.dokForm(),
                    new DokumentLibrary.ImportZdalnyForm());

                DokumentLibraryCore.Log.LogAdd("Realizuj zamówienia na koremty ", 0, "", 0);
                realizujListeKorektNaZamowienie(loguj, conn, schemat);
            }
        }

        public override void realizujListeKorektNaZamowienie(bool loguj,
            Microsoft.Data.SqlClient.SqlConnection conn,
            DokumentLibraryCore.dsSchematyImportu.ImportSchematRow schemat)
        {
            // For example, ImpTyp 320 and ImpDDF 5 give " and TrN_TypDokumentu  =320 and TrN_DDFId
            // =5 ". ImpDDF 0 adds no DDF filter. Documents are confirmed only when
            // Isc_ImpDokCheckIn is above 0.
            string cond = " and TrN_TypDokumentu  =" + schemat.Isc_ImpTyp.ToString();
            if (schemat.Isc_ImpDDF != 0)
                cond += " and TrN_DDFId =" + schemat.Isc_ImpDDF.ToString();
            cond += " ";

            realizujListeKorektNaZamowienie(loguj, conn, cond, schemat.Isc_ImpDokCheckIn > 0);
        }

        public void realizujListeKorektNaZamowienie(bool loguj,
            Microsoft.Data.SqlClient.SqlConnection conn,
            string cond, bool zatwierdz)
        {
            DokumentLibraryCore.Log.LogAdd("funkcja realizujListeKorektNaZamowienie() ", 3, "", 0);

            // A failed cleanup is only logged, and listing continues.
            try
            {
                int cntDel = new Microsoft.Data.SqlClient.SqlCommand(
                    porzadkujZamowieniaNaKorekte, conn).ExecuteNonQuery();
                DokumentLibraryCore.Log.LogAdd(
                    "Porządki w bazie usunięto " + cntDel.ToString() + " nie powiązanych wierszy", 3, "", 0);
            }
            catch (Exception ex)
            {
                DokumentLibraryCore.Log.LogAdd("Wystąpił błąd podczas porządków " + ex, 0, "", 0);
            }

            // The filter text replaces the "COND" placeholder in the query, so it becomes part of
            // the SQL text itself.
            string sql = getListaZamowieniaNaKorekte.Replace("COND", cond);
            var sqlAdapt = new Microsoft.Data.SqlClient.SqlDataAdapter(sql, conn);

            DokumentLibraryCore.Log.LogAdd("Pobieram listę korekt zamówień do realizacji ", 0, "", 0);
            DokumentLibraryCore.Log.LogAdd(sql, 5, "", 0);

            try
            {
                // Clearing stops rows from an earlier schema from being handled again.
                ListaTrn.Clear();
                sqlAdapt.Fill(ListaTrn);
                DokumentLibraryCore.Log.LogAdd(
                    "Ilość zamówień do realizacji  " + ListaTrn.Count.ToString(), 3, "", 0);

                if (ListaTrn.Count > 0)
                {
                    // An exception on any row skips the remaining rows and is logged at level 2.
                    foreach (DokumentLibraryCore.dsDokument.ListaTrnRow r in ListaTrn)
                        ralizacjaKorektyZamowienia(loguj, conn, r.TrN_TrNId, zatwierdz);
                }
            }
            catch (Exception ex)
            {
                DokumentLibraryCore.Log.LogAdd(
                    "Wystąpił błąd podczas pobierania listy korekt zamówień do realizacji " + ex,
                    2, "", 0);
            }
        }
    }
}
