/*
 * Declares the user-scoped settings as typed properties over the settings indexer. Each getter
 * casts the value kept under a string key, each setter stores a new one, and each default
 * attribute gives the text used until a value has been saved. Loading and saving go through
 * DostawcaUstawien, which the SettingsProvider attribute on the other part of this class attaches.
 * Under Mono it keeps every value as an appSettings entry named like the property. UstawieniaForm
 * edits this object in a property grid and saves all changes at once.
 */
namespace optimaEdi.Properties {

    // Ustawienia programu (zakres użytkownika: edytowane w UstawieniaForm i zapisywane przez Save).
    internal sealed partial class Settings {

        /// <summary>
        /// Defaults to True until a value is saved; the attribute's string is converted to bool
        /// when the setting is first needed.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstRun {
            // The indexer key must match a declared setting name, because a key naming no setting
            // throws. Under the Mono provider the same name is also the appSettings key, so
            // renaming a property leaves its saved value behind.
            get { return ((bool)(this["FirstRun"])); }
            // Assigning only changes the value in memory; nothing reaches disk until Save is
            // called, as UstawieniaForm does.
            set { this["FirstRun"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConfigDirectory {
            get { return ((string)(this["ConfigDirectory"])); }
            set { this["ConfigDirectory"] = value; }
        }

        /// <summary>
        /// The lower-case names user, password and database are also their keys, so any code using
        /// the indexer must spell them the same way.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string user {
            get { return ((string)(this["user"])); }
            set { this["user"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string password {
            get { return ((string)(this["password"])); }
            set { this["password"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string database {
            get { return ((string)(this["database"])); }
            set { this["database"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string optimaPath {
            get { return ((string)(this["optimaPath"])); }
            set { this["optimaPath"] = value; }
        }

        /// <summary>
        /// ModulHandel is the only module switch on by default; ModulKH, ModulKHP, ModulCRM and
        /// ModulSerwis start off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ModulHandel {
            get { return ((bool)(this["ModulHandel"])); }
            set { this["ModulHandel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ModulKH {
            get { return ((bool)(this["ModulKH"])); }
            set { this["ModulKH"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ModulKHP {
            get { return ((bool)(this["ModulKHP"])); }
            set { this["ModulKHP"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ModulCRM {
            get { return ((bool)(this["ModulCRM"])); }
            set { this["ModulCRM"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ModulSerwis {
            get { return ((bool)(this["ModulSerwis"])); }
            set { this["ModulSerwis"] = value; }
        }

        /// <summary>
        /// StanySql, KntSql, TwrSQL and CenySql hold query text and start empty. TwrSQL keeps its
        /// upper-case suffix in the key as well.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StanySql {
            get { return ((string)(this["StanySql"])); }
            set { this["StanySql"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KntSql {
            get { return ((string)(this["KntSql"])); }
            set { this["KntSql"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TwrSQL {
            get { return ((string)(this["TwrSQL"])); }
            set { this["TwrSQL"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CenySql {
            get { return ((string)(this["CenySql"])); }
            set { this["CenySql"] = value; }
        }

        /// <summary>
        /// Int settings take their defaults from the attribute strings: PlanDniWstecz and
        /// KorektyZamowienDniWstecz start at 30, IloscMinimalna, IloscMaksymalna, ImpIdCeny and
        /// ZamowieniaKorektySchemat at 0, and ZamawiajPo at 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int PlanDniWstecz {
            get { return ((int)(this["PlanDniWstecz"])); }
            set { this["PlanDniWstecz"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ZrzutKatalog {
            get { return ((string)(this["ZrzutKatalog"])); }
            set { this["ZrzutKatalog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DELETE FROM CDN.KntAtrybuty WHERE KnA_DeAId = @DefAtr AND KnA_PodmiotId = @ObId; INSERT INTO CDN.KntAtrybuty (KnA_DeAId, KnA_PodmiotId, KnA_WartoscTxt) VALUES (@DefAtr, @ObId, @Wartosc)")]
        public string FeaturesCustQuery {
            get { return ((string)(this["FeaturesCustQuery"])); }
            set { this["FeaturesCustQuery"] = value; }
        }

        /// <summary>
        /// Same delete-then-insert pattern on CDN.TwrAtrybuty, keyed by TwA_DeAId and TwA_TwrId.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DELETE FROM CDN.TwrAtrybuty WHERE TwA_DeAId = @DefAtr AND TwA_TwrId = @ObId; INSERT INTO CDN.TwrAtrybuty (TwA_DeAId, TwA_TwrId, TwA_WartoscTxt) VALUES (@DefAtr, @ObId, @Wartosc)")]
        public string FeaturesItemsQuery {
            get { return ((string)(this["FeaturesItemsQuery"])); }
            set { this["FeaturesItemsQuery"] = value; }
        }

        /// <summary>
        /// Same pattern on CDN.DokAtrybuty, with DAt_TrNId as the object column.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DELETE FROM CDN.DokAtrybuty WHERE DAt_DeAId = @DefAtr AND DAt_TrNId = @ObId; INSERT INTO CDN.DokAtrybuty (DAt_DeAId, DAt_TrNId, DAt_WartoscTxt) VALUES (@DefAtr, @ObId, @Wartosc)")]
        public string FeaturesDocQuery {
            get { return ((string)(this["FeaturesDocQuery"])); }
            set { this["FeaturesDocQuery"] = value; }
        }

        /// <summary>
        /// Same pattern on CDN.CrmAtrybuty. An edited query in any of these four should keep the
        /// three parameter names the default uses.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DELETE FROM CDN.CrmAtrybuty WHERE CrA_DeAId = @DefAtr AND CrA_ObiektId = @ObId; INSERT INTO CDN.CrmAtrybuty (CrA_DeAId, CrA_ObiektId, CrA_WartoscTxt) VALUES (@DefAtr, @ObId, @Wartosc)")]
        public string FeaturesCrmQuery {
            get { return ((string)(this["FeaturesCrmQuery"])); }
            set { this["FeaturesCrmQuery"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EANasCode {
            // Off by default; like every bool here, it shows in the settings grid as a True/False
            // choice.
            get { return ((bool)(this["EANasCode"])); }
            set { this["EANasCode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int IloscMinimalna {
            // Plain int with no range enforced by the setter, so any value the grid accepts as int
            // is stored, and nothing ties the minimum to the maximum.
            get { return ((int)(this["IloscMinimalna"])); }
            set { this["IloscMinimalna"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int IloscMaksymalna {
            get { return ((int)(this["IloscMaksymalna"])); }
            set { this["IloscMaksymalna"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int ZamawiajPo {
            get { return ((int)(this["ZamawiajPo"])); }
            set { this["ZamawiajPo"] = value; }
        }

        /// <summary>
        /// A non-empty default code, IMPORT, used until the user saves another one.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IMPORT")]
        public string GrupaDomyslnaTwrImport {
            get { return ((string)(this["GrupaDomyslnaTwrImport"])); }
            set { this["GrupaDomyslnaTwrImport"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ImpIdCeny {
            get { return ((int)(this["ImpIdCeny"])); }
            set { this["ImpIdCeny"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int KorektyZamowienDniWstecz {
            get { return ((int)(this["KorektyZamowienDniWstecz"])); }
            set { this["KorektyZamowienDniWstecz"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ZamowieniaKorektySchemat {
            // Like ImpIdCeny, a plain int with no check against existing records.
            get { return ((int)(this["ZamowieniaKorektySchemat"])); }
            set { this["ZamowieniaKorektySchemat"] = value; }
        }

        // Katalog, z którego dsPobieraniePlikow pobiera pliki EDI (puste = nie pobiera).
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EdiKatalog {
            get { return ((string)(this["EdiKatalog"])); }
            set { this["EdiKatalog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8025/sms")]
        public string SmsBramkaUrl {
            // The default points at a port on the local loopback address, so without a change
            // requests stay on this machine.
            get { return ((string)(this["SmsBramkaUrl"])); }
            set { this["SmsBramkaUrl"] = value; }
        }

        // Adres bazowy portalu załączników (dsAttachmentOpt.GetFileFromAM), zakończony '/'.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://portal.clinic.example:8443/")]
        public string PortalUrl {
            get { return ((string)(this["PortalUrl"])); }
            set { this["PortalUrl"] = value; }
        }

        // Katalog kolektora danych: pliki towarów Towary_NNN.txt (dsTowary.SendToKolektor); inne pliki to dokumenty
        // z kolektora (dsDokument.ImportKolektor), wiersz = kod lub EAN;ilość.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Kolektor")]
        public string KolektorKatalog {
            // Kolektor and Waga are relative defaults, so when used as file paths they resolve
            // against the current directory.
            get { return ((string)(this["KolektorKatalog"])); }
            set { this["KolektorKatalog"] = value; }
        }

        // Katalog wagi: plik PLU.txt towarów na wagę (dsTowary.SendToWaga).
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Waga")]
        public string WagaKatalog {
            get { return ((string)(this["WagaKatalog"])); }
            set { this["WagaKatalog"] = value; }
        }
    }
}
