using System;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace DokumentLibraryCore
{
    [Serializable()]
    public partial class dsPlanner : DokumentLibraryCore.dsPlanner2
    {
    }
}
