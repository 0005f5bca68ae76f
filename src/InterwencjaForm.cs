/*
 * Shows ERP service orders with client and device in the upper grid, and their activities and
 * parts in the lower grid. Both queries share one condition template selecting either a single
 * order by id or, when the id is 0, the orders listed for the selection GUID. All items are loaded
 * once, and changing the selected order only changes the lower grid's row filter.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using DokumentLibraryCore;

namespace optimaEdi
{
    /// <summary>Podgląd zleceń serwisowych z bazy ERP: klient, urządzenie, czynności i części.</summary>
    public partial class InterwencjaForm : Form
    {
        // jedno zlecenie (@id <> 0) albo zlecenia zaznaczenia @g z cdn.RptZaznaczenia2
        const string Warunek = "((@id <> 0 AND {0} = @id) OR (@id = 0 AND {0} IN (SELECT RPZ2_GIDNumer FROM cdn.RptZaznaczenia2 WHERE RpZ2_GUID = @g)))";

        readonly DataTable zlecenia = new DataTable("Zlecenia");
        readonly DataTable pozycje = new DataTable("Pozycje");

        public InterwencjaForm()
        {
            InitializeComponent();
        }

        public static void InterwencjaWyswietl(int zlcId, string znaczenia)
        {
            using (var form = new InterwencjaForm())
            {
                // A null selection becomes "", so @g always carries a value.
                form.Wczytaj(zlcId, znaczenia ?? "");
                form.ShowDialog();
            }
        }

        void Wczytaj(int zlcId, string zaznaczenia)
        {
            Czytaj(zlecenia, "SELECT z.SrZ_SrZId AS Id, z.SrZ_NumerPelny AS Numer, z.SrZ_DataDok AS Data, k.Knt_Kod AS Klient, "
                + "k.Knt_Nazwa1 AS Nazwa, k.Knt_Telefon AS Telefon, u.SrU_Nazwa AS Urzadzenie, z.SrZ_Opis AS Opis "
                + "FROM CDN.SrsZlecenia z LEFT JOIN CDN.Kontrahenci k ON k.Knt_KntId = z.SrZ_PodmiotId "
                + "LEFT JOIN CDN.SrsUrzadzenia u ON u.SrU_SrUId = z.SrZ_SrUId WHERE " + string.Format(Warunek, "z.SrZ_SrZId")
                + " ORDER BY z.SrZ_SrZId", zlcId, zaznaczenia);
            // The UNION ALL returns activities and parts with the same columns. Rodzaj labels each
            // row, and Zlecenie is the column the filter matches.
            Czytaj(pozycje, "SELECT y.SrY_SrZId AS Zlecenie, 'Czynność' AS Rodzaj, t.Twr_Kod AS Kod, t.Twr_Nazwa AS Nazwa, y.SrY_Ilosc AS Ilosc "
                + "FROM CDN.SrsCzynnosci y JOIN CDN.Towary t ON t.Twr_TwrId = y.SrY_TwrId WHERE " + string.Format(Warunek, "y.SrY_SrZId")
                + " UNION ALL SELECT c.SrC_SrZId AS Zlecenie, 'Część' AS Rodzaj, t.Twr_Kod AS Kod, t.Twr_Nazwa AS Nazwa, c.SrC_Ilosc AS Ilosc "
                + "FROM CDN.SrsCzesci c JOIN CDN.Towary t ON t.Twr_TwrId = c.SrC_TwrId WHERE " + string.Format(Warunek, "c.SrC_SrZId"), zlcId, zaznaczenia);
            Log.LogAdd("InterwencjaForm: zlecen " + zlecenia.Rows.Count + ", pozycji " + pozycje.Rows.Count, 3);
            dgvZlecenia.DataSource = zlecenia;
            // Bound through DefaultView so the RowFilter set in PokazPozycje applies to this grid.
            dgvPozycje.DataSource = pozycje.DefaultView;
            // Applies the filter once after binding, because the grid may already have a current
            // row before any selection-change event fires.
            PokazPozycje();
        }

        static void Czytaj(DataTable tabela, string sql, int zlcId, string zaznaczenia)
        {
            // Uses Erp.conn as it is. The adapter opens a closed connection for the fill and
            // closes it again.
            using (var da = new SqlDataAdapter(sql, Erp.conn))
            {
                da.SelectCommand.Parameters.AddWithValue("@id", zlcId);
                da.SelectCommand.Parameters.AddWithValue("@g", zaznaczenia);
                da.Fill(tabela);
            }
        }

        void PokazPozycje()
        {
            DataRowView wiersz = dgvZlecenia.CurrentRow?.DataBoundItem as DataRowView;
            // With no current row the filter is empty and every item shows. Example: the selected
            // order with Id 42 gives "Zlecenie = 42".
            pozycje.DefaultView.RowFilter = wiersz == null ? "" : "Zlecenie = " + wiersz["Id"];
        }

        private void dgvZlecenia_SelectionChanged(object sender, EventArgs e) => PokazPozycje();
    }
}
