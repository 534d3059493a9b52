using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
 
namespace ZalraFen.Launcher {
	/// <summary>
	/// Passes its own arguments on to the configured player and exits without waiting for it.
	/// </summary>
	public class Program {
		[STAThread]
		public static int Main(String[] args) {
			System.Text.StringBuilder argsOut = new System.Text.StringBuilder();
			// Each argument is followed by a space, so "/s" is passed as "/s ".
			for (int i = 0, n = args.Length; i < n; i++) {
				argsOut.Append(args[i]);
				argsOut.Append(" ");
			}
			
			string launchArgs = argsOut.ToString();
			// With no arguments at all, "/c" is passed.
			if (launchArgs.Equals("")) {
				launchArgs = "/c";
			}
			
			string launchMe = ConfigurationManager.AppSettings["ZalraFenPlayerLocation"];
			
			// File.Exists returns false for a null path, so a missing setting also ends here with
			// exit code 1.
			if (!File.Exists(launchMe)) {
				string configLoc = Application.StartupPath + "\\ZalraFen.scr.config";
				string message = "ERROR: Could not find the ZalraFen player expected here\n(" + launchMe + ").\n\n";
				message += "Try setting the 'ZalraFenPlayerLocation' in this file\n(";
				message += configLoc + ").";
				MessageBox.Show(message, "ZalraFen Screensaver", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				MessageBox.Show(message);
				return 1;
			}
			
			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = Path.GetFullPath(launchMe);
			psi.Arguments = launchArgs;
			psi.WindowStyle = ProcessWindowStyle.Hidden;
			psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            Process.Start(psi);
            return 0;
        }
	}
}
