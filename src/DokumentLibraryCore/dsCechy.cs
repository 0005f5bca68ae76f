/*
 * Holds object attribute values as typed rows, each tying an object type and object id to a
 * definition id and a text value. The base save hook returns null, so nothing reaches the ERP
 * unless a derived class overrides it.
 */
using System.Data;

namespace DokumentLibraryCore
{
    // dsCechy
    public class dsCechy : ZbiorTypowany
    {
        public CechyDataTable Cechy { get; } = new CechyDataTable();

        /// <summary>Zapisuje wartość cechy obiektu w ERP (nadpisuje dsCechyOpt).</summary>
        public virtual dsSchematyImportu.ImportResoult saveCechaToErp(dsSchematyImportu.ImportSchematRow schemat, CechyRow crow) => null;

        public class CechyDataTable : TabelaTypowana<CechyRow> { }
        public class CechyRow : WierszTypowany
        {
            internal CechyRow(DataRowBuilder rb) : base(rb) { }
            public int ObiektTyp { get => Pole<int>(); set => Ustaw(value); }
            public int DefId { get => Pole<int>(); set => Ustaw(value); }
            public int ObiektId { get => Pole<int>(); set => Ustaw(value); }
            public string Wartosc { get => Pole<string>(); set => Ustaw(value); }
        }
    }
}
