/*
 * Saves the document to the ERP by passing the import schema's settings to saveToOptima, with a
 * fixed false flag and the schema's "CzekajNaSchemat" parameter.
 */
using System.Data.SqlClient;
using DokumentLibraryCore;
using optimaEdi.dsOptimaTableAdapters;

namespace optimaEdi
{
    public partial class dsDokumentOpt : dsDokument
    {
        /// <summary>
        /// The schema row's columns map to saveToOptima's arguments by position, so this argument
        /// order must match that method's parameter order.
        /// </summary>
        public override dsSchematyImportu.ImportResoult saveToERP(bool loguj, dsSchematyImportu.ImportSchematRow schemat) =>
            saveToOptima(loguj, schemat.Isc_ImpRodzaj, schemat.Isc_ImpTyp, schemat.Isc_ImpKnt, schemat.Isc_ImpMag, schemat.Isc_ImpDDF, schemat.Isc_ImpDokCheckIn, schemat.Isc_ImpFpId, false, dsCrmTaskOpt.ParametrSchematu(schemat, "CzekajNaSchemat"));
    }
}
