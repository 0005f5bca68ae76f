/*
 * Runs feature import schema 3, which copies ApiFeatures rows into ERP attribute tables by object
 * type. It runs once from the command line and once per object id through uruchomSchemat.
 */
using System.Linq;
using DokumentLibrary;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    [Collection(ErpZastepczy.Kolekcja)]
    public class SchematyTests
    {
        /// <summary>
        /// Feature 1 (type 3) lands as a customer attribute and feature 2 (type 4) as a goods
        /// attribute. PostQuery writes ErpId back, so the "ErpId = 0" condition excludes rows that
        /// were already sent.
        /// </summary>
        const string Cechy = "INSERT INTO dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_ImpNagQuery, Isc_ImpNagCond, Isc_PostQuery) VALUES (3, 'Cechy', 8, "
            + "'SELECT Id, ObiektTyp, DefId, ObiektId, Wartosc FROM dbo.ApiFeatures', 'ErpId = 0', 'UPDATE dbo.ApiFeatures SET ErpId = @ErpId, SyncInfo = @Numer WHERE Id = @Id');"
            + "INSERT INTO dbo.ApiFeatures (ObiektTyp, DefId, ObiektId, Wartosc) VALUES (3, 7, 21, 'zielony'), (4, 8, 5, 'duży')";


        [Fact]
        public void SchematCechZLiniiPolecenZapisujeWartosciWBazieErp()
        {
            using (new ErpZastepczy())
            {
                Sql(Cechy);
                dsSchematyImportu.Odswiez(null);

                Program.Main(new[] { "SCHEMAT", "3,999" });

                Assert.Equal("zielony", Sql("SELECT KnA_WartoscTxt FROM CDN.KntAtrybuty WHERE KnA_DeAId = 7 AND KnA_PodmiotId = 21"));
                Assert.Equal("duży", Sql("SELECT TwA_WartoscTxt FROM CDN.TwrAtrybuty WHERE TwA_DeAId = 8 AND TwA_TwrId = 5"));
                // No row left with ErpId 0 means PostQuery ran for both features.
                Assert.Equal(0, Sql("SELECT COUNT(*) FROM dbo.ApiFeatures WHERE ErpId = 0"));
            }
        }

        [Fact]
        public void SchematZIdObiektuPrzenosiTylkoTenWiersz()
        {
            using (new ErpZastepczy())
            {
                // Appends feature 3 with object type 5, which ends in an error instead of an
                // attribute row.
                Sql(Cechy + ", (5, 9, 1, 'bez rodzaju')");
                dsSchematyImportu.Odswiez(null);
                Erp.ERP.ResultsList = Erp.ERP.GetResoultObject();

                Erp.ERP.uruchomSchemat(dsSchematyImportu.getSchemat(3), new dokForm(), new ImportZdalnyForm(), false, false, true, true, "", 2);
                // The last argument picks one feature id. Feature 2 is written as a goods
                // attribute, feature 3 fails, and feature 1 is left alone, so no customer
                // attribute appears.
                Erp.ERP.uruchomSchemat(dsSchematyImportu.getSchemat(3), null, null, false, false, true, true, "", 3);

                Assert.Equal(new[] { 2, 3 }, Erp.ERP.ResultsList.Results.Select(r => r.ObjectId));
                Assert.Equal(new[] { 0, 1 }, Erp.ERP.ResultsList.Results.Select(r => r.Error));
                Assert.Equal(1, Sql("SELECT COUNT(*) FROM CDN.TwrAtrybuty"));
                Assert.Equal(0, Sql("SELECT COUNT(*) FROM CDN.KntAtrybuty"));
            }
        }
    }
}
