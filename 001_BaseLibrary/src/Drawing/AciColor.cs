/*
 * Holds one indexed color as an index plus red, green and blue bytes, which only the struct itself
 * can set, and converts it to a System.Drawing color.
 */
using System.Drawing;

namespace BaseLibrary.Drawing
{
    /// <summary>
    /// Struct containing the color value of the ACI (AutoCAD Color Index) color
    /// table.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ColorIndex} ({R}, {G}, {B})")]
    public struct AciColor
    {
        #region Properties

        public int ColorIndex { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }

        #endregion

        #region Internal

        /// <summary>
        /// Chaining to this() zero-fills the struct first, so the auto-property setters can be
        /// called here under the struct definite-assignment rules.
        /// </summary>
        internal AciColor(int colorIndex, byte r, byte g, byte b)
            : this()
        {
            ColorIndex = colorIndex;
            R = r;
            G = g;
            B = b;
        }

        #endregion

        #region Public

        public Color ToColor()
        {
            return Color.FromArgb(R, G, B);
        }

        #endregion
    }
}
