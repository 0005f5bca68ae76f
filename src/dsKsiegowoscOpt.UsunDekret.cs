/*
 * Deletes records matching the given id and a buffer flag of 1 through a late-bound session
 * object, then saves and logs any save failure.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;


namespace optimaEdi
{
    public partial class dsKsiegowoscOpt:DokumentLibrary.dsKsiegowosc
    {
        public override void usunDekretOptima(int Id)
        {
            // A session is created only when none is held and a login exists.
            if (Sesja == null && Program.ERP.Login != null)
            {
                Sesja = Program.ERP.Login.CreateSession();
            }

            dynamic dekrety = Sesja.CreateObject("CDN.Dekrety", null);
            // An id of 42 gives the filter "DeN_DeNId =42 and DeN_Bufor = 1".
            dekrety.Delete("DeN_DeNId =" + Id.ToString() + " and DeN_Bufor = 1");

            try
            {
                Sesja.Save();
            }
            catch (Exception e)
            {
                // A save failure is logged with the id and not rethrown, so callers see no error.
                DokumentLibraryCore.Log.LogAdd("Błąd podczas usuwania dokumentu id:" + Id.ToString(),0,"",0);
            }

        }
    }

  
}
