/*
 * Describes an order coming from an outside system: its lines, the Nabywca and Dostawa addresses,
 * the currency, a Pobranie flag, the foreign number and id, the pickup point, notes and named
 * free-form options.
 */
using System.Collections.Generic;

namespace DokumentLibraryCore.Integracje
{
    public class ZamowienieZewnetrzne
    {
        public List<PozycjaZamowieniaZewnetrznego> Pozycje { get; set; }
        public AdresZewnetrzny Nabywca { get; set; }
        public AdresZewnetrzny Dostawa { get; set; }
        public Dictionary<string, string> Opcje { get; set; }
        public string Waluta { get; set; }
        public bool Pobranie { get; set; }
        public string NumerObcy { get; set; }
        public string System { get; set; }
        public string ZewnetrznyId { get; set; }
        public string PunktOdbioru { get; set; }
        public string Uwagi { get; set; }
    }
}
