// Stand-in for SlimDX.Windows: RenderForm is a plain Form; MessagePump tells whether the calling thread's
// Windows Forms message queue is empty, read from Mono's X11 driver (nothing is waiting in the queue,
// to be painted, in the X server's buffer, or as a due timer).
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SlimDX.Windows
{
    public class RenderForm : Form
    {
    }

    public static class MessagePump
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
        private static readonly Type X11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
        private static readonly Type Queue = typeof(Form).Assembly.GetType("System.Windows.Forms.XEventQueue");

        public static bool IsApplicationIdle
        {
            get
            {
                var queue = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("StartLoop", Members).Invoke(null, new object[] { Thread.CurrentThread });
                var paint = Queue.GetProperty("Paint", Members).GetValue(queue, null);
                if ((int)Queue.GetProperty("Count", Members).GetValue(queue, null) > 0 || (int)paint.GetType().GetProperty("Count", Members).GetValue(paint, null) > 0)
                {
                    return false;
                }

                var display = X11.GetField("DisplayHandle", Members).GetValue(null);
                if ((int)X11.GetMethod("XPending", Members).Invoke(null, new[] { display }) > 0)
                {
                    return false;
                }

                var now = DateTime.UtcNow;
                foreach (System.Windows.Forms.Timer timer in (ArrayList)Queue.GetField("timer_list", Members).GetValue(queue))
                {
                    if (timer.Enabled && (DateTime)typeof(System.Windows.Forms.Timer).GetProperty("Expires", Members).GetValue(timer, null) <= now)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
