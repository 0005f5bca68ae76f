/*
 * Settable holder for two ids, an object type and a queue flag.
 */
using DokumentLibraryCore;

namespace optimaEdi
{
    public class SchemaInfo
    {
        public int SchemaId { get; set; }
        public int ObjectId { get; set; }
        public int ObjectType { get; set; }
        public bool AddToQueue { get; set; }

        public SchemaInfo()
        {
        }
    }
}
