// Stand-in for the ERP host program (not the ERP itself): classes of the ProgIDs whose members the code reaches by
// reflection (Type.InvokeMember in SetPropR/Prop, dsCrmTaskOpt.5.cs), as real properties over the object's values.
namespace ErpHost
{
    /// <summary>CDN.DokumentyHaMag: a trade/warehouse document (CDN.TraNag).</summary>
    public class DokumentHaMag : ObiektErp
    {
        public object Bufor { get => Pobierz(); set => Ustaw(value); }
        public object ZlecenieId { get => Pobierz(); set => Ustaw(value); }
        public object Serwisowy { get => Pobierz(); set => Ustaw(value); }
        public object MagazynZrodlowyID { get => Pobierz(); set => Ustaw(value); }

        /// <summary>The warehouse object; setting it sets MagazynZrodlowyID as well.</summary>
        public object MagazynZrodlowy
        {
            get => Pobierz();
            set
            {
                Ustaw(value);
                if (value is ObiektErp magazyn) Ustaw(magazyn.Id, nameof(MagazynZrodlowyID));
            }
        }
    }

    /// <summary>An element of CDN.DokumentyHaMag (CDN.TraElem).</summary>
    public class ElementHaMag : ObiektErp
    {
        public object Stawka { get => Pobierz(); set => Ustaw(value); }
        public object MagID { get => Pobierz(); set => Ustaw(value); }

        /// <summary>As in the ERP, the product code sets the product: TowarID from CDN.Towary (an unknown code fails).</summary>
        public object TowarKod
        {
            get => Pobierz();
            set
            {
                object id = Sesja.Skalar("SELECT Twr_TwrId FROM CDN.Towary WHERE Twr_Kod = @p0", value);
                if (id == null) throw new System.ArgumentException("Nie znaleziono towaru o kodzie '" + value + "'");
                Ustaw(value);
                Ustaw(System.Convert.ToInt32(id), "TowarID");
            }
        }
    }
}
