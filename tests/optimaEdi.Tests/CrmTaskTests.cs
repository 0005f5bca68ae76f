/*
 * Tests the import of CRM tasks into service orders and CRM contacts, and the operations run on
 * imported orders: document sync, the summary report, the order window and SMS notices. The
 * constructor seeds the shared database once with customers, goods, a device and import schemas
 * 16, 17 and 18. Each test then inserts its own tasks through Zadanie with an id no other test
 * uses, runs an import and checks the ErpId written back and the rows in the CDN tables. Failure
 * cases rename CDN.SrsZlecenia so that saving an order fails, then rename it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    // Zadania CRM i zlecenia serwisowe (issue 11): S2, E3, E4, E5, E6.
    [Collection(ErpZastepczy.Kolekcja)]
    public class CrmTaskTests : IClassFixture<ErpZastepczy>
    {
        public CrmTaskTests(ErpZastepczy erp)
        {
            OptimaErp.Headless = true;
            Program.ERP.PolaczSql();
            // xUnit builds a new instance for every test, so the presence of schema 17 guards the
            // seeding and makes it run once per database.
            if (Convert.ToInt32(Sql("SELECT COUNT(*) FROM dbo.ImportSchematy WHERE Isc_Id = 17")) == 0)
            {
                // The tests treat CustErpId 1 as JAN (with a phone) and 2 as BEZTEL (without one),
                // so these two inserts rely on getting those ids.
                Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_Nazwa1, Knt_Telefon) VALUES ('JAN', 'Jan Kowalski', '600100200')");
                Sql("INSERT INTO CDN.Kontrahenci (Knt_Kod, Knt_Nazwa1) VALUES ('BEZTEL', 'Bez telefonu')");
                Sql("INSERT INTO CDN.Towary (Twr_Kod, Twr_Nazwa) VALUES ('NAPRAWA', 'Naprawa'), ('FILTR', 'Filtr')");
                Sql("INSERT INTO CDN.SrsUrzadzenia (SrU_Kod, SrU_Nazwa) VALUES ('PIEC1', 'Piec gazowy')");
                // The element query and its condition for schema 17; @Id takes the id of each task
                // being imported.
                string elementy = "'SELECT Name, Quantity, FieldName FROM dbo.ApiCrmTaskElements', 'TaskId = @Id'";
                // Schema 17 takes tasks with ErpId 0 and Category 'ZS' and carries
                // UruchomSchemat=16 in Isc_Parm1. Schema 18 takes the 'CRM' tasks. The quotes
                // around the categories are doubled because they sit inside a SQL string literal.
                Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpTyp, Isc_Parm1, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_ImpElemQuery, Isc_ImpElemCond) "
                    + "VALUES (17, 'Zlecenia', 2, 11, 'UruchomSchemat=16', 'SELECT * FROM dbo.ApiCrmTasks', 'ErpId = 0 AND Category = ''ZS''', " + elementy + ")");
                Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpTyp, Isc_ImpNagQuery, Isc_ImpNagCond) "
                    + "VALUES (18, 'Kontakty', 2, 0, 'SELECT * FROM dbo.ApiCrmTasks', 'ErpId = 0 AND Category = ''CRM''')");
                Sql("INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpNagQuery, Isc_ImpNagCond) "
                    + "VALUES (16, 'Dokumenty', 1, 'SELECT Id AS TrN_TrNID FROM dbo.ApiDocuments', 'ErpId = 0')");
                // Reloads the schemas so that the getSchemat(17) calls in the tests see the rows
                // inserted just above.
                dsSchematyImportu.Odswiez(null);
            }
        }


        // zadanie id: zlecenie serwisowe (Category 'ZS', numer 125/SERW) z czynnością i częścią albo kontakt CRM
        static void Zadanie(int id, string kategoria, int klient = 1)
        {
            // Number is id + 100, so task 1 is expected as ZS/101/SERW and task 8 as ZS/108/SERW.
            // DeviceErpId 1 is the device PIEC1 ('Piec gazowy').
            Sql("INSERT INTO dbo.ApiCrmTasks (Id, Number, NumberString, Title, Description, Category, CustErpId, DeviceErpId, PlanDateFrom) "
                + "VALUES (@p0, @p1, @p2, 'Awaria', 'Piec nie grzeje', @p3, @p4, 1, '2026-03-02')", id, id + 100, (id + 100) + "/SERW", kategoria, klient);
            // NAPRAWA with FieldName 'Uslugi' is expected as an activity (CDN.SrsCzynnosci) and
            // FILTR with 'Czesci' as a part (CDN.SrsCzesci).
            Sql("INSERT INTO dbo.ApiCrmTaskElements (TaskId, Name, Quantity, FieldName) VALUES (@p0, 'NAPRAWA', 1, 'Uslugi'), (@p0, 'FILTR', 2, 'Czesci')", id);
        }

        /// <summary>
        /// Reads the ErpId written back to the task; 0 means the task has not been imported.
        /// </summary>
        static int Zlecenie(int taskId) => Convert.ToInt32(Sql("SELECT ErpId FROM dbo.ApiCrmTasks WHERE Id = @p0", taskId));

        [Fact]
        public void SchematZadanTworzyZlecenieSerwisoweIKontaktCrm()
        {
            Zadanie(1, "ZS");
            Zadanie(2, "CRM");

            // Both schemas run in one call, as from the command line: task 1 ('ZS') should become
            // a service order and task 2 ('CRM') a contact.
            Program.Main(new[] { "SCHEMAT", "17,18" });

            int srz = Zlecenie(1);
            Assert.NotEqual(0, srz);
            Assert.Equal("Optima: ZS/101/SERW", Sql("SELECT SyncInfo FROM dbo.ApiCrmTasks WHERE Id = 1"));
            // Expects customer 1 as the subject, subject type 1, device 1 and a document
            // definition with the symbol ZS.
            Assert.Equal("1|1|1|ZS", Sql("SELECT SrZ_PodmiotId || '|' || SrZ_PodmiotTyp || '|' || SrZ_SrUId || '|' || d.DDf_Symbol "
                + "FROM CDN.SrsZlecenia z JOIN CDN.DefinicjeDokumentow d ON d.DDf_DDfID = z.SrZ_DDfId WHERE SrZ_SrZId = @p0", srz));
            Assert.Contains("[Zadaniowka #1]", (string)Sql("SELECT SrZ_Opis FROM CDN.SrsZlecenia WHERE SrZ_SrZId = @p0", srz));
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CDN.SrsCzynnosci WHERE SrY_SrZId = @p0", srz)));
            Assert.Equal("FILTR", Sql("SELECT SrC_TwrKod FROM CDN.SrsCzesci WHERE SrC_SrZId = @p0", srz));
            Assert.Equal("Awaria", Sql("SELECT Kon_Opis FROM CDN.Kontakty WHERE Kon_KonId = @p0", Zlecenie(2)));
        }

        static int Importuj(int taskId)
        {
            // Runs schema 17 with taskId as the last argument; the result is then read back as the
            // ErpId written to that task.
            Erp.ERP.uruchomSchemat(dsSchematyImportu.getSchemat(17), null, null, false, false, true, true, "", taskId);
            return Zlecenie(taskId);
        }

        [Fact]
        public void PonownyImportZadaniaNieTworzyDrugiegoZlecenia()
        {
            Zadanie(3, "ZS");
            int pierwsze = Importuj(3);
            // Resetting ErpId makes task 3 eligible for import again, so the second import must
            // reuse the existing order rather than create a new one.
            Sql("UPDATE dbo.ApiCrmTasks SET ErpId = 0 WHERE Id = 3");

            Assert.Equal(pierwsze, Importuj(3));
            // The pattern matches the "[Zadaniowka #3]" tag in the description; the closing
            // bracket keeps orders for tasks such as 30 out of the count.
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CDN.SrsZlecenia WHERE SrZ_Opis LIKE '%#3]%'")));
        }

        [Fact]
        public void PoTrzechNieudanychProbachZadanieJestOdrzucane()
        {
            // Category 'ERR' matches neither schema's condition, so the row is fetched directly
            // and passed to importujWiersz.
            Zadanie(9, "ERR");
            var wiersz = new System.Data.DataTable();
            using (var da = new SqlDataAdapter("SELECT * FROM dbo.ApiCrmTasks WHERE Id = 9", Erp.conn)) da.Fill(wiersz);
            var taski = new dsCrmTaskOpt();   // własna sesja: nieudane zlecenia nie trafią do zapisu innych testów
            Sql("ALTER TABLE CDN.SrsZlecenia RENAME TO SrsZleceniaBlokada");   // zapis zlecenia się nie uda
            // Each of the three attempts fails because the table is missing.
            for (int i = 0; i < 3; i++)
                Assert.Equal(1, taski.importujWiersz(dsSchematyImportu.getSchemat(17), wiersz.Rows[0]).ErrStatus);
            Sql("ALTER TABLE SrsZleceniaBlokada RENAME TO SrsZlecenia");

            // The fourth attempt runs with the table restored and is still refused, with the
            // "limit 3 prob" message, and no order for task 9 is saved.
            var wynik = taski.importujWiersz(dsSchematyImportu.getSchemat(17), wiersz.Rows[0]);

            Assert.Equal(1, wynik.ErrStatus);
            Assert.Contains("limit 3 prob", wynik.ErrMsg);
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CDN.SrsZlecenia WHERE SrZ_Opis LIKE '%#9]%'")));
        }

        [Fact]
        public void NiezapisaneZlecenieNieZapisujeSieZNastepnymZadaniem()
        {
            Zadanie(11, "ERR");
            Zadanie(12, "ERR");
            var wiersze = new System.Data.DataTable();
            using (var da = new SqlDataAdapter("SELECT * FROM dbo.ApiCrmTasks WHERE Id IN (11, 12) ORDER BY Id", Erp.conn)) da.Fill(wiersze);
            var taski = new dsCrmTaskOpt();
            Sql("ALTER TABLE CDN.SrsZlecenia RENAME TO SrsZleceniaBlokada");   // zapis zlecenia zadania 11 się nie uda
            // Only task 11 fails. Task 12 then succeeds in the same session, and no order tagged
            // #11 may appear with it.
            Assert.Equal(1, taski.importujWiersz(dsSchematyImportu.getSchemat(17), wiersze.Rows[0]).ErrStatus);
            Sql("ALTER TABLE SrsZleceniaBlokada RENAME TO SrsZlecenia");

            Assert.Equal(0, taski.importujWiersz(dsSchematyImportu.getSchemat(17), wiersze.Rows[1]).ErrStatus);
            Assert.Equal(0, Int("SELECT COUNT(*) FROM CDN.SrsZlecenia WHERE SrZ_Opis LIKE '%#11]%'"));
        }

        [Fact]
        public void SynchronizacjaDokumentowZlecenZZaznaczenia()
        {
            Zadanie(4, "ZS");
            int srz = Importuj(4);
            // Selection 'g-e3' holds the new order and id 999, which matches no order. The report
            // must count 2 orders and mark 999 as not found.
            Sql("INSERT INTO CDN.RptZaznaczenia2 (RpZ2_GUID, RPZ2_GIDNumer) VALUES ('g-e3', @p0), ('g-e3', 999)", srz);

            string wynik = OperacjeStarter.SynchronizujDokumentyZlecen(0, "g-e3");

            Assert.Contains("Generowanie dokumentow dla 2 zlecen", wynik);
            Assert.Contains("Zlecenie " + srz + " ZS/104/SERW:", wynik);
            Assert.Contains("Zlecenie 999: NIE ZNALEZIONO", wynik);
        }

        [Fact]
        public void ImportZlecenSerwisowychPodsumowujeOba()
        {
            Zadanie(5, "ZS");
            // Counted before the import, because tasks left by other tests in the shared database
            // are also eligible, so the expected numbers cannot be fixed.
            int doImportu = Convert.ToInt32(Sql("SELECT COUNT(*) FROM dbo.ApiCrmTasks WHERE ErpId = 0 AND Category = 'ZS'"));

            string wynik = OperacjeStarter.ImportZlecenSerwisowych();

            Assert.Contains("Zlecenia serwisowe: do importu " + doImportu + ", zaimportowano " + doImportu + ".", wynik);
            Assert.Contains("ZS/105/SERW", wynik);
            Assert.Contains("Dokumenty: do importu 0, zaimportowano 0.", wynik);
        }

        [Fact]
        public void OknoZleceniaPokazujeKlientaUrzadzenieIPozycje()
        {
            Zadanie(7, "ZS");
            int srz = Importuj(7);
            var widoczne = new List<string>();
            // Declared as null first so that the lambda can unsubscribe itself. The handler runs
            // on each idle pass of the window's message loop. Once the InterwencjaForm is open, it
            // records every grid row as cells joined with '|' and closes the window, so
            // ZlecenieSerwisowe can return.
            EventHandler zamknij = null;
            zamknij = (s, e) =>
            {
                var okno = Application.OpenForms.OfType<InterwencjaForm>().FirstOrDefault();
                if (okno == null) return;
                Application.Idle -= zamknij;
                foreach (var grid in Kontrolki(okno).OfType<DataGridView>())
                    widoczne.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))));
                okno.Close();
            };
            Application.Idle += zamknij;

            OperacjeStarter.ZlecenieSerwisowe(srz, "");

            // Three rows: the order header with the customer and device, one activity and one
            // part.
            Assert.Equal(3, widoczne.Count);
            Assert.Contains(widoczne, w => w.Contains("|ZS/107/SERW|") && w.Contains("|JAN|Jan Kowalski|600100200|Piec gazowy|"));
            Assert.Contains(widoczne, w => w.Contains("|Czynność|NAPRAWA|"));
            Assert.Contains(widoczne, w => w.Contains("|Część|FILTR|"));
        }

        /// <summary>
        /// Walks the control tree depth first and yields every nested control, not only the direct
        /// children.
        /// </summary>
        static IEnumerable<Control> Kontrolki(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Kontrolki(k)));

        // wiadomości odebrane przez bramkę SMS na pętli zwrotnej w czasie działania
        static List<string> Sms(Action dzialanie)
        {
            // A local HttpListener acts as the SMS gateway. The settings are pointed at it, and a
            // background thread records the URL-decoded body of each request. Stop makes
            // GetContext throw, and the empty catch ends the thread.
            var odebrane = new List<string>();
            var bramka = new HttpListener();
            bramka.Prefixes.Add("http://127.0.0.1:8791/");
            bramka.Start();
            Properties.Settings.Default.SmsBramkaUrl = "http://127.0.0.1:8791/sms";
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = bramka.GetContext();
                        using (var r = new StreamReader(ctx.Request.InputStream)) odebrane.Add(WebUtility.UrlDecode(r.ReadToEnd()));
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try { dzialanie(); } finally { bramka.Stop(); }
            return odebrane;
        }

        [Fact]
        public void SmsPotwierdzeniaIGotowosciTylkoDoKlientaZTelefonem()
        {
            Zadanie(8, "ZS");
            Zadanie(10, "ZS", klient: 2);
            // Task 10 belongs to customer 2, who has no phone number.
            int srz = Importuj(8), bezTelefonu = Importuj(10);
            var wyslane = new List<bool>();

            var odebrane = Sms(() => wyslane.AddRange(new[] { OperacjeStarter.WyslijSms(srz, true),
                OperacjeStarter.WyslijSms(srz, false), OperacjeStarter.WyslijSms(bezTelefonu, true) }));

            // True sends the acceptance message and false the ready-for-pickup one. The call for
            // the customer without a phone returns false, and only two requests reach the gateway.
            Assert.Equal(new[] { true, true, false }, wyslane);
            Assert.Equal(new[] { "to=600100200&text=Przyjelismy zlecenie serwisowe ZS/108/SERW. Dziekujemy.",
                "to=600100200&text=Zlecenie serwisowe ZS/108/SERW jest gotowe do odbioru." }, odebrane);
        }
    }
}
