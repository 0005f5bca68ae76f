using System.Data.SqlClient;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsKsiOpt : DokumentLibraryCore.dsKsi
    {
    }

}
