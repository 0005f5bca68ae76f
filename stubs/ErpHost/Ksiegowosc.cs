// Stand-in for the ERP host program (not the ERP itself): accounting objects whose save the ERP checks.
using System;
using System.Runtime.InteropServices;

namespace ErpHost
{
    /// <summary>CDN.Dekrety: a decree (CDN.DekretyNag); as in the ERP, a decree without a journal is not stored.</summary>
    public class Dekret : ObiektErp
    {
        protected internal override void PrzedZapisem()
        {
            if (Convert.ToInt32(Wartosc("DziID") ?? 0) == 0)
                throw new COMException("Dekret " + Wartosc("IdentKsieg") + ": nie wybrano dziennika");
        }
    }
}
