using System.Collections.Generic;
using System.Windows.Forms;

namespace BaseLibrary.Flasher
{
    /// <summary>
    /// Keeps one flasher per control: adding a flasher stops the one the control had and starts
    /// the new one.
    /// </summary>
    public class ControlFlashManager
    {
        private static readonly ControlFlashManager instance = new ControlFlashManager();

        private readonly Dictionary<Control, ControlFlasher> flashers = new Dictionary<Control, ControlFlasher>();

        private ControlFlashManager() { }

        public static ControlFlashManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The control's flasher, or null if it has none.
        /// </summary>
        public ControlFlasher Get(Control control)
        {
            ControlFlasher flasher;
            return flashers.TryGetValue(control, out flasher) ? flasher : null;
        }

        public void Add(ControlFlasher flasher)
        {
            ControlFlasher old = Get(flasher.Control);
            if (old != null)
            {
                old.Stop();
            }
            else
            {
                flasher.Control.Disposed += (s, e) => flashers.Remove((Control)s);
            }
            flashers[flasher.Control] = flasher;
            flasher.Start();
        }
    }
}
