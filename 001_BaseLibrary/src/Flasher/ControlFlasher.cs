/*
 * Start sets the error colour and a toggle budget, then a WinForms timer ticks every 150 ms on the
 * UI thread, swapping the two colours. Stop only halts the timer and leaves the current colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseLibrary.Flasher
{
    /// <summary>
    /// Flashes a control's background between the error and the OK colour a few times and leaves
    /// it in the error colour.
    /// </summary>
    public class ControlFlasher
    {
        private const int FlashIntervalMS = 150;
        private const int FlashCount = 3;

        private readonly Timer timer;
        private readonly Color errorColor;
        private readonly Color okColor;
        private int remainingToggles;

        public Control Control { get; }

        public ControlFlasher(Control control, Color errorColor, Color okColor)
        {
            Control = control;
            this.errorColor = errorColor;
            this.okColor = okColor;
            timer = new Timer { Interval = FlashIntervalMS };
            timer.Tick += Timer_Tick;
        }

        public void Start()
        {
            // Trace: with 6 toggles, ticks 1 to 5 show OK, error, OK, error, OK. Tick 6 reaches 0,
            // stops the timer and sets the error colour, after about 900 ms.
            remainingToggles = FlashCount * 2;
            Control.BackColor = errorColor;
            timer.Start();
        }

        public bool IsRunning()
        {
            return timer.Enabled;
        }

        public void Stop()
        {
            timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The disposed check comes first, so it skips the decrement and never touches a
            // disposed control.
            if (Control.IsDisposed || --remainingToggles <= 0)
            {
                Stop();
                if (!Control.IsDisposed)
                {
                    Control.BackColor = errorColor;
                }
                return;
            }
            Control.BackColor = Control.BackColor == errorColor ? okColor : errorColor;
        }
    }
}
