using System;
using System.Collections;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    // typed DataSets (designer-generated in the original)
    public class dsPlanowanie : ZbiorTypowany
    {
        public dsPlanowanie() { }
        public DateTime pierwszyDzien;
        public DateTime ostatniDzien;
        public Hashtable Towary;          // keys: string item name; values: Hashtable(day string -> decimal)
        public int KntId;
        public object KntGr;              // compared with ComboBox.SelectedValue (object) via !=
        public int MagId;
        public object GrpProd;            // compared with ComboBox.SelectedValue (object) via !=
        public void agregujInfo(int kntId, string kntGrupa, int magId, string grupaProd) { throw new NotImplementedException("#13"); }
        public void getNagFromDataBase(SqlConnection conn, DateTime odDaty) { throw new NotImplementedException("#13"); }
        // DataMember names bound in PlanForm.Designer.cs: PozycjePlanu, Kontrahenci, KntGrupa, Magazyny, GrupaProd
    }
}
