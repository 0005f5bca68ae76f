using System.IO;
using optimaEdi;
using Xunit;
using Ustawienia = optimaEdi.Properties.Settings;

namespace optimaEdi.Tests
{
    public class KonfiguracjaTests
    {
        [Fact]
        public void KopiaKonfiguracjiPrzywracaZmienioneUstawienie()
        {
            OptimaErp.Headless = true;
            string katalog = Path.Combine(Path.GetTempPath(), "optimaEdiKonfig" + System.Guid.NewGuid().ToString("N"));
            Ustawienia.Default.ConfigDirectory = katalog;
            Ustawienia.Default.KntSql = "select 1";
            Ustawienia.Default.Save();
            Program.backupConfig();
            Assert.True(File.Exists(Path.Combine(katalog, Path.GetFileName(Program.getConfigPath()))));

            Ustawienia.Default.KntSql = "select 2";
            Ustawienia.Default.Save();
            Program.restoreConfig();

            Assert.Equal("select 1", Ustawienia.Default.KntSql);
            Ustawienia.Default.ConfigDirectory = "";
            Ustawienia.Default.KntSql = "";
            Ustawienia.Default.Save();
        }
    }
}
