/*
 * Copies a contractor's address fields from a header row onto a caller-supplied dynamic object,
 * binding property names at run time.
 */
using DokumentLibrary;
using DokumentLibrary.Ediband800;
using DokumentLibrary.Ediband850;
using DokumentLibrary.JakartaCargo;
using DokumentLibrary.SSCC;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using System;



using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace optimaEdi
{
    public partial class dsKsiOpt : dsKsi
    {
        private dynamic GetAdres(ref dynamic Adres, NaglowkiRow row)
        {
            // If any assignment throws, the rest are skipped silently, while fields already set
            // keep their values.
            try
            {
                Adres.NrLokalu = row.VaN_KntNrLokalu;
                Adres.NrDomu = row.VaN_KntNrDomu;
                Adres.Ulica = row.VaN_KntUlica;
                Adres.KodPocztowy = row.VaN_KntKodPocztowy;
                Adres.Kraj = row.VaN_KntNipKraj;
                Adres.Miasto = row.VaN_KntMiasto;
            }
            catch (Exception) { }
            // Returns the same object passed by reference.
            return Adres;
        }
    }
}
