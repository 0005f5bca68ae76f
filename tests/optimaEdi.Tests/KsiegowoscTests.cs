/*
 * Covers the accounting import: decrees and VAT entries from dbo.Api* tables into CDN, categories
 * and the 4ki setup derived from accounts, the procedure runner and the summary window. Baza
 * builds each test's base, a chart of accounts, journal ZAK and schemas 5 and 6, with schema 5's
 * Isc_Parm1 taken from paczka. It also empties the static error lists of dsKsiegowosc. Dekret
 * writes source decrees; tests then call Program.Main, OperacjeStarter, FormOperacje or
 * dsKsiegowoscOpt and inspect CDN tables, dbo.ImpElem and the error lists.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DokumentLibrary;
using DokumentLibraryCore;
using Microsoft.Data.SqlClient;
using Xunit;
using static optimaEdi.Tests.ErpZastepczy;

namespace optimaEdi.Tests
{
    /// <summary>Import dekretów i rejestrów VAT, kategorie i czwórki z kont, zestawienie księgowe (issue 7).</summary>
    [Collection(ErpZastepczy.Kolekcja)]
    public class KsiegowoscTests
    {
        // Świeże bazy: plan kont (401 z dwiema analitykami), dziennik ZAK, schematy 5 (dekrety) i 6 (VAT).
        static ErpZastepczy Baza(string paczka = "")
        {
            var erp = new ErpZastepczy();
            // Headless stays on for every test; only the resend test turns it off, and it restores
            // it.
            OptimaErp.Headless = true;
            Program.ERP.PolaczSql();
            // Account 401 is expected to get id 1, so 401-1 and 401-2 with Acc_ParId 1 are its two
            // sub-accounts; 201 and 402 have no parent.
            Sql("insert into CDN.Konta (Acc_Numer, Acc_Nazwa, Acc_ParId) values ('401', 'Zużycie', 0), ('401-1', 'Materiały', 1), "
                + "('401-2', 'Energia', 1), ('201', 'Rozrachunki', 0), ('402', 'Usługi', 0)");
            Sql("insert into CDN.Dzienniki (Dzi_Symbol) values ('ZAK')");
            // paczka fills Isc_Parm1 of the decree schema, empty by default; for the VAT schema
            // Isc_Parm1 is ZAKUP, used when an entry's register is empty.
            Sql("insert into dbo.ImportSchematy (Isc_Id, Isc_Name, Isc_Rodzaj, Isc_Parm1, Isc_ImpNagQuery, Isc_ImpElemQuery) values "
                + "(5, 'Dekrety', 5, @p0, 'select * from dbo.ApiDekretyNag', 'select * from dbo.ApiDekretyElem'), "
                + "(6, 'Rejestry VAT', 6, 'ZAKUP', 'select * from dbo.ApiRejestryVatNag', 'select * from dbo.ApiRejestryVatElem')", paczka);
            dsSchematyImportu.Odswiez(null);
            // bledy and bledyNumery are static and outlive a test, so they are emptied before
            // assertions read them.
            dsKsiegowosc.bledy.Clear();
            dsKsiegowosc.bledyNumery.Clear();
            return erp;
        }


        static int Ile(string sql, params object[] p) => Convert.ToInt32(Sql(sql, p));

        /// <summary>
        /// Converts the amount of the first matching element to int, so it suits decrees with one
        /// element, like the 100 or 111 ones in the resend test.
        /// </summary>
        static int Kwota(string ident) => Ile("select e.DeE_Kwota from CDN.DekretyElem e join CDN.DekretyNag n on n.DeN_DeNId = e.DeE_DeNId where n.DeN_IdentKsieg = @p0", ident);

        // Dekret źródła; każda pozycja: kwota na Wn 401-1 / Ma 201 (z walutą, gdy podana).
        static int Dekret(string ident, string data, string dziennik = "ZAK", params decimal[] kwoty)
        {
            // DeN_Dokument and DeN_IdentKsieg both take ident and the three dates take data;
            // SCOPE_IDENTITY in the same batch returns the new header id.
            int id = Convert.ToInt32(Sql("insert into dbo.ApiDekretyNag (DeN_Dziennik, DeN_DataDok, DeN_DataOpe, DeN_DataWys, DeN_Dokument, DeN_IdentKsieg) "
                + "values (@p0, @p1, @p1, @p1, @p2, @p2); select SCOPE_IDENTITY()", dziennik, DateTime.Parse(data), ident));
            // Each amount becomes one element Wn 401-1 / Ma 201; with no amounts the header has no
            // elements, as for PK/PUSTY.
            foreach (decimal k in kwoty)
                Sql("insert into dbo.ApiDekretyElem (DeE_DeNId, DeE_KontoWn, DeE_KontoMa, DeE_Kwota) values (@p0, '401-1', '201', @p1)", id, k);
            return id;
        }

        [Fact]
        public void DekretyPorcjamiTrafiajaDoBuforaERPZDziennikiemImportu()
        {
            using (Baza("2"))
            {
                Dekret("PK/1", "2026-01-05", "ZAK", 100m);
                Dekret("PK/2", "2026-01-06", "ZAK", 10m, 20m);
                Dekret("PK/3", "2026-01-07", "ZAK", 30m);
                Dekret("PK/PUSTY", "2026-01-08");

                Program.Main(new[] { "DEKRETY" });

                // Three decrees with elements land in the buffer; the empty PK/PUSTY is not
                // created, yet four ImpElem rows with ImE_Rodzaj 0 and ImE_Stan 0 are expected,
                // matching the four source decrees.
                Assert.Equal(3, Ile("select count(*) from CDN.DekretyNag where DeN_Bufor = 1"));
                Assert.Equal(0, Ile("select count(*) from CDN.DekretyNag where DeN_IdentKsieg = 'PK/PUSTY'"));
                Assert.Equal(2, Ile("select count(*) from CDN.DekretyElem e join CDN.DekretyNag n on n.DeN_DeNId = e.DeE_DeNId where n.DeN_IdentKsieg = 'PK/2'"));
                Assert.Equal(4, Ile("select count(*) from dbo.ImpElem where ImE_Rodzaj = 0 and ImE_Stan = 0"));
                Assert.Empty(dsKsiegowosc.bledyNumery);
            }
        }

        [Fact]
        public void DekretWalutowyMaWaluteKursIKwoteWalutowa()
        {
            using (Baza())
            {
                int id = Dekret("PK/EUR", "2026-01-05", "ZAK");
                // 430 in the base currency is 100 EUR at rate 4.3; the rate is expected as KursL
                // 4.3 over KursM 1.
                Sql("insert into dbo.ApiDekretyElem (DeE_DeNId, DeE_KontoWn, DeE_KontoMa, DeE_Kwota, DeE_Waluta, DeE_KwotaWal, DeE_KursWal) "
                    + "values (@p0, '401-1', '201', 430, 'EUR', 100, 4.3)", id);

                OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.Dekrety);

                Assert.Equal(1, Ile("select count(*) from CDN.DekretyElem e join CDN.WalNazwy w on w.WNa_WNaId = e.DeE_WNaId "
                    + "where w.WNa_Symbol = 'EUR' and e.DeE_Kwota = 430 and e.DeE_KwotaWal = 100 and e.DeE_KursL = 4.3 and e.DeE_KursM = 1"));
            }
        }

        [Fact]
        public void RejestryVatZKontrahentemPoNipIBezPowtorzenia()
        {
            using (Baza())
            {
                Sql("insert into CDN.Kontrahenci (Knt_Kod, Knt_NIP, Knt_Nieaktywny) values ('ABC', '5260001246', 0)");
                // Zapis z błędnym miesiącem deklaracji nie zostaje w sesji; pusty rejestr = rejestr domyślny schematu (Isc_Parm1).
                Sql("insert into dbo.ApiRejestryVatNag (VaN_Rejestr, VaN_Dokument, VaN_IdentKsieg, VaN_KntNip, VaN_DeklRokMies, VaN_DataWys, VaN_DataZap, VaN_DataOpe) "
                    + "values ('ZAKUP', 'FV/0', 'FV/0', '5260001246', 202613, @p0, @p0, @p0), ('', 'FV/1', 'FV/1', '5260001246', 202601, @p0, @p0, @p0)", new DateTime(2026, 1, 10));
                // VaT_VaNID 2 points both rates at FV/1, the second source header; FV/1 is
                // expected to match ABC by NIP.
                Sql("insert into dbo.ApiRejestryVatElem (VaT_VaNID, VaT_Stawka, VaT_Netto, VaT_VAT) values (2, 23, 100, 23), (2, 8, 50, 4)");

                OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.RejestryVat);
                // The second run must not repeat anything: still one header and two rate rows.
                OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.RejestryVat);

                Assert.Equal(1, Ile("select count(*) from CDN.VatNag"));
                Assert.Equal(1, Ile("select count(*) from CDN.VatNag v join CDN.Kontrahenci k on k.Knt_KntId = v.VaN_PodID where k.Knt_Kod = 'ABC' and v.VaN_Dokument = 'FV/1' and v.VaN_Rejestr = 'ZAKUP'"));
                Assert.Equal(2, Ile("select count(*) from CDN.VatTab"));
            }
        }

        [Fact]
        public void PonownieWyslanyZastepujeNiezmienionyAOZmienionyWERPPyta()
        {
            using (Baza())
            {
                foreach (string d in new[] { "PK/A", "PK/B", "PK/C" }) Dekret(d, "2026-01-05", "ZAK", 100m);
                OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.Dekrety);
                // Moves TSMod an hour ahead for PK/B and PK/C, so those two look changed in ERP
                // after their import while PK/A does not.
                Sql("update CDN.DekretyNag set DeN_TSMod = @p0 where DeN_IdentKsieg <> 'PK/A'", DateTime.Now.AddHours(1));
                foreach (string d in new[] { "PK/A", "PK/B", "PK/C" }) Dekret(d, "2026-01-05", "ZAK", 111m);
                var pytania = new System.Collections.Generic.List<string>();
                // Runs on each Application.Idle: finds the visible question window, records its
                // question and clicks bTak for the first question and bNie for any later one.
                EventHandler odpowiedz = (s, e) =>
                {
                    var okno = Application.OpenForms.OfType<PowtornyImportPytanieForm>().FirstOrDefault(f => f.Visible);
                    if (okno == null) return;
                    pytania.Add(okno.Controls.Find("lPytanie", true)[0].Text);
                    ((Button)okno.Controls.Find(pytania.Count == 1 ? "bTak" : "bNie", true)[0]).PerformClick();
                };
                Application.Idle += odpowiedz;
                // Headless off lets the question windows show; the finally restores Headless and
                // detaches the handler even if the import throws, since both are shared with other
                // tests.
                OptimaErp.Headless = false;
                try { OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.Dekrety); }
                finally { OptimaErp.Headless = true; Application.Idle -= odpowiedz; }

                Assert.Equal(2, pytania.Count);
                Assert.Contains("PK/B", pytania[0]);
                Assert.Contains("PK/C", pytania[1]);
                // PK/A is replaced without a question, PK/B after Yes, PK/C kept after No: amounts
                // 111, 111, 100, and replacing leaves three headers, not six.
                Assert.Equal(new[] { 111, 111, 100 }, new[] { "PK/A", "PK/B", "PK/C" }.Select(Kwota));
                Assert.Equal(3, Ile("select count(*) from CDN.DekretyNag"));
                Assert.Equal(2, Ile("select count(*) from dbo.ImpElem where ImE_Stan = 2"));
                Assert.Equal(1, Ile("select count(*) from dbo.ImpElem where ImE_Stan = 1"));
            }
        }

        [Fact]
        public void BlednyDekretWBledachIPominietyDatyDoOstatniegoKsiegowaniaNieWyslane()
        {
            using (Baza("1"))
            {
                // A decree already out of the buffer and dated 2026-01-10 sets the cut-off:
                // PK/STARY on that same day is skipped, PK/DOBRY two days later goes through.
                Sql("insert into CDN.DekretyNag (DeN_IdentKsieg, DeN_DataOpe, DeN_Bufor) values ('ZAKSIEGOWANY', @p0, 0)", new DateTime(2026, 1, 10));
                Dekret("PK/STARY", "2026-01-10", "ZAK", 1m);
                // Journal BRAK is missing from CDN.Dzienniki, which Baza fills with ZAK only; this
                // decree is expected as the only entry in bledyNumery.
                Dekret("PK/ZLY", "2026-01-11", "BRAK", 2m);
                Dekret("PK/DOBRY", "2026-01-12", "ZAK", 3m);

                FormOperacje.ImportDekPorcjami();

                Assert.Equal(new object[] { "PK/ZLY - PK/ZLY" }, dsKsiegowosc.bledyNumery.ToArray());
                Assert.Equal(1, Ile("select count(*) from CDN.DekretyNag where DeN_IdentKsieg = 'PK/DOBRY'"));
                Assert.Equal(0, Ile("select count(*) from CDN.DekretyNag where DeN_IdentKsieg in ('PK/STARY', 'PK/ZLY')"));
            }
        }

        [Fact]
        public void SaveDekToOptimaWysylaTylkoDekretyZZakresuDat()
        {
            using (Baza())
            {
                Dekret("PK/GRUDZIEN", "2025-12-31", "ZAK", 1m);
                Dekret("PK/STYCZEN", "2026-01-15", "ZAK", 2m);
                Dekret("PK/LUTY", "2026-02-01", "ZAK", 3m);
                var ks = new dsKsiegowoscOpt();
                // The DekNag and DekElem tables are filled straight from the source tables, so the
                // schema queries play no part here.
                new SqlDataAdapter("select * from dbo.ApiDekretyNag", Erp.conn).Fill(ks.Tables["DekNag"]);
                new SqlDataAdapter("select * from dbo.ApiDekretyElem", Erp.conn).Fill(ks.Tables["DekElem"]);

                // The range 2026-01-01 to 2026-01-31 keeps PK/STYCZEN and drops 2025-12-31 and
                // 2026-02-01, checking both ends.
                ks.saveDekToOptima(1, 0, true, 0, "", "", new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), false);

                Assert.Equal("PK/STYCZEN", Sql("select group_concat(DeN_IdentKsieg) from CDN.DekretyNag"));
            }
        }

        [Fact]
        public void PaczkaZBlednymDekretemWyslanaPonownieAOstatniaPaczkaZapisana()
        {
            using (Baza("10"))
            {
                Dekret("PK/1", "2026-01-05", "ZAK", 1m);
                Dekret("PK/ZLY", "2026-01-06", "BRAK", 2m);
                Dekret("PK/3", "2026-01-07", "ZAK", 3m);
                var ks = new dsKsiegowoscOpt();

                ks.importujDekrety();
                // The second call must not add PK/1 or PK/3 again: two headers and two ImpElem
                // rows remain, and PK/ZLY is never saved.
                ks.importujDekrety();

                Assert.Equal("PK/1,PK/3", Sql("select group_concat(DeN_IdentKsieg) from CDN.DekretyNag"));
                Assert.Equal(2, Ile("select count(*) from dbo.ImpElem"));
            }
        }

        [Fact]
        public void RejestryVatBezSchematuIKategoriaOdrzuconaNieZatrzymujaNastepnych()
        {
            using (Baza())
            {
                Sql("insert into dbo.ApiRejestryVatNag (VaN_Rejestr, VaN_Dokument, VaN_IdentKsieg, VaN_DataWys, VaN_DataZap, VaN_DataOpe) values ('ZAKUP', 'FV/1', 'FV/1', @p0, @p0, @p0)", new DateTime(2026, 1, 10));
                var ks = new dsKsiegowoscOpt();
                // VatNag is filled directly from the source, bypassing schema 6, and FV/1 has no
                // NIP.
                new SqlDataAdapter("select * from dbo.ApiRejestryVatNag", Erp.conn).Fill(ks.VatNag);
                // Category 401-1 already exists under a unique index, so creating it again fails
                // inside dodajKategorieWgNumeru.
                Sql("create unique index KatKod on CDN.Kategorie (Kat_KodSzczegol); insert into CDN.Kategorie (Kat_KodSzczegol) values ('401-1')");

                ks.saveVatToOptima(1);
                ks.dodajKategorieWgNumeru("401", 1, 1, false);

                Assert.Equal(1, Ile("select count(*) from CDN.VatNag where VaN_Dokument = 'FV/1'"));
                // Despite that failure 401 and 401-2 are still expected.
                Assert.Equal(2, Ile("select count(*) from CDN.Kategorie where Kat_KodSzczegol in ('401', '401-2')"));
            }
        }

        [Fact]
        public void KategorieZKontaZDwiemaAnalitykami()
        {
            using (Baza())
            {
                // Account 401 and its two sub-accounts give three categories with general code
                // 401; the two for 401-1 and 401-2 are at level 2 with their own account as Wn
                // segment.
                new dsKsiegowoscOpt().dodajKategorieWgNumeru("401", 1, 1, false);

                Assert.Equal("401,401-1,401-2", Sql("select group_concat(Kat_KodSzczegol) from CDN.Kategorie where Kat_KodOgolny = '401'"));
                Assert.Equal(2, Ile("select count(*) from CDN.Kategorie where Kat_Poziom = 2 and Kat_KontoSegmentWN like '401-%'"));
            }
        }

        [Fact]
        public void CzworkiDlaJednegoKontaIWszystkich()
        {
            using (Baza())
            {
                var ks = new dsKsiegowoscOpt();
                // Each call adds rows for the given account and returns the counts of DekSchematy,
                // KregiKosztow and GrupyKosztow; the tables are not emptied between calls, so
                // counts accumulate.
                Func<string, string> czworki = konto =>
                {
                    ks.dodajSchematyDekretow4ki(konto, 1);
                    ks.dodajKregiKosztow4ki(konto, 1);
                    ks.dodajGrupyKosztow4ki(konto, 1);
                    return string.Join(",", new[] { "DekSchematy", "KregiKosztow", "GrupyKosztow" }.Select(t => Sql("select count(*) from CDN." + t)));
                };
                Assert.Equal("1,1,1", czworki("402"));
                // After 402 gave one row per table, the empty account brings each table to 4.
                Assert.Equal("4,4,4", czworki(""));
            }
        }

        [Fact]
        public void UruchomProcedureWykonujeProcedureZParametrami()
        {
            using (Baza())
            {
                // The parameter string holds two values separated by ';'; the first, 401-2, is
                // expected back as KKo_Symbol.
                OperacjeStarter.UruchomProcedure("[CDN].[KragKosztow4ka]", "401-2;1");

                Assert.Equal("401-2", Sql("select KKo_Symbol from CDN.KregiKosztow"));
            }
        }

        [Fact]
        public void ZestawienieKsiegowePokazujeObrotyISaldaKontOkresu()
        {
            using (Baza())
            {
                // In January PK/1 posts 100.5 and 50 on Wn 401-1 and Ma 201, 150.5 per side; PK/2
                // in February lies outside the range set below.
                Dekret("PK/1", "2026-01-05", "ZAK", 100.5m, 50m);
                Dekret("PK/2", "2026-02-05", "ZAK", 7m);
                OperacjeStarter.ImpotujKsiegowosc(dsKsiegowosc.RodzajImportu.Dekrety);

                OperacjeStarter.ZestawieniaKsiegowe();
                // Single needs exactly one open summary window, so the form is closed before the
                // asserts rather than after them.
                var okno = Application.OpenForms.OfType<ZestawienieKsiegoweForm>().Single();
                ((DateTimePicker)okno.Controls.Find("dtOd", true)[0]).Value = new DateTime(2026, 1, 1);
                ((DateTimePicker)okno.Controls.Find("dtDo", true)[0]).Value = new DateTime(2026, 1, 31);
                ((Button)okno.Controls.Find("bPokaz", true)[0]).PerformClick();
                var wiersze = ((DataGridView)okno.Controls.Find("grid", true)[0]).Rows.Cast<DataGridViewRow>()
                    .Select(r => r.Cells["Konto"].Value + " " + r.Cells["ObrotyWn"].Value + " " + r.Cells["ObrotyMa"].Value + " " + r.Cells["Saldo"].Value).ToArray();
                okno.Close();

                // Saldo is Wn minus Ma: 201 gives 0 - 150.5 = -150.5, 401-1 gives 150.5 - 0 =
                // 150.5; accounts with no turnover in the range don't appear.
                Assert.Equal(new[] { "201 0 150.5 -150.5", "401-1 150.5 0 150.5" }, wiersze);
            }
        }
    }
}
