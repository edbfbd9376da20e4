using System.Drawing;

namespace BaseLibrary.Drawing
{
    /// <summary>
    /// Helper class for translating distances between print and screen DPIs
    /// </summary>
    public sealed class DpiHelper
    {
        #region Properties

        /// <summary>
        /// Defines the 'standard' DPI value of a print device (printer or
        /// PostScript file). The actual DPI is defined in the corresponding
        /// PlotConfig (PC3) file.
        /// </summary>
        public static float DefaultPrintDpi => 300.0f;

        /// <summary>
        /// Defines the 'standard' DPI value of a screen display. The actual DPI
        /// is obtained with the Graphics.DpiX/-Y properties.
        /// </summary>
        public static float DefaultScreenDpi => 96.0f;

        /// <summary>
        /// The DPI of a print device (printer or PostScript file). The actual
        /// DPI is defined in the corresponding PlotConfig (PC3) file.
        /// </summary>
        public float PrintDpi { get; private set; }

        /// <summary>
        /// The DPI of a screen display. The actual DPI is obtained with the
        /// Graphics.DpiX/-Y properties.
        /// </summary>
        public float ScreenDpi { get; private set; }

        /// <summary>
        /// Contains the DpiFactor which translates distances from 'screen space'
        /// to 'print space'.
        /// </summary>
        public float DpiFactor { get; private set; }

        #endregion

        #region Public

        /// <summary>
        /// Instantiates the helper class with the given DPI values.
        /// </summary>
        /// <param name="printDpi"></param>
        /// <param name="screenDpi"></param>
        public DpiHelper(float printDpi, float screenDpi)
        {
            // No check is made for zero: a screenDpi of 0 makes DpiFactor infinite, or NaN when
            // printDpi is also 0.
            PrintDpi = printDpi;
            ScreenDpi = screenDpi;
            // The factor is print over screen, so it maps screen sizes to print sizes. With the
            // defaults it is 300 / 96 = 3.125.
            DpiFactor = printDpi / screenDpi;
        }

        /// <summary>
        /// Instantiates the helper class with the given DPI value for print and
        /// screen devices.
        /// </summary>
        /// <param name="dpi"></param>
        public DpiHelper(float dpi) : this(dpi, dpi)
        {
        }

        /// <summary>
        /// Instantiates the helper class with the default DPI values for print
        /// and screen devices.
        /// </summary>
        public DpiHelper() : this(DefaultPrintDpi, DefaultScreenDpi)
        {
        }

        /// <summary>
        /// Scale the given integer value according to the DpiFactor.
        /// </summary>
        public int Scale(int value)
        {
            // The cast truncates toward zero, so 10 becomes 31 (from 31.25), and -10 becomes -31.
            return (int)(value * DpiFactor);
        }


        /// <summary>
        /// Scale the given float value according to the DpiFactor.
        /// </summary>
        public float Scale(float value)
        {
            return value * DpiFactor;
        }

        /// <summary>
        /// Scale the given double value according to the DpiFactor.
        /// </summary>
        public double Scale(double value)
        {
            // The factor is a float, so a double result carries only float precision in the
            // factor.
            return value * DpiFactor;
        }

        #endregion
    }
}
