/*
 * Checks lookups in the ACI colour palette and the DPI scaling helper, then drives the colour
 * dialog through ModalWindows and confirms it returns the colour it was opened with.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseLibrary.Dialogs;
using BaseLibrary.Drawing;
using Xunit;

namespace Tests.Ui
{
    public class AciColorTests
    {
        [Fact]
        public void FindsTheNearestPaletteColourAndConvertsValues()
        {
            var manager = new AciColorManager();
            // (250,6,3) maps to the nearest palette entry, index 1, which is pure red.
            AciColor red = manager.FindAciColor(Color.FromArgb(250, 6, 3));
            Assert.Equal(1, red.ColorIndex);
            Assert.Equal(Color.FromArgb(255, 0, 0), red.ToColor());
            Assert.Equal(Color.FromArgb(153, 153, 153), manager.GetAciColor(253).ToColor());
            // The palette has 255 entries; index 0 is not among them, and negative indices are out
            // of range.
            Assert.Equal(255, manager.GetAllAciColors().Count);
            // The value is read as 0x00RRGGBB: FF gives 255, 80 gives 128, 00 gives 0.
            AciColor orange = manager.AciColorFromRGBColorValue(0x00FF8000);
            Assert.Equal(new byte[] { 255, 128, 0 }, new[] { orange.R, orange.G, orange.B });
            Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetAciColor(-1));
            Assert.Throws<KeyNotFoundException>(() => manager.GetAciColor(0));

            var dpi = new DpiHelper();
            // The default helper turns 10 into 31 and keeps the sign for negative values.
            Assert.Equal(31, dpi.Scale(10));
            Assert.Equal(-31, dpi.Scale(-10));
            // With 600 and 300 the factor is 2, so 1.0 becomes 2.0.
            Assert.Equal(2.0, new DpiHelper(600, 300).Scale(1.0));
        }

        [Fact]
        public void AciColorDialogReturnsTheColourItWasOpenedWithWhenConfirmed()
        {
            AciColor initial = new AciColorManager().GetAciColor(30);
            var dialog = new AciColorDialog(initial);
            using (new ModalWindows(form => { Ui.Click(form, "buttonOK"); return true; }))
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }
            Assert.Equal(initial, dialog.GetSelectedColor());
        }
    }
}
