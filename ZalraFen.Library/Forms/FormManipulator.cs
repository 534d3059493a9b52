/*
 * Switches a WinForms window between a borderless, maximized full-screen look and a normal sizable
 * window with its control buttons, and moves a window to a given screen point. ApplyWindowMode
 * starts from the full-screen settings and replaces them only for NormalWindow, so any other mode
 * value gets full screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraFen.Library.Forms
{
    public static class FormManipulator
    {
        public static void ApplyWindowMode(Form form, WindowMode mode)
        {
            if (form == null) { throw new ArgumentNullException("form"); }

            bool controlsVisible = false;
            FormBorderStyle borderStyle = FormBorderStyle.None;
            FormWindowState windowState = FormWindowState.Maximized;

            if (mode == WindowMode.NormalWindow)
            {
                controlsVisible = true;
                borderStyle = FormBorderStyle.Sizable;
                windowState = FormWindowState.Normal;
            }

            form.ControlBox = controlsVisible;
            form.MaximizeBox = controlsVisible;
            form.MinimizeBox = controlsVisible;
            form.FormBorderStyle = borderStyle;
            form.WindowState = windowState;
        }

        public static void ShowOnScreen(Form form, Point screenLocation)
        {
            if (form == null)
            {
                return;
            }
            // An unchanged location returns early, so the window state is left as it is.
            if (form.Location == screenLocation)
            {
                return;
            }

            // The state is set to Normal first, so the new Location applies to a restored window
            // and not a maximized one.
            form.WindowState = FormWindowState.Normal;
            form.Location = screenLocation;
        }
    }
}
