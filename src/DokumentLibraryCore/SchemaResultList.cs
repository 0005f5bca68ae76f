/*
 * Wraps the ResultLine entries collected over schema runs.
 */
using System.Collections.Generic;

namespace DokumentLibraryCore
{
    public class SchemaResultList
    {
        public List<ResultLine> Results { get; set; }
    }
}
