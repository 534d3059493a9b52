// Stand-in for Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase: Run shows the main form and
// runs the Windows Forms message loop until the shutdown style says the program ends.
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.ApplicationServices
{
    public enum ShutdownMode
    {
        AfterMainFormCloses,
        AfterAllFormsClose
    }

    public class WindowsFormsApplicationBase
    {
        protected bool EnableVisualStyles { get; set; }

        protected ShutdownMode ShutdownStyle { get; set; }

        protected Form MainForm { get; set; }

        public void Run(string[] commandLine)
        {
            if (EnableVisualStyles)
            {
                Application.EnableVisualStyles();
            }

            var context = ShutdownStyle == ShutdownMode.AfterMainFormCloses ? new ApplicationContext(MainForm) : new ApplicationContext();
            FormClosedEventHandler formClosed = null;
            formClosed = (sender, e) =>
            {
                // The program ends with the last open form; a form opened since is watched from now on.
                var others = Application.OpenForms.Cast<Form>().Where(f => f != sender && !f.IsDisposed).ToList();
                if (others.Count == 0)
                {
                    context.ExitThread();
                }
                foreach (var form in others)
                {
                    form.FormClosed -= formClosed;
                    form.FormClosed += formClosed;
                }
            };
            if (ShutdownStyle == ShutdownMode.AfterAllFormsClose)
            {
                MainForm.FormClosed += formClosed;
            }

            MainForm.Show();
            Application.Run(context);
        }
    }
}
