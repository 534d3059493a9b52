/*
 * Reports a form's window state only when it differs from the state seen on the previous call, so
 * a caller that polls it reacts once per change.
 */
using System;
using System.Windows.Forms;

namespace ZalraFen.Library.Forms
{
    public class MaximiseDetector
    {
        /// <summary>
        /// Null until the first call, so the first call always returns the current state.
        /// </summary>
        private FormWindowState? lastState;

        public MaximiseDetector()
        {
            this.lastState = null;
        }

        public FormWindowState? GetChangedState(Form form)
        {
            if (form == null) { throw new ArgumentNullException("form"); }

            FormWindowState currentState = form.WindowState;

            if (currentState == this.lastState) { return null; }

            this.lastState = currentState;
            return currentState;
        }
    }
}
