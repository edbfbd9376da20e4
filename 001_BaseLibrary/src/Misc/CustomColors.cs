/*
 * Exposes four read-only colors through static getters; three are fixed named colors.
 */
using System.Drawing;

namespace BaseLibrary.Misc
{
    public static class CustomColors
    {
        public static Color ErrorColor
        {
            get
            {
                return System.Drawing.Color.IndianRed;
            }
        }
        public static Color KeyColumnColor
        {
            get
            {
                // Unlike the others, this follows the system tooltip background, so it changes
                // with the user's Windows theme.
                return SystemColors.Info;
            }
        }
        public static Color TableHeaderColor
        {
            get
            {
                return Color.LemonChiffon;
            }
        }
        public static Color TableFooterColor
        {
            get
            {
                return Color.Gainsboro;
            }
        }
    }
}
