using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // dsAttachment
    public class dsAttachment : ZbiorTypowany
    {
        public AttachmentsDataTable Attachments { get; } = new AttachmentsDataTable();
        public class AttachmentsDataTable : TabelaTypowana<AttachmentsRow> { }

        /// <summary>
        /// Treść pliku załącznika z bazy integracyjnej (Erp.remoteConn): pierwsza kolumna pierwszego wiersza
        /// zapytania schematu z parametrem @Id; null, gdy nie ma wiersza albo pliku.
        /// </summary>
        public byte[] GetFileFromDB(string query, int id)
        {
            using (var cmd = new SqlCommand(query, Erp.remoteConn))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                return cmd.ExecuteScalar() as byte[];
            }
        }

        /// <summary>Zapisuje załącznik w ERP (nadpisuje dsAttachmentOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveAttachmentToErp(dsSchematyImportu.ImportSchematRow schemat, AttachmentsRow crow) => null;
        public class AttachmentsRow : WierszTypowany
        {
            internal AttachmentsRow(DataRowBuilder rb) : base(rb) { }
            public int Id { get => Pole<int>(); set => Ustaw(value); }
            public string Name { get => Pole<string>(); set => Ustaw(value); }
            public int ParentId { get => Pole<int>(); set => Ustaw(value); }
        }
    }
}
