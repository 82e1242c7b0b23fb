/*
 * Sets a form up to fill the screen and hooks its key and activation events. WireUpLanratraForm
 * attaches a FormHardKeyHooker first, then maximizes the form without a border; the hooker, kept
 * alive by the event handlers it registers, marks Escape, Enter and Back as handled and sets the
 * form back to maximized with a sizable border each time it is activated or gains focus.
 */
using System;
using System.Windows.Forms;

namespace GpsCycleComputer.Utils
{
    public static class LanratraFormCommon
    {
        public static void WireUpLanratraForm(Form f)
        {

            FormHardKeyHooker.HookKeys(f);
            f.WindowState = FormWindowState.Maximized;
            f.FormBorderStyle = FormBorderStyle.None;
            f.ControlBox = true;
            f.MinimizeBox = true;
            f.MaximizeBox = true;
        }
    }

    public class FormHardKeyHooker
    {
        public static void HookKeys(Form f)
        {
            // KeyPreview lets the form's KeyDown see keys before the focused control does.
            f.KeyPreview = true;
            FormHardKeyHooker hooker = new FormHardKeyHooker(f);
            f.KeyDown += new KeyEventHandler(hooker.f_KeyDown);
            f.Activated += new EventHandler(hooker.f_Activated);
            f.GotFocus += new EventHandler(hooker.f_GotFocus);
        }

        private FormHardKeyHooker(Form f)
        {
            myForm = f;
            myTimer = new Timer();
            myTimer.Interval = 1; //it'll take effect as soon as the app is free
            myTimer.Enabled = false;
            myTimer.Tick += new EventHandler(myTimer_Tick);
        }
        /// <summary>
        /// Turns the timer off on its first tick, so each enabling produces a single tick.
        /// </summary>
        void myTimer_Tick(object sender, EventArgs e)
        {
            myTimer.Enabled = false; //one-shot
        }
        Form myForm;
        Timer myTimer;

        delegate void SimpleDelegate();

        void Restore()
        {
            // If called off the form's thread, Restore re-runs itself through Invoke so the form's
            // properties are only changed on that thread.
            if (myForm.InvokeRequired)
            {
                myForm.Invoke(new SimpleDelegate(this.Restore));
                return;
            }

            // Each property is written only when it differs from the wanted value.
            if (myForm.FormBorderStyle != FormBorderStyle.Sizable)
            {
                myForm.FormBorderStyle = FormBorderStyle.Sizable;
            }
            if (myForm.WindowState != FormWindowState.Maximized)
            {
                myForm.WindowState = FormWindowState.Maximized;
            }
        }

        void f_Activated(object sender, EventArgs e)
        {
            Restore();
        }

        void f_GotFocus(object sender, System.EventArgs e)
        {
            Restore();
        }


        void f_KeyDown(object sender, KeyEventArgs e)
        {
            //escape, enter and back are consumed. Everything else is passed on.

            switch (e.KeyCode)
            {
                case Keys.Escape:
                case Keys.Enter:
                case System.Windows.Forms.Keys.Back:
                    // These three keys are marked handled; every other key, including the
                    // Ctrl+LWin, F3 and F4 cases, is left unhandled.
                    e.Handled = true;
                    break;
                default:
                    if ((e.KeyCode == Keys.LWin && e.Control) ||
                        e.KeyCode == Keys.F3 ||
                        e.KeyCode == Keys.F4
                        )
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    break;
            }
        }
    }
}
