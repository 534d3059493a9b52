/*
 * Starts the application by ending other processes with the same name, reading the command line
 * through StartHandler, choosing the interaction and window modes, and storing them on the shared
 * ZalrafenStateManager instance. The state manager is then moved to Initialized or NeedSetup. Only
 * after that transition is the state manager's current form read and used as the main form of this
 * WindowsFormsApplicationBase run. Any exception is logged, and CheckDispose runs in every case.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using ZalraFen.Library;
using ZalraFen.Library.Resources;
using ZalraFen.Library.UtilityHelpers;
using log4net;
using System.Reflection;

[assembly: log4net.Config.XmlConfigurator]

namespace ZalraFen.Win
{
    public class Program : WindowsFormsApplicationBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [STAThread]
        protected static void Main(string[] args)
        {
            try
            {
                // Only allow a single instance of ZalraFen
                Process currentProcess = Process.GetCurrentProcess();
                Process[] pList = Process.GetProcessesByName(currentProcess.ProcessName);
                // Every other process with this executable's process name is killed, so the
                // instance just started is the one that survives.
                foreach (Process p in pList)
                {
                    if (p.Id != currentProcess.Id)
                    {
                        p.Kill();
                    }
                }

                    var startHandler = new StartHandler();
                    startHandler.ProcessCommandLine(args);

                    if (startHandler.GetWarnAboutScreenSaverConfig())
                    {
                        WarnAboutScreenSaverConfig();
                    }

                    if (startHandler.GetShouldProceed())
                    {
                        var stateManager = ZalrafenStateManager.Instance;

                        // These are the defaults. A launch that is not a screensaver stays
                        // Documentary in a Panel unless the stored start mode is RunAsWindow.
                        var interactionMode = InteractionMode.Documentary;
                        var windowMode = WindowMode.Panel;

                        if (startHandler.GetRunAsScreenSaver())
                        {
                            interactionMode = InteractionMode.Screensaver;
                        }
                        else
                        {
                            // A PromptOnStart setting is replaced by the user's answer, so the
                            // check below sees the chosen mode rather than PromptOnStart.
                            if (stateManager.LocalOptions.StartMode == StartMode.PromptOnStart)
                            {
                                AskForStartMode();
                            }
                            
                            // Choosing the screensaver at the prompt only keeps the Panel window.
                            // The interaction mode stays Documentary, because only the command
                            // line selects Screensaver.
                            if (stateManager.LocalOptions.StartMode == StartMode.RunAsWindow)
                            {
                                windowMode = WindowMode.ResizableWindow;
                            }
                        }

                        stateManager.CurrentInteractionMode = interactionMode;
                        stateManager.CurrentWindowMode = windowMode;

                        var program = new Program()
                        {
                            EnableVisualStyles = true,
                            ShutdownStyle = ShutdownMode.AfterAllFormsClose
                        };


                        Application.DoEvents();

                        // A device id and a zone id that are both above zero count as configured.
                        // If either is zero or negative, the state manager goes to NeedSetup
                        // instead.
                        if (stateManager.Configuration.DeviceId > 0 && stateManager.Configuration.ZoneId > 0)
                        {
                            stateManager.Transition(ZalrafenState.Initialized);
                        }
                        else
                        {
                            stateManager.Transition(ZalrafenState.NeedSetup);
                        }

                        program.MainForm = ZalrafenStateManager.Instance.CurrentForm;
                        // If the form from the transition is already disposed, Run is skipped and
                        // Main falls through to the cleanup below.
                        if (!program.MainForm.IsDisposed)
                        {
                            program.MainForm.Activate();
                            program.Run(args);
                        }
                    }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }
            finally
            {
                // Runs after a normal exit, a skipped run or a logged error alike.
                ZalrafenStateManager.CheckDispose();
            }
        }

        private static void WarnAboutScreenSaverConfig()
        {
            // DefaultDesktopOnly shows the box on the active desktop, which may matter when
            // launched as a screensaver.
            MessageBox.Show(Resources.NoScreensaverSettings, Resources.ZalraFen, MessageBoxButtons.OK,
                            MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
        }

        private static void AskForStartMode()
        {
            var dialogResult = MessageBox.Show(Resources.ChooseStartMode, Resources.ZalraFen, MessageBoxButtons.YesNo,
                                               MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                                               MessageBoxOptions.DefaultDesktopOnly);

            // Yes, the default button, maps to RunAsScreenSaver and No maps to RunAsWindow.
            var startMode = StartMode.RunAsScreenSaver;

            if (dialogResult == DialogResult.No)
            {
                startMode = StartMode.RunAsWindow;
            }

            ZalrafenStateManager.Instance.LocalOptions.StartMode = startMode;
            // The choice is written to file as well as kept in memory for the rest of this launch.
            ZalrafenStateManager.Instance.WriteLocalOptionsToFile();
        }
    }

 }
