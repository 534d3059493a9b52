using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace ZalraFen.Tests
{
    /// <summary>
    /// The player as its users run it: a copy of the built ZalraFen.Win.exe in a folder of the test's own, its config
    /// pointed at the content server's stand-in, run under Mono on the tests' display (with a window manager, which
    /// Windows Forms needs to activate a form).
    /// </summary>
    internal sealed class PlayerRun : IDisposable
    {
        /// <summary>
        /// Lazy runs the factory once, even across threads. openbox is never stopped, and the pause
        /// gives it time to take the display before a form is shown.
        /// </summary>
        private static readonly Lazy<bool> WindowManager = new Lazy<bool>(() =>
        {
            Process.Start(new ProcessStartInfo("openbox") { UseShellExecute = false, RedirectStandardError = true });
            Thread.Sleep(1000);
            return true;
        });

        private Process process;

        public PlayerRun(string serverName, string startMode = "window")
        {
            // A new folder for each run, so runs never share cached data, options or logs.
            Folder = TestSupport.NewFolder();
            var built = TestSupport.Repo("ZalraFen.Win", "bin", "Debug");
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories).Where(IsBuilt))
            {
                // The + 1 drops the separator after the build folder: ".../Debug/x/y.dll" becomes
                // "x/y.dll".
                var target = Path.Combine(Folder, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            var config = XDocument.Load(Exe + ".config");
            foreach (var setting in config.Root.Element("appSettings").Elements("add"))
            {
                // Only these two keys change, and only if the built config has them. Every other
                // setting keeps its built value.
                switch ((string)setting.Attribute("key"))
                {
                    case "DefaultZalraFenServerName": setting.SetAttributeValue("value", serverName); break;
                    case "DownloadIntervalShort": setting.SetAttributeValue("value", "1"); break;
                }
            }

            config.Save(Exe + ".config");
            // A null start mode writes no LocalOptions.xml, which is what the fresh-start test
            // needs.
            if (startMode != null)
            {
                File.WriteAllText(Path.Combine(Folder, "LocalOptions.xml"),
                    "<localOptions><serverName>" + serverName + "</serverName><startMode>" + startMode + "</startMode><screenName /></localOptions>");
            }
        }

        public string Folder { get; private set; }

        /// <summary>What the build made, not what an earlier start of the built player left there.</summary>
        private static bool IsBuilt(string file)
        {
            var name = Path.GetFileName(file);
            // Leaves out the player's cached data, local options and logs that an earlier run of
            // the build folder left there, so every copy starts as a fresh install.
            return !file.Contains("/Data/") && name != "LocalOptions.xml" && !name.EndsWith(".log");
        }

        public string Exe { get { return Path.Combine(Folder, "ZalraFen.Win.exe"); } }

        public string Log
        {
            get
            {
                var path = Path.Combine(Folder, "ZalraFen.Win.log");
                if (!File.Exists(path))
                {
                    // Empty until the player writes its first log line.
                    return string.Empty;
                }

                // The running player holds the log open for writing, and opening it without
                // FileShare.ReadWrite would fail.
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// These throw if Start was never called. ExitCode also throws while the player still runs.
        /// </summary>
        public bool HasExited { get { return process.HasExited; } }

        public int ExitCode { get { return process.ExitCode; } }

        public string Data(params string[] parts)
        {
            // With no parts, this gives the Data folder itself.
            return Path.Combine(Folder, "Data", Path.Combine(parts));
        }

        /// <summary>The cache of a registered player of the stand-in's zone, with its example manifest downloaded when asked.</summary>
        public PlayerRun Registered(bool withManifest)
        {
            // Must come before Start, because it writes the cache the player reads when it starts.
            Directory.CreateDirectory(Data());
            var device = XDocument.Load(TestPlayer.Content("device.xml"));
            // The device id 7 shows up in upload names and marks a registration as old.
            device.Root.Element("config").SetAttributeValue("device_id", 7);
            device.Root.Element("config").SetAttributeValue("download_interval", 1);
            device.Save(Data("config.xml"));
            if (withManifest)
            {
                File.Copy(TestPlayer.Content("manifest.xml"), Data("manifest.xml"));
                TestSupport.CopyFile(TestPlayer.Content("signs", "Welcome.xml"), Data("Reference", "1", "Welcome.xml"));
                TestSupport.CopyFile(TestPlayer.Content("signs", "Offers.xml"), Data("Reference", "1", "Offers.xml"));
                TestSupport.CopyFile(TestPlayer.Content("sequences", "Morning"), Data("Reference", "morning1", "Morning"));
                TestSupport.CopyFile(TestPlayer.Content("playlists", "Videos"), Data("Reference", "1", "Videos"));
                TestSupport.CopyFile(TestPlayer.Content("images", "logo.png"), Data("Media", "logo1", "logo.png"));
                TestSupport.CopyFile(TestPlayer.Content("videos", "clip.mp4"), Data("Media", "clip1", "clip.mp4"));
                TestSupport.CopyFile(TestPlayer.Content("slices", "clip.mp4.xml"), Data("Media", "clip1", "clip.mp4.slice.xml"));
            }

            return this;
        }

        /// <summary>Starts a window manager on the tests' display, once.</summary>
        public static void EnsureWindowManager()
        {
            // Reading Value runs the factory on the first call only.
            var ready = WindowManager.Value;
        }

        public PlayerRun Start(string arguments = "")
        {
            EnsureWindowManager();
            // The exe path is quoted in case the folder has spaces. The log and LocalOptions.xml
            // are looked for in Folder, the working directory.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = Folder });
            return this;
        }

        public void WaitForLog(string text, int timeoutMs = 60000)
        {
            // On timeout, the failure message carries the whole log.
            Wait(() => Log.Contains(text), timeoutMs, "the log to say: " + text + "\n" + Log);
        }

        public void Wait(Func<bool> condition, int timeoutMs, string what)
        {
            TestSupport.WaitUntil(condition, timeoutMs, what);
        }

        /// <summary>Waits for a window of this player to be shown, and activates it.</summary>
        public void ActivateWindow(string name)
        {
            // --pid limits the search to this player's windows, and --sync waits until one is
            // shown.
            Xdotool("search --sync --onlyvisible --pid " + process.Id + " --name \"" + name + "\" windowactivate --sync");
        }

        /// <summary>
        /// Presses a key on a window of this player while it runs, giving it a moment to act: a key pressed while the
        /// window manager still hands the focus around can go astray, so callers press again until it shows.
        /// </summary>
        public bool PressWhileRunning(string window, string key)
        {
            if (!process.HasExited)
            {
                ActivateWindow(window);
                Xdotool("key " + key);
                Thread.Sleep(1500);
            }

            // Tells callers whether the player still runs, so they stop pressing once it has
            // ended.
            return !process.HasExited;
        }

        /// <summary>Presses E on the sign until the player logs that its engineering form is shown.</summary>
        public void OpenEngineeringForm()
        {
            Wait(() => Log.Contains("Engineering mode started.") || !PressWhileRunning("ZalraFen Player", "E"), 30000, "the engineering form");
        }

        /// <summary>Whether a window or control shown on the display bears this text (Mono names a control's window after its text).</summary>
        public static bool Shows(string text)
        {
            // xdotool reads the text as a pattern and it is anchored at both ends, so the window
            // name must equal it. No output means no such window.
            return Xdotool("search --onlyvisible --name \"^" + text + "$\"") != string.Empty;
        }

        /// <summary>Sends keys or mouse actions to the display, as a user would (xdotool).</summary>
        public static string Xdotool(string arguments)
        {
            var psi = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var tool = Process.Start(psi))
            {
                // A search that never finds its window would otherwise block the test forever.
                if (!tool.WaitForExit(60000))
                {
                    tool.Kill();
                    throw new TimeoutException("xdotool " + arguments);
                }

                return tool.StandardOutput.ReadToEnd().Trim();
            }
        }

        public void Dispose()
        {
            // process is null if Start was never called.
            if (process != null && !process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }

    /// <summary>
    /// The content server's stand-in, as the README starts it, on a free loopback port, serving a copy of the example
    /// content that the test may change, its certificate trusted by Mono.
    /// </summary>
    internal sealed class ServerRun : IDisposable
    {
        private readonly Process process;

        public ServerRun()
        {
            // Port 0 makes the system pick a free port. The listener is stopped at once so the
            // server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var folder = TestSupport.NewFolder();
            Content = Path.Combine(folder, "Content");
            Uploads = Path.Combine(folder, "Uploads");
            var source = TestPlayer.Content();
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // TrimStart drops the separator left after the content folder, so Path.Combine
                // keeps the path under Content.
                var target = Path.Combine(Content, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            var certificate = Path.Combine(folder, "server.pem");
            var server = TestSupport.Repo("stubs", "ZalraFenServer", "bin", "Debug", "ZalraFenServer.dll");
            process = Process.Start(new ProcessStartInfo("dotnet",
                string.Format("\"{0}\" --port {1} --content \"{2}\" --uploads \"{3}\" --cert \"{4}\"", server, Port, Content, Uploads, certificate))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line. server.pem is only passed to the
            // server, and nothing else writes it in this new folder, so cert-sync must wait for
            // the server.
            process.StandardOutput.ReadLine();
            Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + certificate + "\"") { UseShellExecute = false }).WaitForExit();
        }

        public int Port { get; private set; }

        public string Name { get { return "localhost:" + Port; } }

        public string Content { get; private set; }

        public string Uploads { get; private set; }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
