using System.IO;
using Xunit;

namespace ZalraFen.Tests
{
    public class LauncherAndBootstrapTests
    {
        [Fact]
        public void LauncherStartsThePlayerWithItsArgumentsOrSlashC()
        {
            var folder = TestSupport.NewFolder();
            var launcher = Path.Combine(folder, "ZalraFen.scr");
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ZalraFen.scr"), launcher);
            var recorder = TestSupport.ArgumentRecorder(folder);
            File.WriteAllText(launcher + ".config",
                "<configuration><appSettings><add key=\"ZalraFenPlayerLocation\" value=\"" + recorder + "\" /></appSettings></configuration>");
            var recorded = Path.Combine(folder, "args.txt");

            Assert.Equal(0, TestSupport.RunMono(launcher, "/p 1234"));
            Assert.Equal("/p 1234", TestSupport.WaitForFile(recorded));

            File.Delete(recorded);
            Assert.Equal(0, TestSupport.RunMono(launcher, ""));
            Assert.Equal("/c", TestSupport.WaitForFile(recorded));
        }

        [Fact]
        public void BootstrapRefusesTooFewArgumentsAndAVersionNotForWindows()
        {
            var main = typeof(ZalraFen.Bootstrap.ReturnCode).Assembly.GetType("ZalraFen.Bootstrap.Program").GetMethod("Main");

            Assert.Equal(-504, main.Invoke(null, new object[] { new[] { "win1.0", "1", "0", "https://localhost/" } }));
            Assert.Equal(-506, main.Invoke(null, new object[] { new[] { "android1.0", "1", "0", "https://localhost/", "player.exe" } }));
        }
    }
}
