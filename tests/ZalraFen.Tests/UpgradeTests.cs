using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Xunit;
using ZalraFen.Library;
using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.UtilityHelpers;

namespace ZalraFen.Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// The fake player appends a line to started.txt beside itself at each start, then sleeps
        /// 600 s, so it keeps running until stopped and two lines mean one restart. It needs
        /// argv[0] to hold a '/', as the full path used to start it does.
        /// </summary>
        private const string PlayerSource =
            "#include <stdio.h>\n#include <string.h>\n#include <unistd.h>\n" +
            "int main(int argc, char **argv) { char path[4096]; strcpy(path, argv[0]); strcpy(strrchr(path, '/') + 1, \"started.txt\");\n" +
            "FILE *f = fopen(path, \"a\"); fputs(\"started\\n\", f); fclose(f); sleep(600); return 0; }\n";

        /// <summary>The Bootstrap as the player installs it: its upgrader folder, copied into a folder of the test's own.</summary>
        private static string Upgrader()
        {
            // Each test gets its own copy, so its Bootstrap log and Download folder hold only its
            // own run. Needs ZalraFen.Win built in Debug.
            var folder = Path.Combine(TestSupport.NewFolder(), "Upgrader");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(TestSupport.Repo("ZalraFen.Win", "bin", "Debug", "Upgrader")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            return folder;
        }

        private static string BootstrapLog(string upgrader)
        {
            return File.ReadAllText(Path.Combine(upgrader, "ZalraFen.Bootstrap.log"));
        }

        [Fact]
        public void BootstrapDownloadsInstallsAndRestartsThePlayer()
        {
            using (var server = new ServerRun())
            {
                var app = Path.Combine(TestSupport.NewFolder(), "app");
                Directory.CreateDirectory(app);
                var source = Path.Combine(app, "player.c");
                File.WriteAllText(source, PlayerSource);
                var player = Path.Combine(app, "FakePlayer.exe");
                // The compile is waited for, so the player exists before it is started.
                Process.Start(new ProcessStartInfo("cc", "-o \"" + player + "\" \"" + source + "\"") { UseShellExecute = false }).WaitForExit();
                var running = Process.Start(new ProcessStartInfo(player) { UseShellExecute = false });

                // a version with a plus sign reaches the server whole
                Directory.CreateDirectory(Path.Combine(server.Content, "upgrades"));
                using (var zip = ZipFile.Open(Path.Combine(server.Content, "upgrades", "WindowsPlayer_win2.7.6+1.zip"), ZipArchiveMode.Create))
                {
                    zip.CreateEntry("upgraded.txt").Open().Close();
                    // An entry inside a folder checks that the install creates the zip's folders.
                    zip.CreateEntry("plugins/extra.txt").Open().Close();
                }

                var upgrader = Upgrader();
                // The order is version, 7, 0, server address, player path: the same order
                // ANewDesiredVersionStartsTheBootstrap sees the player use.
                var code = TestSupport.RunMono(Path.Combine(upgrader, "ZalraFen.Bootstrap.exe"),
                    string.Format("win2.7.6+1 7 0 https://{0}/api/device \"{1}\"", server.Name, player));

                Assert.Equal(0, code);
                // The Bootstrap must have stopped the running player.
                Assert.True(running.WaitForExit(10000));
                Assert.True(File.Exists(Path.Combine(app, "upgraded.txt")) && File.Exists(Path.Combine(app, "plugins", "extra.txt")));
                // The zip's folder is the only folder in app.
                Assert.Equal(new[] { "plugins" }, Directory.GetDirectories(app).Select(Path.GetFileName));
                // The downloaded zip is removed after the install.
                Assert.Empty(Directory.GetFiles(Path.Combine(upgrader, "Download")));
                TestSupport.WaitForFile(Path.Combine(app, "started.txt"));
                // One line comes from the test's start and one from the Bootstrap's restart.
                TestSupport.WaitUntil(() => File.ReadAllLines(Path.Combine(app, "started.txt")).Length == 2, 10000, "the player restarted");
                // The restarted player would otherwise sleep on for 600 s.
                foreach (var process in Process.GetProcessesByName("FakePlayer"))
                {
                    process.Kill();
                }
            }
        }

        [Fact]
        public void BootstrapReportsAFailedDownloadOrCopy()
        {
            using (var server = new ServerRun())
            {
                var upgrader = Upgrader();
                // The server holds no zip for win9.9.9.
                var code = TestSupport.RunMono(Path.Combine(upgrader, "ZalraFen.Bootstrap.exe"),
                    string.Format("win9.9.9 7 0 https://{0}/api/device /tmp/none/FakePlayer.exe", server.Name));

                // -502 & 0xFF = 10, the exit code as it comes out of the process under Unix.
                Assert.Equal(-502 & 0xFF, code);
                Assert.Contains("result code = 'ErrorDownloadingZipFile'", BootstrapLog(upgrader));

                // a plain http address is refused
                code = TestSupport.RunMono(Path.Combine(upgrader, "ZalraFen.Bootstrap.exe"),
                    string.Format("win9.9.9 7 0 http://{0}/api/device /tmp/none/FakePlayer.exe", server.Name));
                // -501 & 0xFF = 11.
                Assert.Equal(-501 & 0xFF, code);

                // a file that cannot be written (its disk is full) fails the upgrade
                var app = TestSupport.NewFolder();
                // Writes to /dev/full fail as on a full disk; the link bears the name of the zip's
                // only entry. Needs Linux.
                Process.Start("ln", "-s /dev/full \"" + Path.Combine(app, "upgraded.txt") + "\"").WaitForExit();
                Directory.CreateDirectory(Path.Combine(server.Content, "upgrades"));
                using (var zip = ZipFile.Open(Path.Combine(server.Content, "upgrades", "WindowsPlayer_win2.7.7.zip"), ZipArchiveMode.Create))
                {
                    using (var writer = new StreamWriter(zip.CreateEntry("upgraded.txt").Open()))
                    {
                        writer.Write("new");
                    }
                }

                code = TestSupport.RunMono(Path.Combine(upgrader, "ZalraFen.Bootstrap.exe"),
                    string.Format("win2.7.7 7 0 https://{0}/api/device \"{1}\"", server.Name, Path.Combine(app, "FullPlayer.exe")));
                // -507 & 0xFF = 5, and the player must not have been restarted.
                Assert.Equal(-507 & 0xFF, code);
                Assert.DoesNotContain("RestartApplication call successful", BootstrapLog(upgrader));
            }
        }

        [Fact]
        public void ANewDesiredVersionStartsTheBootstrap()
        {
            var player = TestPlayer.Instance;
            // This is the shared player's folder; files are copied with overwrite because earlier
            // tests may have filled it.
            var upgrader = player.ApplicationConfiguration.UpgraderFolder;
            Directory.CreateDirectory(upgrader);
            foreach (var file in Directory.GetFiles(Upgrader()))
            {
                File.Copy(file, Path.Combine(upgrader, Path.GetFileName(file)), true);
            }

            var config = new PlayerConfigSettings(player.ApplicationConfiguration);
            var device = new XmlDocument();
            device.LoadXml("<device><config device_id='7' download_interval='30' zone_id='2' synchronisation_method='None' desired_version='win2.7.6' /></device>");
            // A desired version other than PlayerVersion (win2.7.5) must start the Bootstrap; its
            // log and the player's error log are checked right after.
            config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(device, typeof(Device)));

            Assert.Contains("called with args: win2.7.6 7 0 https://localhost:1/api/device " + player.ApplicationConfiguration.CurrentExeFullPath, BootstrapLog(upgrader));
            // The Bootstrap's download fails, and its exit code 10 (-502 & 0xFF) reaches the
            // player's error log.
            Assert.EndsWith("The upgrader returned error code " + (-502 & 0xFF) + ".", player.Logger.ErrorMessages.Last());

            device.LoadXml("<device><config device_id='7' download_interval='30' zone_id='2' synchronisation_method='None' desired_version='beta 3' /></device>");
            config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(device, typeof(Device)));
            // A desired version not in the expected form is logged as a warning.
            Assert.EndsWith("The desired version 'beta 3' is not in the expected form.", player.Logger.WarningMessages.Last());
        }
    }
}
