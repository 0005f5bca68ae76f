/*
 * One outcome of a schema run: the schema, the object, "OK" or "BŁĄD" with Error 0 or 1, and Info.
 */
namespace DokumentLibraryCore
{
    // results
    public class ResultLine
    {
        public int SchemaId { get; set; }
        public string SchemaName { get; set; }
        public int ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Resoult { get; set; }
        public int Error { get; set; }
        public string Info { get; set; }
    }
}
