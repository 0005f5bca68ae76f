// Przestrzenie nazw i klasy, które pliki importują lub po których dziedziczą, a z których nie używają żadnego członka.
namespace DokumentLibrary.ListaDokumentowCDN { }
namespace DokumentLibrary.ListaDokumentowNexo { }
namespace DokumentLibrary.Ediband800 { }
namespace DokumentLibrary.Ediband850 { }
namespace DokumentLibrary.JakartaCargo { }
namespace DokumentLibrary.SSCC { }
namespace DokumentLibraryCore.DAO { }
namespace DokumentLibraryCore.Delegaty { }
namespace optimaEdi.dsOptimaTableAdapters { }
namespace DokumentLibrary.Slowniki { public class SlownikVatEU { } }
namespace DokumentLibraryCore { public class dsKsi2 : System.Data.DataSet { } [System.Serializable] public class dsPlanner2 : System.Data.DataSet { } }
