/*
 * Supplies the settings provider for Settings. Off Mono it defers to the local-file provider.
 * Under Mono it reads and writes each setting as an appSettings key in the per-user configuration,
 * which it opens anew for every load and every save.
 */
using System;
using System.Configuration;

namespace optimaEdi.Properties
{
    [SettingsProvider(typeof(DostawcaUstawien))]
    internal sealed partial class Settings { }

    /// <summary>
    /// Ustawienia użytkownika. Pod Mono zapisywane w pliku, który ConfigurationManager wskazuje jako user.config
    /// (ten sam plik kopiują Program.backupConfig i Program.restoreConfig); poza Mono jak LocalFileSettingsProvider.
    /// </summary>
    public class DostawcaUstawien : LocalFileSettingsProvider
    {
        static readonly bool mono = Type.GetType("Mono.Runtime") != null;

        static Configuration Plik() => ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            if (!mono) return base.GetPropertyValues(context, collection);
            KeyValueConfigurationCollection zapisane = Plik().AppSettings.Settings;
            var wartosci = new SettingsPropertyValueCollection();
            foreach (SettingsProperty p in collection)
            {
                var w = new SettingsPropertyValue(p);
                // Only keys found in the file get a serialized value, and missing ones keep the
                // property default. IsDirty false stops a plain load from counting as a change.
                if (zapisane[p.Name] != null) { w.SerializedValue = zapisane[p.Name].Value; w.IsDirty = false; }
                wartosci.Add(w);
            }
            return wartosci;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            if (!mono) { base.SetPropertyValues(context, collection); return; }
            Configuration plik = Plik();
            foreach (SettingsPropertyValue w in collection)
            {
                // Skips values that were never read or assigned, so untouched defaults are not
                // written to the file.
                if (!w.IsDirty && !w.Deserialized) continue;
                // Removing the key first leaves it holding only the new value.
                plik.AppSettings.Settings.Remove(w.Name);
                plik.AppSettings.Settings.Add(w.Name, (string)w.SerializedValue);
            }
            plik.Save(ConfigurationSaveMode.Modified);
        }
    }
}
