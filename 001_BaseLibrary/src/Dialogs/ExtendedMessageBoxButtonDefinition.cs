/*
 * Describes one button of the extended message box: its text, tooltip, result value, optional
 * action, focus, closing and spacing behaviour.
 */
using System;

namespace BaseLibrary.Dialogs
{
    public class ExtendedMessageBoxButtonDefinition
    {
        #region Public properties

        public string ButtonText { get; set; }
        public string ButtonToolTip { get; set; }
        public int ButtonDialogResult { get; set; }
        public Action ButtonAction { get; set; }
        public bool IsDefaultButton { get; set; }
        public bool CloseMessageBoxAfterClick { get; set; }

        public bool WithExtraTopMargin { get; set; }

        #endregion

        public ExtendedMessageBoxButtonDefinition()
        {
            // Buttons close the box by default; the other flags start false, and the result starts
            // at 0, which Validate accepts.
            CloseMessageBoxAfterClick = true;
        }
    }
}
