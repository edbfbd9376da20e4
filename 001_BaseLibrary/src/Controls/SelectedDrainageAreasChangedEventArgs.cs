/*
 * Event data holding a drainage-area collection, set once by the constructor and read-only
 * afterwards.
 */
using BaseLibrary.DataStructures;
using System;

namespace BaseLibrary.Controls
{
    public class SelectedDrainageAreasChangedEventArgs : EventArgs
    {
        public DrainageAreaCollection SelectedDrainageAreas { get; private set; }

        public SelectedDrainageAreasChangedEventArgs(DrainageAreaCollection da)
        {
            SelectedDrainageAreas = da;
        }
    }
}
