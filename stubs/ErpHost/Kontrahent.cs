// Stand-in for the ERP host program (not the ERP itself): the contractor (ProgID CDN.Kontrahenci, CDN.Kontrahenci) and
// its tax number object, whose UstawNIP the code calls.
namespace ErpHost
{
    public class Kontrahent : ObiektErp
    {
        NumerNip numerNip;

        /// <summary>The tax number of the contractor: UstawNIP(prefix, number, type) sets its NIP columns.</summary>
        public object NumerNIP => numerNip ?? (numerNip = new NumerNip(this));

        public class NumerNip
        {
            readonly Kontrahent kontrahent;
            internal NumerNip(Kontrahent kontrahent) { this.kontrahent = kontrahent; }

            /// <summary>The number without dashes becomes the contractor's NIP, the prefix its NipKraj.</summary>
            public void UstawNIP(string kraj, string nip, int typ)
            {
                kontrahent.UstawWartosc("NIP", (nip ?? "").Replace("-", ""));
                kontrahent.UstawWartosc("NipKraj", kraj);
            }
        }
    }
}
