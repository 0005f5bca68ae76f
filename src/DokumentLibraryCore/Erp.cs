/*
 * Holds the ERP session state that the whole program shares, and runs import schemas. The shared
 * state is static: the current Erp object, the ERP connection conn and the integration connection
 * remoteConn. uruchomSchemat dispatches by schema kind. Three kinds go straight to the accounting
 * or document objects. Every other kind reads source rows through czytajZrodlo, saves each row
 * through importujWiersz, and records the outcome with dodajWynik and optionally in the source.
 * The operation objects in the instance fields must be assigned before a schema of their kind
 * runs. The virtual login and connection methods here open nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    /// <summary>
    /// Połączenie z ERP (baza optimaEdi.OptimaErp): bieżący obiekt ERP, połączenia z bazą ERP (conn) i integracyjną
    /// (remoteConn), obiekty operacji i uruchamianie schematów importu.
    /// </summary>
    public class Erp
    {
        /// <summary>
        /// Being static, these are shared by all code in the process: one ERP object and one pair
        /// of connections.
        /// </summary>
        public static Erp ERP;
        public static SqlConnection conn;
        public static SqlConnection remoteConn;

        /// <summary>
        /// Otwiera Erp.remoteConn na bazie integracyjnej; bez nazwy bazy zostaje połączenie z bazą ERP.
        /// </summary>
        public static void PolaczRemoteSql(string serwer, string db, string user, string passwd)
        {
            // Without a database name, remoteConn becomes the same object as conn. This is why the
            // checks below compare remoteConn with conn before reusing or closing it.
            if (string.IsNullOrWhiteSpace(db))
            {
                if (conn == null || conn.State != ConnectionState.Open) ERP.PolaczSql();
                remoteConn = conn;
                return;
            }
            // An empty user name selects Windows authentication; otherwise the user and password
            // are sent as a SQL login.
            string cs = "Data Source=" + serwer + ";Initial Catalog=" + db
                + (string.IsNullOrEmpty(user) ? ";Integrated Security=SSPI" : ";User Id=" + user + ";Password=" + passwd)
                + ";TrustServerCertificate=True";
            // A separate connection is reused as it is when it is open and already on database db.
            if (remoteConn != null && remoteConn != conn && remoteConn.State == ConnectionState.Open && remoteConn.Database == db) return;
            // A different separate connection is closed before it is replaced; the shared ERP
            // connection is never closed here.
            if (remoteConn != null && remoteConn != conn) remoteConn.Close();
            remoteConn = new SqlConnection(cs);
            remoteConn.Open();
        }

        public static void PolaczRemoteSql(dsSchematyImportu.ImportSchematRow schemat)
            => PolaczRemoteSql(schemat.Isc_Serwer, schemat.Isc_DB, schemat.Isc_User, schemat.Isc_Passwd);

        // obiekty operacji (przypisuje je konstruktor OptimaErp)
        public bool Biblioteka;
        public dsDokument dokument;
        public static dsKontrahenci kontrahenci;
        public dsCrmTask taski;
        public dsCechy cechy;
        public dsPowiadomienia powiadomienia;
        public DokumentLibrary.dsKsiegowosc ksiegowosc;
        public dsKsi ksi;
        public dsDelegacje delegacje;
        public dsPracownicy Pracownicy;
        public dsAttachment zalacznniki;
        public DokumentLibrary.dokForm DocForm;
        public PytajOPlik PytajOPlik;
        public dsWmsDocuments WMS;

        public SchemaResultList ResultsList;
        /// <summary>
        /// Each call returns a new empty list. ResultsList itself is created only when it is null,
        /// so results accumulate across schema runs until something replaces it.
        /// </summary>
        public SchemaResultList GetResoultObject() => new SchemaResultList { Results = new List<ResultLine>() };

        public virtual void LogIn() { }
        public virtual void LogOut() { }
        /// <summary>
        /// This base version only reports whether conn is already open. The callers shown ignore
        /// its result.
        /// </summary>
        public virtual bool PolaczSql() => conn != null && conn.State == ConnectionState.Open;
        public virtual OperatorErp getOperator() => new OperatorErp();

        /// <summary>
        /// Uruchamia schemat: czyta wiersze źródła (Isc_ImpNagQuery z warunkiem Isc_ImpNagCond na bazie
        /// integracyjnej; tylko objectId, gdy nie 0), każdy zapisuje metodą swojego rodzaju, wynik dopisuje
        /// do ResultsList, a gdy zapiszWynik, także do źródła (dsSchematyImportu.updateAfterError).
        /// pokazListe: lista wierszy do wyboru w importForm; pokazDokument: dokument w dokForm przed zapisem;
        /// parametr: plik dla importu z pliku.
        /// </summary>
        public void uruchomSchemat(dsSchematyImportu.ImportSchematRow schemat, DokumentLibrary.dokForm dokForm,
            DokumentLibrary.ImportZdalnyForm importForm, bool pokazListe, bool pokazDokument, bool loguj, bool zapiszWynik,
            string parametr = "", int objectId = 0)
        {
            // A null schema is logged and skipped instead of throwing.
            if (schemat == null) { Log.LogAdd("Brak schematu do uruchomienia", 4); return; }
            if (ResultsList == null) ResultsList = GetResoultObject();
            Log.LogAdd("Schemat " + schemat.Isc_Id + " " + schemat.Isc_Name, 3);
            if (loguj) LogIn();
            if (conn == null || conn.State != ConnectionState.Open) PolaczSql();
            // An integer with no matching kind falls to the default branch. For that kind
            // importujWiersz throws on every row, so each row is recorded as an error.
            var rodzaj = (dsSchematyImportu.RodzajSchematu)schemat.Isc_Rodzaj;
            switch (rodzaj)
            {
                case dsSchematyImportu.RodzajSchematu.Dekrety:
                    ksiegowosc.importujDekrety();
                    break;
                case dsSchematyImportu.RodzajSchematu.RejestryVatKsiegowe:
                    ksiegowosc.importujRejestryVat();
                    break;
                case dsSchematyImportu.RodzajSchematu.KorektyZamowien:
                    dokument.realizujListeKorektNaZamowienie(loguj, conn, schemat);
                    break;
                default:
                    // Only the generic path opens the integration connection; the three kinds
                    // above leave it as it is.
                    PolaczRemoteSql(schemat);
                    foreach (DataRow zrodlo in czytajZrodlo(schemat, rodzaj, parametr, objectId, pokazListe ? importForm : null))
                    {
                        // When the source has no Id column, every result is recorded under id 0.
                        int id = zrodlo.Table.Columns.Contains("Id") ? Convert.ToInt32(zrodlo["Id"]) : 0;
                        dsSchematyImportu.ImportResoult wynik;
                        try
                        {
                            // The document form is passed only when pokazDokument is set. An
                            // exception in one row is caught below with ErrStatus 1, so the
                            // remaining rows still import.
                            wynik = importujWiersz(schemat, rodzaj, zrodlo, pokazDokument ? dokForm : null);
                        }
                        catch (Exception ex)
                        {
                            Log.LogAdd("Schemat " + schemat.Isc_Id + ", wiersz " + id + ": " + ex.Message, 4);
                            wynik = new dsSchematyImportu.ImportResoult { ErrStatus = 1, ErrMsg = ex.Message };
                        }
                        dodajWynik(schemat, id, wynik);
                        if (zapiszWynik) dsSchematyImportu.updateAfterError(id, wynik, schemat);
                    }
                    // The employee result view opens only for the two employee kinds and only when
                    // not running headless.
                    if ((rodzaj == dsSchematyImportu.RodzajSchematu.PracownicyUmowy || rodzaj == dsSchematyImportu.RodzajSchematu.PracownicyDodatki)
                        && !optimaEdi.OptimaErp.Headless)
                        Pracownicy.PresentResoult();
                    break;
            }
        }

        /// <summary>Wiersze źródła schematu: z pliku (parametr) albo z bazy integracyjnej.</summary>
        protected virtual IEnumerable<DataRow> czytajZrodlo(dsSchematyImportu.ImportSchematRow schemat, dsSchematyImportu.RodzajSchematu rodzaj,
            string parametr, int objectId, DokumentLibrary.ImportZdalnyForm importForm)
        {
            DataTable tabela;
            switch (rodzaj)
            {
                case dsSchematyImportu.RodzajSchematu.ImportDelegacji:
                    tabela = delegacje.czytajPlik(parametr);
                    break;
                case dsSchematyImportu.RodzajSchematu.PracownicyUmowy:
                case dsSchematyImportu.RodzajSchematu.PracownicyDodatki:
                    Pracownicy.readPracownicy(parametr);
                    tabela = Pracownicy.Pracownicy;
                    break;
                default:
                    // Załączniki: Isc_ImpNagCond to zapytanie o plik (dsAttachment.GetFileFromDB), nie warunek.
                    string sql = dsSchematyImportu.Zapytanie(schemat.Isc_ImpNagQuery, rodzaj == dsSchematyImportu.RodzajSchematu.Zalaczniki ? "" : schemat.Isc_ImpNagCond);
                    tabela = new DataTable();
                    // The query runs on remoteConn, which PolaczRemoteSql has just opened or
                    // reused.
                    using (var da = new SqlDataAdapter(sql, remoteConn))
                        da.Fill(tabela);
                    break;
            }
            // The rows are copied into a list, so the objectId filter and the selection form work
            // on a fixed set.
            IEnumerable<DataRow> wiersze = tabela.Rows.Cast<DataRow>().ToList();
            if (objectId != 0)
                wiersze = wiersze.Where(r => r.Table.Columns.Contains("Id") && Convert.ToInt32(r["Id"]) == objectId).ToList();
            if (importForm != null)
                wiersze = importForm.Wybierz(tabela, wiersze);
            return wiersze;
        }

        /// <summary>Zapisuje w ERP jeden wiersz źródła metodą rodzaju schematu.</summary>
        protected virtual dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat,
            dsSchematyImportu.RodzajSchematu rodzaj, DataRow zrodlo, DokumentLibrary.dokForm dokForm)
        {
            switch (rodzaj)
            {
                case dsSchematyImportu.RodzajSchematu.Cechy:
                    // For Cechy, Kasa and Zalaczniki, the source row is first copied by column
                    // name into the operation object's own typed table. Delegation and employee
                    // rows are cast directly, because czytajZrodlo already returned rows of those
                    // typed tables.
                    return cechy.saveCechaToErp(schemat, cechy.Cechy.Wczytaj(zrodlo));
                case dsSchematyImportu.RodzajSchematu.Dokumenty:
                    return dokument.importujWiersz(schemat, zrodlo, dokForm);
                case dsSchematyImportu.RodzajSchematu.ZadaniaCrm:
                    return taski.importujWiersz(schemat, zrodlo);
                case dsSchematyImportu.RodzajSchematu.RejestrVat:
                    return ksi.importujWiersz(schemat, zrodlo);
                case dsSchematyImportu.RodzajSchematu.Kasa:
                    return ksi.saveCashToERP(ksi.CashOperations.Wczytaj(zrodlo), schemat);
                case dsSchematyImportu.RodzajSchematu.Zalaczniki:
                    return zalacznniki.saveAttachmentToErp(schemat, zalacznniki.Attachments.Wczytaj(zrodlo));
                case dsSchematyImportu.RodzajSchematu.ImportDelegacji:
                    return delegacje.saveDelToErp(schemat, (dsDelegacje.DelegacjeRow)zrodlo);
                case dsSchematyImportu.RodzajSchematu.PracownicyUmowy:
                    return Pracownicy.saveToERPZlecenia((dsPracownicy.PracownicyRow)zrodlo, schemat);
                case dsSchematyImportu.RodzajSchematu.PracownicyDodatki:
                    return Pracownicy.saveToERPWyplaty((dsPracownicy.PracownicyRow)zrodlo, schemat);
                default:
                    // uruchomSchemat catches this and records the row as an error.
                    throw new InvalidOperationException("Nieznany rodzaj schematu " + schemat.Isc_Rodzaj);
            }
        }

        /// <summary>Dopisuje do ResultsList wynik obiektu (null = brak wyniku).</summary>
        public void dodajWynik(dsSchematyImportu.ImportSchematRow schemat, int objectId, dsSchematyImportu.ImportResoult wynik)
        {
            if (ResultsList == null) ResultsList = GetResoultObject();
            // A null result counts as an error with Info "brak wyniku". A success puts Id and
            // Numer in Info, so Id 123 with Numer FV/7 gives "123 FV/7".
            bool blad = wynik == null || wynik.ErrStatus != 0;
            ResultsList.Results.Add(new ResultLine
            {
                SchemaId = schemat.Isc_Id,
                SchemaName = schemat.Isc_Name,
                ObjectId = objectId,
                ObjectType = schemat.Isc_Rodzaj,
                Resoult = blad ? "BŁĄD" : "OK",
                Error = blad ? 1 : 0,
                Info = wynik == null ? "brak wyniku" : blad ? wynik.ErrMsg : wynik.Id + " " + wynik.Numer
            });
        }

        /// <summary>Uruchamia po kolei schematy o id z listy rozdzielonej przecinkami.</summary>
        public void uruchomSchematy(string ids)
        {
            // Both commas and semicolons separate the ids. A non-numeric id makes int.Parse throw,
            // and the schemas after it do not run. Each schema runs with login and with results
            // saved, but without the list or document form.
            foreach (string id in ids.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                uruchomSchemat(dsSchematyImportu.getSchemat(int.Parse(id.Trim())), null, null, false, false, true, true);
        }

        /// <summary>
        /// Wykonuje procedurę składowaną bazy ERP; parms: parametry rozdzielone średnikami, "nazwa=wartość" albo same wartości.
        /// </summary>
        public void uruchmProcedure(string name, string parms)
        {
            // conn must already be open; nothing here opens it.
            using (var cmd = new SqlCommand("", conn))
            {
                var argumenty = new List<string>();
                foreach (string p in (parms ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // An '=' only counts as a separator after the first character, so an entry
                    // starting with '=' is passed whole as a positional value.
                    int eq = p.IndexOf('=');
                    // Each value becomes a string parameter @p1, @p2 and so on, and a named entry
                    // keeps its name. Example: "@Id=5;abc" gives "EXEC name @Id = @p1, @p2" with
                    // @p1 "5" and @p2 "abc".
                    string nazwa = "@p" + (argumenty.Count + 1);
                    argumenty.Add((eq > 0 ? p.Substring(0, eq).Trim() + " = " : "") + nazwa);
                    cmd.Parameters.AddWithValue(nazwa, eq > 0 ? p.Substring(eq + 1).Trim() : p.Trim());
                }
                cmd.CommandText = "EXEC " + name + " " + string.Join(", ", argumenty);
                cmd.ExecuteNonQuery();
            }
            Log.LogAdd("Wykonano procedurę " + name, 3);
        }

        /// <summary>
        /// The minimal operator identity returned by getOperator; the base version returns one with
        /// every field empty.
        /// </summary>
        public class OperatorErp
        {
            public int Id;
            public string Akronim;
            public string Nazwa;
        }
    }
}
