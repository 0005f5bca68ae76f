/*
 * Per-user setting store holding one flag, ShowLogWindow, which defaults to false; Default is a
 * single synchronized instance shared across threads.
 */
namespace DokumentLibrary.Properties
{
    // Ustawienia biblioteki.
    public sealed class Settings1 : System.Configuration.ApplicationSettingsBase
    {
        public static Settings1 Default { get; } = (Settings1)Synchronized(new Settings1());

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool ShowLogWindow
        {
            get { return (bool)this["ShowLogWindow"]; }
            set { this["ShowLogWindow"] = value; }
        }
    }
}
