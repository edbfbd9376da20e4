/*
 * Holds everything Show needs to build the dialog: caption, message, font, minimum button height
 * and the ordered list of button definitions. Validate checks that list before any form is created
 * and throws on the first problem. The checks require at least one button, non-blank text, and a
 * result different from NoButtonClickedResult, and allow no more than one default button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BaseLibrary.Dialogs
{
    public class ExtendedMessageBoxDefinition
    {
        public ExtendedMessageBoxDefinition()
        {
            // The list is created here and has a private setter, so callers add buttons to it
            // rather than replacing it.
            ButtonDefinitions = new List<ExtendedMessageBoxButtonDefinition>();
        }

        #region Public properties

        public string Caption { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The default of 0 lets the measured text height alone decide button height.
        /// </summary>
        public int MinButtonHeightPixel { get; set; }
        public List<ExtendedMessageBoxButtonDefinition> ButtonDefinitions { get; private set; }
        public Font ControlFont { get; set; }

        #endregion


        /// <summary>
        /// Called by Show before layout. Throwing here stops the form from ever appearing with an
        /// empty button list, an unlabeled button or an ambiguous result.
        /// </summary>
        internal void Validate()
        {
            if (ButtonDefinitions.Count == 0)
            {
                throw new Exception("Can't show extended message box: No buttons defined");
            }
            // Holds the index of the first default button, or -1 for none yet; with defaults at
            // indexes 1 and 3, the exception is thrown at 3 and names 1.
            int defaultButtonIndex = -1;

            for (int i = 0; i < ButtonDefinitions.Count; i++)
            {
                ExtendedMessageBoxButtonDefinition bd = ButtonDefinitions[i];

                if (string.IsNullOrWhiteSpace(bd.ButtonText))
                    throw new Exception(string.Format("Button definition {0}: Text property is empty", i));

                if (bd.ButtonDialogResult == ExtendedMessageBox.NoButtonClickedResult)
                    throw new Exception(
                        string.Format(
                            "Button definition {0}: ButtonDialogResult property may not be equal to NoButtonClickedResult",
                            i));

                if (bd.IsDefaultButton)
                {
                    if (defaultButtonIndex == -1)
                        defaultButtonIndex = i;
                    else throw new Exception(
                        string.Format("Button definition {0}: IsDefaultProperty is already set on button definition {1}",
                            i,
                            defaultButtonIndex));
                }
            }
        }
    }
}
