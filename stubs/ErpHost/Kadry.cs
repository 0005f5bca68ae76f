// Stand-in for the ERP host program (not the ERP itself): the objects of business trips and payroll with the members
// the code calls on them (registered in ErpHost.cs).
using System;

namespace ErpHost
{
    /// <summary>CDN.Delegacje: AktualizujDelegacje() sums the items' costs and the advances linked to them.</summary>
    public class Delegacja : ObiektErp
    {
        public void AktualizujDelegacje()
        {
            decimal koszty = 0, zaliczki = 0;
            foreach (ObiektErp element in (KolekcjaErp)Wartosc("Elementy"))
            {
                koszty += Kwota(element.Wartosc("DietyKwota")) + Kwota(element.Wartosc("RazemWydatkiNoclegi"));
                foreach (ObiektErp zaliczka in (KolekcjaErp)element.Wartosc("Zaliczki"))
                {
                    object zapis = zaliczka.Wartosc("ZapisKB");
                    zaliczki += zapis is ObiektErp z ? Kwota(z.Wartosc("Kwota"))
                        : zapis == null ? 0 : Kwota(Sesja.Skalar("SELECT BZp_Kwota FROM CDN.BnkZapisy WHERE BZp_BZpID = @p0", zapis));
                }
            }
            UstawWartosc("RazemKoszty", koszty);
            UstawWartosc("RazemZaliczki", zaliczki);
            UstawWartosc("DoWyplaty", koszty - zaliczki);
        }

        static decimal Kwota(object v) => v == null ? 0 : Convert.ToDecimal(v);
    }

    /// <summary>An element of a payout (CDNWyplaty.Wyplaty.Elementy): its ID is the key with the element's type (ID.Typ)
    /// and converts to the key.</summary>
    public class ElementWyplaty : ObiektErp
    {
        public IdElementu ID => new IdElementu(Id, Convert.ToInt32(Wartosc("Typ") ?? 0));
    }

    public sealed class IdElementu
    {
        public int Id { get; }
        public int Typ { get; }
        public IdElementu(int id, int typ) { Id = id; Typ = typ; }
        public static implicit operator int(IdElementu id) => id.Id;
        public override string ToString() => Id.ToString();
    }
}
