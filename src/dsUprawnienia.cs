/*
 * Keeps service technicians' authorisations in dbo.UprawnieniaSerwisantow, linking an operator, a
 * manufacturer, an expiry date and a number. Operators are read from the configuration database
 * named by BazaKonfiguracyjna, on the same server as Erp.conn. Each authorisation row gets its
 * operator code and name from that data, matched by UpS_OpId. Editing works on currentUprawnienia:
 * tworzPusty creates a new row and makes it current. After that, ZapiszBiezaceUprawnienia inserts
 * or updates the row, and UsunBiezaceUprawnienia deletes it from the database and from the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>
    /// Uprawnienia serwisantów (tabela dbo.UprawnieniaSerwisantow w bazie ERP); serwisanci to operatorzy z bazy
    /// konfiguracyjnej ERP (BazaKonfiguracyjna), producenci z CDN.Producenci.
    /// </summary>
    public class dsUprawnienia : ZbiorTypowany
    {
        public UprawnieniaDataTable Uprawnienia { get; } = new UprawnieniaDataTable();
        public OperatorzyDataTable Operatorzy { get; } = new OperatorzyDataTable();
        public ProducenciDataTable Producenci { get; } = new ProducenciDataTable();

        public dsUprawnienia() { }
        /// <summary>
        /// Must be set before any method that reads operators, because the connection string for
        /// the configuration database is built from it.
        /// </summary>
        public static string BazaKonfiguracyjna;
        /// <summary>
        /// The row that the save and delete methods act on; it is null after a delete.
        /// </summary>
        public UprawnieniaRow currentUprawnienia;

        public void CzytajUprawnienia()
        {
            Uprawnienia.Clear();
            var operatorzy = new Dictionary<int, DataRow>();
            // Operators are indexed by Id so that each authorisation can look up its operator
            // without another query; for a repeated Id the last one read is kept.
            foreach (DataRow o in czytajOperatorowKonfiguracji().Rows) operatorzy[Convert.ToInt32(o["Ope_OpeID"])] = o;
            var tabela = new DataTable();
            // The Ups_DataWaznosci alias matches the property's spelling. The left join gives a
            // null ProducentKod when the manufacturer no longer exists.
            using (var da = new SqlDataAdapter("SELECT UpS_Id, UpS_OpId, UpS_ProdId, UpS_DataWaznosci AS Ups_DataWaznosci, UpS_Numer, "
                + "Prd_Kod AS ProducentKod FROM dbo.UprawnieniaSerwisantow LEFT JOIN CDN.Producenci ON Prd_PrdId = UpS_ProdId ORDER BY UpS_Id", Erp.conn))
                da.Fill(tabela);
            foreach (DataRow r in tabela.Rows)
            {
                UprawnieniaRow u = Uprawnienia.Wczytaj(r);
                // An authorisation whose operator is not in the configuration database is kept,
                // but its operator code and name stay unset.
                if (operatorzy.TryGetValue(u.UpS_OpId, out DataRow o)) ustawOperatora(u, o);
            }
            // Loaded rows are marked unchanged, so only later edits show up as changes.
            Uprawnienia.AcceptChanges();
        }

        public void CzytajOperatorow()
        {
            Operatorzy.Clear();
            foreach (DataRow o in czytajOperatorowKonfiguracji().Rows)
            {
                OperatorzyRow r = Operatorzy.NowyWiersz();
                r.Id = Convert.ToInt32(o["Ope_OpeID"]);
                // Falls back to the operator's code when the surname is null.
                r.Nazwa = o["Ope_Nazwisko"] == DBNull.Value ? Convert.ToString(o["Ope_Kod"]) : Convert.ToString(o["Ope_Nazwisko"]);
                Operatorzy.Dodaj(r);
            }
            Operatorzy.AcceptChanges();
        }

        public void CzytajProducentow()
        {
            Producenci.Clear();
            var tabela = new DataTable();
            using (var da = new SqlDataAdapter("SELECT Prd_PrdId AS Id, Prd_Kod AS Kod FROM CDN.Producenci ORDER BY Prd_Kod", Erp.conn))
                da.Fill(tabela);
            foreach (DataRow r in tabela.Rows) Producenci.Wczytaj(r);
            Producenci.AcceptChanges();
        }

        /// <summary>Zapisuje bieżące uprawnienie: nowe (UpS_Id = 0) dopisuje, istniejące zmienia.</summary>
        public void ZapiszBiezaceUprawnienia()
        {
            UprawnieniaRow u = currentUprawnienia;
            if (u == null) return;
            // A new row's INSERT returns SCOPE_IDENTITY and an UPDATE returns @Id, so the
            // ExecuteScalar below gives the row's Id in both cases. @Id is always added, and the
            // INSERT simply does not use it.
            string sql = u.UpS_Id == 0
                ? "INSERT INTO dbo.UprawnieniaSerwisantow (UpS_OpId, UpS_ProdId, UpS_DataWaznosci, UpS_Numer) VALUES (@OpId, @ProdId, @Data, @Numer); SELECT SCOPE_IDENTITY()"
                : "UPDATE dbo.UprawnieniaSerwisantow SET UpS_OpId = @OpId, UpS_ProdId = @ProdId, UpS_DataWaznosci = @Data, UpS_Numer = @Numer WHERE UpS_Id = @Id; SELECT @Id";
            using (var cmd = new SqlCommand(sql, Erp.conn))
            {
                cmd.Parameters.AddWithValue("@OpId", u.UpS_OpId);
                cmd.Parameters.AddWithValue("@ProdId", u.UpS_ProdId);
                cmd.Parameters.AddWithValue("@Data", u.Ups_DataWaznosci);
                cmd.Parameters.AddWithValue("@Numer", u.UpS_Numer);
                cmd.Parameters.AddWithValue("@Id", u.UpS_Id);
                // SCOPE_IDENTITY comes back as decimal, so it is converted to int.
                u.UpS_Id = Convert.ToInt32(cmd.ExecuteScalar());
            }
            // Operator and manufacturer codes are refreshed after saving so the row displays the
            // values it was just saved with. The manufacturer lookup only finds something after
            // CzytajProducentow has filled Producenci; otherwise ProducentKod becomes "".
            foreach (DataRow k in czytajOperatorowKonfiguracji().Select("Ope_OpeID = " + u.UpS_OpId)) ustawOperatora(u, k);
            DataRow p = Producenci.Rows.Find(u.UpS_ProdId);
            u.ProducentKod = p == null ? "" : ((ProducenciRow)p).Kod;
            // Marks the row as saved so it no longer shows as changed.
            u.AcceptChanges();
            Log.LogAdd("Zapisano uprawnienie " + u.UpS_Id + " serwisanta " + u.UpS_OpId, 3);
        }

        public void UsunBiezaceUprawnienia()
        {
            UprawnieniaRow u = currentUprawnienia;
            if (u == null) return;
            using (var cmd = new SqlCommand("DELETE FROM dbo.UprawnieniaSerwisantow WHERE UpS_Id = @Id", Erp.conn))
            {
                cmd.Parameters.AddWithValue("@Id", u.UpS_Id);
                cmd.ExecuteNonQuery();
            }
            Log.LogAdd("Usunięto uprawnienie " + u.UpS_Id, 3);
            currentUprawnienia = null;
            // Rows.Remove takes the row out of the table completely instead of marking it as
            // deleted.
            Uprawnienia.Rows.Remove(u);
        }

        /// <summary>Dodaje nowe (niezapisane) uprawnienie i czyni je bieżącym.</summary>
        public void tworzPusty(int prodId, int opId, DateTime dataWaznosci, string numer)
        {
            UprawnieniaRow u = Uprawnienia.NowyWiersz();
            u.UpS_ProdId = prodId;
            u.UpS_OpId = opId;
            u.Ups_DataWaznosci = dataWaznosci;
            u.UpS_Numer = numer;
            Uprawnienia.Dodaj(u);
            currentUprawnienia = u;
        }

        /// <summary>Operatorzy z bazy konfiguracyjnej (ten sam serwer co Erp.conn, baza BazaKonfiguracyjna).</summary>
        private static DataTable czytajOperatorowKonfiguracji()
        {
            // Copies the Erp.conn settings and changes only the database name, so the same server
            // and credentials settings are used.
            var cs = new DbConnectionStringBuilder { ConnectionString = Erp.conn.ConnectionString };
            cs["Initial Catalog"] = BazaKonfiguracyjna;
            var tabela = new DataTable();
            // The adapter opens and closes this separate connection itself during Fill.
            using (var polaczenie = new SqlConnection(cs.ConnectionString))
            using (var da = new SqlDataAdapter("SELECT Ope_OpeID, Ope_Kod, Ope_Nazwisko FROM CDN.Operatorzy ORDER BY Ope_Kod", polaczenie))
                da.Fill(tabela);
            return tabela;
        }

        private static void ustawOperatora(UprawnieniaRow u, DataRow o)
        {
            u.OperatorKod = Convert.ToString(o["Ope_Kod"]);
            // Convert.ToString turns a null surname into "".
            u.OperatorNazwa = Convert.ToString(o["Ope_Nazwisko"]);
        }

        public class UprawnieniaDataTable : TabelaTypowana<UprawnieniaRow> { }
        public class UprawnieniaRow : WierszTypowany
        {
            internal UprawnieniaRow(DataRowBuilder rb) : base(rb) { }
            public int UpS_Id { get => Pole<int>(); set => Ustaw(value); }
            public int UpS_OpId { get => Pole<int>(); set => Ustaw(value); }
            public int UpS_ProdId { get => Pole<int>(); set => Ustaw(value); }
            public string OperatorKod { get => Pole<string>(); set => Ustaw(value); }
            public string OperatorNazwa { get => Pole<string>(); set => Ustaw(value); }
            public string ProducentKod { get => Pole<string>(); set => Ustaw(value); }
            public DateTime Ups_DataWaznosci { get => Pole<DateTime>(); set => Ustaw(value); }
            public string UpS_Numer { get => Pole<string>(); set => Ustaw(value); }
        }

        public class OperatorzyDataTable : TabelaTypowana<OperatorzyRow>
        {
            /// <summary>
            /// The primary key on Id lets Rows.Find look up rows, and it rejects adding a second
            /// row with the same Id.
            /// </summary>
            public OperatorzyDataTable() { PrimaryKey = new[] { Columns["Id"] }; }
        }
        public class OperatorzyRow : WierszTypowany
        {
            internal OperatorzyRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Nazwa { get => Pole<string>(); set => Ustaw(value); }
        }

        public class ProducenciDataTable : TabelaTypowana<ProducenciRow>
        {
            public ProducenciDataTable() { PrimaryKey = new[] { Columns["Id"] }; }
        }
        public class ProducenciRow : WierszTypowany
        {
            internal ProducenciRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Kod { get => Pole<string>(); set => Ustaw(value); }
        }
    }
}
