using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZalraFen.Tests
{
    /// <summary>Runs the project's programs as their users do: a process under Mono, in a folder of the test's own.</summary>
    internal static class TestSupport
    {
        public static XmlDocument Xml(string text)
        {
            var document = new XmlDocument();
            document.LoadXml(text);
            return document;
        }

        /// <summary>A private field of one of the program's objects, as the program joins them.</summary>
        public static T Field<T>(object owner, string name)
        {
            // Finds only instance fields declared on the object's runtime type, not private ones
            // of its base classes. A wrong name ends in a NullReferenceException, a wrong T in an
            // InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void CopyFile(string source, string target)
        {
            // The target folder is created first, and an existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
        }

        public static string Repo(params string[] parts)
        {
            // For a BaseDirectory of <root>/tests/ZalraFen.Tests/bin/Debug/, the four ".." lead
            // back to <root>.
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", Path.Combine(parts)));
        }

        public static string NewFolder()
        {
            // A GUID in "N" form (32 hex digits) gives every call a folder of its own; nothing
            // here deletes it.
            var folder = Path.Combine(Path.GetTempPath(), "zalrafen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static int RunMono(string exe, string arguments, int timeoutMs = 60000)
        {
            // Only exe is quoted; the arguments go through as given, so callers quote paths that
            // may hold spaces.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(exe)
            };
            using (var process = Process.Start(psi))
            {
                // On timeout the process is killed before throwing, so it does not outlive the
                // test.
                if (!process.WaitForExit(timeoutMs))
                {
                    process.Kill();
                    throw new TimeoutException(exe + " did not end");
                }
                // Under Unix only the low byte of the exit code survives, which is why the tests
                // compare with "& 0xFF".
                return process.ExitCode;
            }
        }

        /// <summary>A small program that writes the arguments it was given to args.txt beside itself.</summary>
        public static string ArgumentRecorder(string folder)
        {
            var script = Path.Combine(folder, "recorder.sh");
            // echo joins the arguments with single spaces, so their boundaries are not kept.
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            // Waits for chmod, so the script is executable before its path is returned.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        /// <summary>
        /// Waits for a condition; a file it reads that the player is still writing (saved in place) counts as not yet.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int timeoutMs, string what)
        {
            var watch = Stopwatch.StartNew();
            Exception unread = null;
            while (true)
            {
                try
                {
                    // The condition is tried before the timeout is checked, so it gets at least
                    // one try, even with a timeout of 0.
                    if (condition())
                    {
                        return;
                    }
                }
                catch (Exception e) when (e is IOException || e is XmlException)
                {
                    // Only these count as "not yet"; any other exception ends the wait at once.
                    // The last one becomes the inner exception of the timeout.
                    unread = e;
                }

                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException("Waited in vain for " + what, unread);
                }

                System.Threading.Thread.Sleep(200);
            }
        }

        public static string WaitForFile(string path, int timeoutMs = 20000)
        {
            // A file that exists but is still empty counts as not written yet.
            WaitUntil(() => File.Exists(path) && new FileInfo(path).Length > 0, timeoutMs, path);
            // Trim drops the newline that echo ends with.
            return File.ReadAllText(path).Trim();
        }
    }
}
