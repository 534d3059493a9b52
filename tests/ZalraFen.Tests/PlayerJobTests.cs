using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace ZalraFen.Tests
{
    /// <summary>
    /// The player's jobs, run as its users run it. One class, so one player at a time: a player ends any other.
    /// </summary>
    public class PlayerJobTests
    {
        /// <summary>
        /// Reads an attribute of the config element in the player's cached config.xml. A missing
        /// attribute gives null.
        /// </summary>
        private static string Config(PlayerRun player, string attribute)
        {
            return (string)XDocument.Load(player.Data("config.xml")).Root.Element("config").Attribute(attribute);
        }

        [Fact]
        public void FreshStartAsksForTheStartModeAndKeepsTheAnswer()
        {
            // With no start mode, no LocalOptions.xml is written, so the player has to ask.
            using (var player = new PlayerRun("localhost:1", startMode: null).Start())
            {
                var options = Path.Combine(player.Folder, "LocalOptions.xml");
                // Presses Return until the answer is saved or the player ends. If it ends without
                // saving, ReadAllText below throws.
                player.Wait(() => File.Exists(options) || !player.PressWhileRunning("^ZalraFen$", "Return"), 30000, "the answer kept");
                Assert.Contains("<startMode>full-screen</startMode>", File.ReadAllText(options));
            }
        }

        [Fact]
        public void ConfigureArgumentShowsItsMessageAndEnds()
        {
            using (var player = new PlayerRun("localhost:1").Start("/c"))
            {
                player.Wait(() => !player.PressWhileRunning("^ZalraFen$", "Return"), 30000, "the player to end");
                // The player ended without registering, so it never wrote a config.
                Assert.False(File.Exists(player.Data("config.xml")));
            }
        }

        [Fact]
        public void ScreensaverEndsOnAKey()
        {
            using (var player = new PlayerRun("localhost:1").Registered(false).Start("/s"))
            {
                player.WaitForLog("Signage started.");
                player.ActivateWindow("ZalraFen Player");
                Assert.False(player.HasExited);
                player.Wait(() => !player.PressWhileRunning("ZalraFen Player", "a"), 30000, "the screensaver to end");
            }
        }

        [Fact]
        public void SettingsEditorSavesTheStartMode()
        {
            using (var player = new PlayerRun("localhost:1").Registered(false).Start())
            {
                player.WaitForLog("Signage started.");
                player.OpenEngineeringForm();
                Assert.Contains("Engineering mode started.", player.Log);
                // These keys walk the settings editor by its tab order, and the pauses give each
                // form time to appear. Any change to the editor's layout or tab order breaks this
                // sequence.
                PlayerRun.Xdotool("sleep 1 key Return sleep 1 key shift+Tab Up shift+Tab shift+Tab shift+Tab shift+Tab space");
                var options = Path.Combine(player.Folder, "LocalOptions.xml");
                // PlayerRun first wrote the start mode as "window", so this passes only once the
                // editor has saved the new one.
                player.Wait(() => File.ReadAllText(options).Contains("<startMode>full-screen</startMode>"), 30000, "the start mode saved");
            }
        }

        [Fact]
        public void RegistersWithTheServerAndMovesOnToSignage()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Start())
            {
                player.WaitForLog("Signage started.");
                Assert.Equal("1", Config(player, "zone_id"));
                Assert.NotEqual("0", Config(player, "device_id"));

                // the engineering form, built before the registration, shows the device as it is now
                player.OpenEngineeringForm();
                // Shows matches the whole window name, so the name, and the site and zone
                // together, must each be one control's entire text.
                player.Wait(() => PlayerRun.Shows(Config(player, "device_name")) && PlayerRun.Shows("Lobby / Entrance"), 10000, "the device's name, site and zone");
            }
        }

        [Fact]
        public void NewConfigIsSavedAndApplied()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Registered(false))
            {
                // Only the server's own copy of the content is edited, before the player starts,
                // so its first config download already brings version 2.
                var device = XDocument.Load(Path.Combine(server.Content, "device.xml"));
                device.Root.Element("config").SetAttributeValue("config_version", 2);
                device.Root.Element("config").SetAttributeValue("zone_name", "Foyer");
                device.Save(Path.Combine(server.Content, "device.xml"));

                player.Start();
                player.WaitForLog("New configuration received.");
                Assert.Equal("Foyer", Config(player, "zone_name"));
                Assert.Equal("2", Config(player, "config_version"));
            }
        }

        [Fact]
        public void ManifestFilesAreDownloadedCachedAndPlayed()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Registered(false).Start())
            {
                player.WaitForLog("Starting sign Welcome.");
                Assert.True(File.Exists(player.Data("manifest.xml")));
                Assert.True(File.Exists(player.Data("Reference", "1", "Welcome.xml")));
                Assert.True(File.Exists(player.Data("Media", "logo1", "logo.png")));
                Assert.True(File.Exists(player.Data("Media", "clip1", "clip.mp4.slice.xml")));
                // The pending manifest is gone once it has been adopted.
                Assert.False(File.Exists(player.Data("manifest_pending.xml")));
            }
        }

        [Fact]
        public void CachedContentPlaysWithoutTheServer()
        {
            using (var player = new PlayerRun("localhost:1").Registered(true))
            {
                // a flag that is not true or false is taken as false
                var config = XDocument.Load(player.Exe + ".config");
                // Single throws if the key is missing or appears twice in the built config.
                config.Descendants("add").Single(a => (string)a.Attribute("key") == "EnableWebPageLayer").SetAttributeValue("value", "yes");
                config.Save(player.Exe + ".config");

                player.Start();
                player.WaitForLog("Starting sign Welcome.");
            }
        }

        [Fact]
        public void AdoptingAManifestPurgesFilesNoManifestNames()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Registered(true))
            {
                // A file in the media cache under a folder that no manifest names.
                var stale = player.Data("Media", "old1", "stale.png");
                Directory.CreateDirectory(Path.GetDirectoryName(stale));
                File.WriteAllText(stale, "old");
                var manifest = XDocument.Load(Path.Combine(server.Content, "manifest.xml"));
                // Bumps the served manifest's version so the player takes it as new and adopts it.
                manifest.Root.SetAttributeValue("version", 2);
                manifest.Save(Path.Combine(server.Content, "manifest.xml"));

                player.Start();
                player.WaitForLog("Manifest version 2 adopted.");
                // Exactly one file is purged: the stale one. Files the manifest names, such as the
                // logo, stay.
                player.WaitForLog("Purged files (1)");
                Assert.False(File.Exists(stale));
                Assert.True(File.Exists(player.Data("Media", "logo1", "logo.png")));
            }
        }

        [Fact]
        public void DiagnosticsCommandUploadsTheReport()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Registered(false))
            {
                Directory.CreateDirectory(Path.Combine(server.Content, "commands"));
                File.WriteAllText(Path.Combine(server.Content, "commands", "1.xml"), "<device><command id='1' command='diagnostics' /></device>");

                player.Start();
                // The upload is named after the device id that Registered set: 7 gives
                // "7_diagnostics.html".
                var report = Path.Combine(server.Uploads, "7_diagnostics.html");
                player.Wait(() => File.Exists(report), 60000, "the diagnostics report at the server");
                Assert.Contains("Command received: diagnostics", File.ReadAllText(report));
                player.WaitForLog("diagnostics.html uploaded.");
                // The local copy of the report is deleted after the upload.
                Assert.False(File.Exists(Path.Combine(player.Folder, "Images", "diagnostics.html")));
            }
        }

        [Fact]
        public void UnregisterCommandClearsTheDataAndRestartsUnregistered()
        {
            using (var server = new ServerRun())
            using (var player = new PlayerRun(server.Name).Registered(true))
            {
                Directory.CreateDirectory(Path.Combine(server.Content, "commands"));
                File.WriteAllText(Path.Combine(server.Content, "commands", "1.xml"), "<device><command id='1' command='unregister' /></device>");
                try
                {
                    // Started with /s so the test can check that the restarted player gets the
                    // same argument.
                    player.Start("/s");
                    player.WaitForLog("Unregistering the device.");
                    // The restarted player is a new process that PlayerRun does not track. From
                    // here on, the log is the only link to it.
                    player.Wait(() => player.HasExited, 30000, "the old player to end");
                    player.WaitForLog("Registration started.");

                    // the restarted player keeps the arguments that the old one was started with
                    var pgrep = Process.Start(new ProcessStartInfo("pgrep", "-f \"" + player.Exe + " /s /restart\"") { UseShellExecute = false, RedirectStandardOutput = true });
                    Assert.NotEqual(string.Empty, pgrep.StandardOutput.ReadToEnd().Trim());
                    player.Wait(() => File.Exists(player.Data("config.xml")) && Config(player, "device_id") == "1", 60000, "a new registration");
                    Assert.False(File.Exists(player.Data("Reference", "1", "Welcome.xml")));
                }
                finally
                {
                    // Dispose only ends the first process, so every process started from this
                    // copy's exe, the restarted one too, is ended here.
                    Process.Start("pkill", "-f " + player.Exe).WaitForExit();
                }
            }
        }

        [Fact]
        public void EngineeringExitEndsThePlayerBesideASystemTray()
        {
            PlayerRun.EnsureWindowManager();
            using (var tray = Process.Start(new ProcessStartInfo("trayer", "--edge bottom --align right") { UseShellExecute = false }))
            using (var player = new PlayerRun("localhost:1", "full-screen").Registered(true).Start())
            {
                try
                {
                    player.WaitForLog("Starting sign Welcome.");
                    player.OpenEngineeringForm();
                    // Mono names a control's window after its text, so ^Exit$ finds the button.
                    // --sync waits for it, and the click at 5,5 lands inside it.
                    PlayerRun.Xdotool("search --sync --onlyvisible --name ^Exit$ mousemove --window %1 5 5 click 1");
                    player.Wait(() => player.HasExited, 10000, "the player to end");
                    Assert.Equal(0, player.ExitCode);
                }
                finally
                {
                    // The tray is ended even when the test fails. Disposing its Process object
                    // alone would leave it running.
                    tray.Kill();
                }
            }
        }

        [Fact]
        public void AnUnreachableServerIsLoggedAndThePlayerGoesOn()
        {
            using (var player = new PlayerRun("localhost:1").Registered(false).Start())
            {
                player.WaitForLog("ERROR ZalraFen.Library.EventLogging.EventLogger - Download of https://localhost:1/api/device?action=config");
                // Gives the player time after the error, so an exit caused by it would show in the
                // check below.
                System.Threading.Thread.Sleep(3000);
                Assert.False(player.HasExited);
            }
        }
    }
}
