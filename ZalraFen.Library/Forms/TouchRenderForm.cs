using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ZalraFen.Library.EventLogging;
using ZalraFen.Library.UtilityHelpers;

using SlimDX.Windows;

namespace ZalraFen.Library.Forms
{
    public class TouchRenderForm : RenderForm
    {
        private const int WM_TOUCH = 0x0240;
        private const int TOUCHEVENTF_MOVE = 0x0001;
        private const int TOUCHEVENTF_DOWN = 0x0002;
        private const int TOUCHEVENTF_UP = 0x0004;
        private const int TOUCHEVENTF_INRANGE = 0x0008;
        private const int TOUCHEVENTF_PRIMARY = 0x0010;
        private const int TOUCHEVENTF_NOCOALESCE = 0x0020;
        private const int TOUCHEVENTF_PEN = 0x0040;

        private const int TOUCHINPUTMASKF_TIMEFROMSYSTEM = 0x0001;  // the dwTime field contains a system generated value
        private const int TOUCHINPUTMASKF_EXTRAINFO = 0x0002;       // the dwExtraInfo field is valid
        private const int TOUCHINPUTMASKF_CONTACTAREA = 0x0004;     // the cxContact and cyContact fields are valid
        private const int DuplicateEventMilliseconds = 500;         // the mouse events promoted from a touch follow it at once

        private int touchInputSize;
        private IEventLogger eventLogger = ZalrafenStateManager.Instance.Logger;

        private TouchDetails lastTouchDetails;

        public TouchRenderForm()
        {
            this.Load += this.OnLoadHandler;
            this.MouseDown += this.FormMouseDown;
            this.MouseUp += this.FormMouseUp;

            this.touchInputSize = Marshal.SizeOf(new NativeMethods.TOUCHINPUT());
        }

        protected event EventHandler<WMTouchEventArgs> TouchDown;

        protected event EventHandler<WMTouchEventArgs> TouchUp;

        protected event EventHandler<WMTouchEventArgs> TouchMove;

        protected override void WndProc(ref Message m)
        {
            try
            {
                bool touchWindowProcessed;

                switch (m.Msg)
                {
                    case WM_TOUCH:
                        touchWindowProcessed = this.DecodeTouch(ref m);
                        break;

                    default:
                        touchWindowProcessed = false;
                        break;
                }

                base.WndProc(ref m);

                if (touchWindowProcessed)
                {
                    m.Result = new IntPtr(1);
                }
            }
            catch (Exception ex)
            {
                this.eventLogger.LogError(ex);
            }
        }

        protected void FormMouseUp(object sender, MouseEventArgs e)
        {
            if (e == null) { return; }
            if (this.IsDuplicateEvent(e.X, e.Y) == false && this.TouchUp != null)
            {
                var eventArgs = new WMTouchEventArgs();
                eventArgs.LocationX = e.X;
                eventArgs.LocationY = e.Y;

                this.TouchUp(this, eventArgs);
            }
        }

        protected void FormMouseDown(object sender, MouseEventArgs e)
        {
            if (e == null) { return; }
            if (this.IsDuplicateEvent(e.X, e.Y) == false && this.TouchDown != null)
            {
                var eventArgs = new WMTouchEventArgs();
                eventArgs.LocationX = e.X;
                eventArgs.LocationY = e.Y;

                this.TouchDown(this, eventArgs);
            }
        }

        private static int LoWord(int number) { return number & 0xFFFF; }

        private bool IsDuplicateEvent(int X, int Y)
        {
            bool duplicateEvent = false;

            if (this.lastTouchDetails != null)
            {
                int epsilonTolerance = ZalrafenStateManager.Instance.ApplicationConfiguration.TouchDuplicateTolerance;

                bool X_Within_Tolerance = Math.Abs(X - this.lastTouchDetails.LocationX) <= epsilonTolerance;
                bool Y_Within_Tolerance = Math.Abs(Y - this.lastTouchDetails.LocationY) <= epsilonTolerance;

                bool Time_Within_Tolerance = (DateTime.UtcNow - this.lastTouchDetails.UtcTouchTime).TotalMilliseconds <= DuplicateEventMilliseconds;

                duplicateEvent = X_Within_Tolerance && Y_Within_Tolerance && Time_Within_Tolerance;
            }

            return duplicateEvent;
        }

        // form load event handler
        private void OnLoadHandler(object sender, EventArgs e)
        {
            try
            {
                bool success = NativeMethods.RegisterTouchWindow(this.Handle, 0);

                if (success == false)
                {
                    ZalrafenStateManager.Instance.LogError(Resources.Resources.RegisterTouchWindowFalse);
                }
            }
            catch (Exception ex)
            {
                this.eventLogger.LogError(Resources.Resources.RegisterTouchWindowError, ex);
            }
        }

        // WM_TOUCH decoder
        private bool DecodeTouch(ref Message m)
        {
            int inputCount = LoWord(m.WParam.ToInt32());
            var inputs = new NativeMethods.TOUCHINPUT[inputCount];

            if (!NativeMethods.GetTouchInputInfo(m.LParam, inputCount, inputs, this.touchInputSize))
            {
                return false;
            }

            bool eventProcessed = false;
            for (int i = 0; i < inputCount; i++)
            {
                NativeMethods.TOUCHINPUT input = inputs[i];

                EventHandler<WMTouchEventArgs> callback = null;

                if ((input.dwFlags & TOUCHEVENTF_DOWN) != 0)
                {
                    callback = this.TouchDown;
                }
                else if ((input.dwFlags & TOUCHEVENTF_UP) != 0)
                {
                    callback = this.TouchUp;
                }
                else if ((input.dwFlags & TOUCHEVENTF_MOVE) != 0)
                {
                    callback = this.TouchMove;
                }

                if (callback != null)
                {
                    WMTouchEventArgs eventArgs = new WMTouchEventArgs();
                    eventArgs.ContactY = input.cyContact / 100;
                    eventArgs.ContactX = input.cxContact / 100;
                    eventArgs.Id = input.dwID;

                    // touch events occur on the desktop - need to calculate where these are mapped to on THIS form (absolute location)
                    // transform point from screen to this form
                    var pointOnWindow = this.PointToClient(new Point(input.x / 100, input.y / 100));

                    eventArgs.LocationX = pointOnWindow.X;
                    eventArgs.LocationY = pointOnWindow.Y;

                    eventArgs.Time = input.dwTime;

                    eventArgs.Mask = input.dwMask;
                    eventArgs.Flags = input.dwFlags;

                    if (eventArgs.IsPrimaryContact)
                    {
                        if (callback == this.TouchUp || callback == this.TouchDown)
                        {
                            this.lastTouchDetails = new TouchDetails() { LocationX = eventArgs.LocationX, LocationY = eventArgs.LocationY, UtcTouchTime = DateTime.UtcNow };
                        }

                        callback(this, eventArgs);
                        eventProcessed = true;
                    }
                }
            }

            NativeMethods.CloseTouchInputHandle(m.LParam);
            return eventProcessed;
        }

        // required initialization procedure
        [System.CodeDom.Compiler.GeneratedCode("Winform Designer", "VS2012")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TouchRenderForm));
            this.SuspendLayout();

            // 
            // Form1
            // 
            this.ClientSize = new Size(800, 600);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "TouchRenderForm";
            this.Text = "ZalraFen Player";
            this.ResumeLayout(false);
        }

        protected class TouchDetails
        {
            public int LocationX { get; set; }
            public int LocationY { get; set; }
            public DateTime UtcTouchTime { get; set; }
        }
        protected class WMTouchEventArgs : EventArgs
        {
            public int LocationX { get; set; }
            public int LocationY { get; set; }

            public int Id { get; set; }
            public int Flags { get; set; }
            public int Mask { get; set; }
            public int Time { get; set; }

            public int ContactX { get; set; }
            public int ContactY { get; set; }

            public bool IsPrimaryContact { get { return (this.Flags & TOUCHEVENTF_PRIMARY) != 0; } }
        }
    }
}
