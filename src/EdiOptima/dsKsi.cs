using DokumentLibraryCore;
using Microsoft.CSharp.RuntimeBinder;
using optimaEdi.Properties;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EdiOptima
{
    public partial class dsKsi : DokumentLibraryCore.dsKsi2
    {
    }
}
