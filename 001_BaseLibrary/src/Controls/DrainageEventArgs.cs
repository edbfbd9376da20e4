/*
 * Event data carrying the text of the newly selected drainage-area item.
 */
using System;

namespace BaseLibrary.Controls
{
    public class DrainageEventArgs : EventArgs
    {
        public string DrainageArea { get; private set; }

        public DrainageEventArgs(string drainageArea)
        {
            DrainageArea = drainageArea;
        }
    }
}
