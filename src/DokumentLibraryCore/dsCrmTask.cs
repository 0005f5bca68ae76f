/*
 * Base for importing one CRM task at a time. importujWiersz copies a source row into the
 * single-row Tasks table and hands it to the subclass's saveToERP. On success it writes the ERP id
 * and document number back to dbo.ApiCrmTasks. getTaskElemMsSQLDB separately refills Elementy from
 * the schema's element query. The ZbiorTypowany constructor finds both tables through reflection
 * over the public properties and adds them to Tables.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // dsCrmTask (base of optimaEdi.dsCrmTaskOpt)
    public abstract class dsCrmTask : ZbiorTypowany
    {
        protected dsCrmTask() { }
        /// <summary>
        /// Auto-property initializers run before the base constructor, so both tables already exist
        /// when ZbiorTypowany scans the properties.
        /// </summary>
        public ElementyDataTable Elementy { get; } = new ElementyDataTable();
        public TasksDataTable Tasks { get; } = new TasksDataTable();
        public class TasksDataTable : TabelaTypowana<TasksRow> { }
        /// <summary>
        /// Import zadania z wiersza źródła schematu (wołany przez Erp.uruchomSchemat): wiersz do Tasks, zapis w ERP
        /// (saveToERP), a po sukcesie w dbo.ApiCrmTasks bazy integracyjnej ErpId i SyncInfo = "Optima: " + numer.
        /// </summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo)
        {
            // Clear removes rows but keeps columns, so a DeviceErpId column added on an earlier
            // call stays in place; the Contains check stops a second Add from throwing.
            Tasks.Clear();
            // kolumna opcjonalna (bez właściwości), czytana przez ((DataRow)task)["DeviceErpId"]
            if (zrodlo.Table.Columns.Contains("DeviceErpId") && !Tasks.Columns.Contains("DeviceErpId"))
                Tasks.Columns.Add("DeviceErpId", typeof(int));
            // Copies only the columns present in the source, matching names without regard to
            // case, and skips DBNull. A missing or NULL value therefore reads back as 0, an empty
            // string or DateTime.MinValue.
            TasksRow task = Tasks.Wczytaj(zrodlo);
            dsSchematyImportu.ImportResoult wynik = saveToERP(task, schemat);
            // Any other result, including null, skips the write-back and is returned unchanged.
            if (wynik != null && wynik.ErrStatus == 0 && wynik.Id != 0)
            {
                // Falls back to Erp.conn when remoteConn is null; the command does not open the
                // connection, so it must already be open.
                using (var cmd = new SqlCommand("UPDATE dbo.ApiCrmTasks SET ErpId = @ErpId, SyncInfo = @SyncInfo WHERE Id = @Id", Erp.remoteConn ?? Erp.conn))
                {
                    cmd.Parameters.AddWithValue("@ErpId", wynik.Id);
                    cmd.Parameters.AddWithValue("@SyncInfo", "Optima: " + wynik.Numer);
                    // If the source row had no Id column, task.Id reads 0 and the update targets
                    // rows with Id 0.
                    cmd.Parameters.AddWithValue("@Id", task.Id);
                    cmd.ExecuteNonQuery();
                }
            }
            return wynik;
        }

        /// <summary>
        /// Elementy zadania taskId z bazy integracyjnej: Isc_ImpElemQuery + " where " + Isc_ImpElemCond z parametrem
        /// @Id = taskId (kolumny Name, Quantity, FieldName); zastępują poprzednią zawartość Elementy.
        /// </summary>
        public void getTaskElemMsSQLDB(dsSchematyImportu.ImportSchematRow schemat, int taskId)
        {
            // Cleared first so that repeated calls for different tasks do not accumulate elements.
            Elementy.Clear();
            foreach (DataRow r in schemat.CzytajElementy(taskId).Rows) Elementy.Wczytaj(r);
        }

        /// <summary>Zapis zadania w ERP; wynik z Id != 0 = sukces, null albo ErrStatus != 0 = błąd.</summary>
        public abstract dsSchematyImportu.ImportResoult saveToERP(TasksRow task, dsSchematyImportu.ImportSchematRow schemat);

        public class TasksRow : WierszTypowany
        {
            /// <summary>
            /// The constructor is non-public, so rows come only from NewRowFromBuilder, which
            /// creates them through reflection with NonPublic binding.
            /// </summary>
            internal TasksRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public int CategoryId { get => Pole<int>(); set => Ustaw(value); }
            public string Category { get => Pole<string>(); set => Ustaw(value); }
            public int Number { get => Pole<int>(); set => Ustaw(value); }
            public string NumberString { get => Pole<string>(); set => Ustaw(value); }
            public string Title { get => Pole<string>(); set => Ustaw(value); }
            public string Description { get => Pole<string>(); set => Ustaw(value); }
            public int OwnerId { get => Pole<int>(); set => Ustaw(value); }
            public int VendorId { get => Pole<int>(); set => Ustaw(value); }
            public int CustErpId { get => Pole<int>(); set => Ustaw(value); }
            public int CustId { get => Pole<int>(); set => Ustaw(value); }
            public int DeviceId { get => Pole<int>(); set => Ustaw(value); }
            public DateTime PlanDateFrom { get => Pole<DateTime>(); set => Ustaw(value); }
        }
        public class ElementyRow : WierszTypowany
        {
            internal ElementyRow(DataRowBuilder rb) : base(rb) { }
            public string Name { get => Pole<string>(); set => Ustaw(value); }
            public decimal Quantity { get => Pole<decimal>(); set => Ustaw(value); }
            public string FieldName { get => Pole<string>(); set => Ustaw(value); }
        }
        public class ElementyDataTable : TabelaTypowana<ElementyRow> { }
    }
}
