using System;
using System.Windows.Forms;

namespace optimaEdi
{
    public class ProdukcjaForm : Form
    {
        public static void UruchomRozliczenieProdukcji(int przyjecieId) { throw new NotImplementedException("#15"); }
    }
}
