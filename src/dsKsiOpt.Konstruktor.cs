/*
 * Gives the partial dsKsiOpt class, derived from dsKsi, a public parameterless constructor.
 */
using DokumentLibraryCore;
using Microsoft.CSharp.RuntimeBinder;
using optimaEdi.Properties;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace optimaEdi
{
    public partial class dsKsiOpt : DokumentLibraryCore.dsKsi
    {
        /// <summary>
        /// Adds no setup of its own; only the implicit base constructor runs.
        /// </summary>
        public dsKsiOpt()
        {
        }
    }
}
