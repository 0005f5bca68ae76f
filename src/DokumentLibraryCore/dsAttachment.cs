using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- dsAttachment
    public class dsAttachment : ZbiorTypowany
    {
        public AttachmentsDataTable Attachments { get; } = new AttachmentsDataTable();
        public class AttachmentsDataTable : TabelaTypowana<AttachmentsRow> { }
        public byte[] GetFileFromDB(string query, int id) { throw new NotImplementedException("#17"); }
        public virtual dsSchematyImportu.ImportResoult saveAttachmentToErp(dsSchematyImportu.ImportSchematRow schemat, AttachmentsRow crow) { throw new NotImplementedException("#17"); }
        public class AttachmentsRow : WierszTypowany
        {
            internal AttachmentsRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Name { get => Pole<string>(); set => Ustaw(value); }
            public int ParentId { get => Pole<int>(); set => Ustaw(value); }
        }
    }
}
