/*
 * Runs import schemas as a chain. Each step looks up the schema row and passes it to
 * Erp.uruchomSchemat with new forms and the caller's flags, then recurses into the next schema
 * named by that schema's parameter.
 */
using DokumentLibraryCore;

namespace DokumentLibrary
{
    public static class UruchomSchemat
    {
        /// <summary>
        /// Uruchamia schemat o podanym id, a po nim schemat z parametru UruchomSchemat=id (Isc_Parm1/Isc_Parm2), jeśli jest.
        /// </summary>
        public static void FunkcjaUruchomSchemat(int schematId, bool pokazListe, bool pokazDokument, bool loguj, bool zapiszWynik)
        {
            dsSchematyImportu.ImportSchematRow schemat = dsSchematyImportu.getSchemat(schematId);
            if (schemat == null) return;
            Erp.ERP.uruchomSchemat(schemat, new dokForm(), new ImportZdalnyForm(), pokazListe, pokazDokument, loguj, zapiszWynik);
            // The chain stops when the parameter is missing, not a number, 0 or the schema's own
            // id.
            if (int.TryParse(optimaEdi.dsCrmTaskOpt.ParametrSchematu(schemat, "UruchomSchemat"), out int nastepny) && nastepny != 0 && nastepny != schematId)
                FunkcjaUruchomSchemat(nastepny, pokazListe, pokazDokument, loguj, zapiszWynik);
        }
    }
}
