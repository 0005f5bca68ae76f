using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsKsiOpt : DokumentLibraryCore.dsKsi
    {
        /// <summary>
        /// Typed as object, so any use must cast to the session type.
        /// </summary>
        object Sesja;
    }

}
