using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsCrmTask (base of optimaEdi.dsCrmTaskOpt)
    public class dsCrmTask : ZbiorTypowany
    {
        public dsCrmTask() { }
        public ElementyDataTable Elementy { get; } = new ElementyDataTable();
        public TasksDataTable Tasks { get; } = new TasksDataTable();
        public class TasksDataTable : TabelaTypowana<TasksRow> { }
        /// <summary>Import zadania z wiersza źródła schematu (wołany przez Erp.uruchomSchemat).</summary>
        public dsSchematyImportu.ImportResoult importujWiersz(dsSchematyImportu.ImportSchematRow schemat, DataRow zrodlo) { throw new NotImplementedException("#11"); }
        public void getTaskElemMsSQLDB(dsSchematyImportu.ImportSchematRow schemat, int taskId) { throw new NotImplementedException("#11"); }
        public virtual dsSchematyImportu.ImportResoult saveToERP(TasksRow task, dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#11"); }

        public class TasksRow : WierszTypowany
        {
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
