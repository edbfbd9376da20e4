/*
 * Builds and shows a modal Windows Forms dialog from an ExtendedMessageBoxDefinition and returns
 * the integer result of the button the user clicked. Show validates the definition, stacks an
 * optional centred message label and full-width buttons top to bottom, then sizes the form to fit.
 * It shares customDialogResult and buttonDefDict with the click handler: Show resets both, fills
 * the dictionary during layout, and the handler reads it and writes the result while ShowDialog
 * blocks. If the form closes without any button recording a result, NoButtonClickedResult is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Misc;

namespace BaseLibrary.Dialogs
{
    public class ExtendedMessageBox
    {
        #region Public properties

        /// <summary>
        /// Returned when the dialog closes without a button recording a result, for example through
        /// the title bar close box; Validate rejects buttons using this value, so it stays
        /// distinguishable from every button result.
        /// </summary>
        public static int NoButtonClickedResult { get { return -1; } }

        #endregion

        #region Public methods

        public int Show(ExtendedMessageBoxDefinition messageBoxDef, int messageBoxWidthPixel)
        {
            return Show(messageBoxDef, messageBoxWidthPixel, FormStartPosition.CenterParent);
        }

        public int Show(ExtendedMessageBoxDefinition messageBoxDef, int messageBoxWidthPixel,
            FormStartPosition startPosition)
        {
            // Resetting per call keeps a result from an earlier Show on the same instance from
            // leaking into this one.
            customDialogResult = NoButtonClickedResult;

            // A fresh dictionary per call means the handler maps only buttons of the dialog
            // currently shown.
            buttonDefDict = new Dictionary<Button, ExtendedMessageBoxButtonDefinition>();
            messageBoxDef.Validate();

            if (messageBoxWidthPixel < 200) throw new Exception("MessageBox width cannot be smaller than 200 pixel");

            using (Form f = new Form())
            {
                using (ToolTip tt = new ToolTip())
                {
                    f.StartPosition = startPosition;

                    f.MinimizeBox = f.MaximizeBox = false;
                    f.ShowIcon = false;
                    f.FormBorderStyle = FormBorderStyle.FixedDialog;

                    f.Text = !string.IsNullOrWhiteSpace(messageBoxDef.Caption)
                        ? messageBoxDef.Caption
                        : ProgramInformation.ProgramInfo;

                    // Controls start 12 pixels from the left; a 300-pixel-wide box gives
                    // controlWidth 260, leaving room for the margins and form border.
                    Point curControlLocation = new Point(12, 9);
                    int controlWidth = messageBoxWidthPixel - 40;

                    // A null ControlFont falls back to the form's default font.
                    Font controlFont = messageBoxDef.ControlFont != null ? messageBoxDef.ControlFont : f.Font;
                    int normalVerticalMargin = 6;

                    if (!string.IsNullOrWhiteSpace(messageBoxDef.Message))
                    {
                        Label lbl = new Label();
                        lbl.Font = controlFont;
                        lbl.Text = messageBoxDef.Message;
                        lbl.TextAlign = ContentAlignment.MiddleCenter;
                        lbl.Location = curControlLocation;
                        lbl.Size = CalculateControlSize(controlWidth, messageBoxDef.Message, controlFont, 10);
                        f.Controls.Add(lbl);

                        // The next control starts below the label plus 12 pixels (twice the normal
                        // margin).
                        IncrementY(ref curControlLocation, lbl.Height + normalVerticalMargin*2);
                    }

                    // Every button gets the same height: the tallest measured text with 15 pixels
                    // above and below, but never below MinButtonHeightPixel. For a 13-pixel single
                    // line this is 43, and a minimum of 50 wins. Max cannot see an empty list
                    // because Validate has already thrown on it.
                    int buttonHeight =
                        Math.Max(messageBoxDef.MinButtonHeightPixel,
                            messageBoxDef.ButtonDefinitions.Max(bd =>
                                CalculateControlSize(controlWidth, bd.ButtonText, controlFont, 15).Height));

                    foreach (ExtendedMessageBoxButtonDefinition bd in messageBoxDef.ButtonDefinitions)
                    {
                        Button btn = new Button();
                        btn.Font = controlFont;
                        btn.Text = bd.ButtonText;
                        btn.Click += ButtonClickedHandler;

                        // Adds an 18-pixel gap above this button, separating it from the one
                        // before.
                        if (bd.WithExtraTopMargin)
                            IncrementY(ref curControlLocation, normalVerticalMargin*3);

                        btn.Location = curControlLocation;
                        btn.Size = new Size(controlWidth, buttonHeight);
                        tt.SetToolTip(btn, bd.ButtonToolTip);
                        f.Controls.Add(btn);

                        // Selecting gives the default button initial focus; Validate guarantees at
                        // most one such button.
                        if (bd.IsDefaultButton)
                            btn.Select();

                        buttonDefDict[btn] = bd;
                        IncrementY(ref curControlLocation, buttonHeight + normalVerticalMargin);
                    }

                    // By this point the Y coordinate already includes the last button and its
                    // 6-pixel margin; 50 more pixels are added for the title bar and the bottom
                    // edge.
                    f.Size = new Size(messageBoxWidthPixel, curControlLocation.Y + 50);
                    // Blocks until the form closes; the click handler sets customDialogResult
                    // during this call, and the form and tooltip are disposed before the result is
                    // returned.
                    f.ShowDialog();
                }
            }

            return customDialogResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs the button's action first, then records its result, then closes the form if the
        /// button asks for it. A button that does not close leaves the dialog open, and any later
        /// click overwrites the recorded result.
        /// </summary>
        private void ButtonClickedHandler(object sender, EventArgs e)
        {
            Button btn = (Button) sender;
            ExtendedMessageBoxButtonDefinition bd = buttonDefDict[btn];

            if (bd.ButtonAction != null)
                bd.ButtonAction();

            customDialogResult = bd.ButtonDialogResult;

            if (bd.CloseMessageBoxAfterClick)
            {
                // The button's parent is the form itself, because Show adds the buttons directly
                // to the form's Controls.
                Form f = (Form) btn.Parent;
                if (f != null)
                    f.Close();
            }
        }

        /// <summary>
        /// Width is always controlWidth; height is the estimated row count times the line height,
        /// plus verticalMargin above and below. Rows are found by dividing the measured width, not
        /// by word breaking: a text 520 pixels wide in a 260-pixel control gives 2 rows, so 10 +
        /// 2*13 + 10 = 46.
        /// </summary>
        private Size CalculateControlSize(int controlWidth, string text, Font f, int verticalMargin)
        {
            Size textSize = TextRenderer.MeasureText(text, f);

            if (textSize.Width < controlWidth) return new Size(controlWidth, verticalMargin + textSize.Height + verticalMargin);

            double rows = Math.Ceiling((float) textSize.Width/controlWidth);

            int height = verticalMargin + (int) rows*textSize.Height + verticalMargin;
            return new Size(controlWidth, height);
        }

        /// <summary>
        /// Point is a struct, so the caller's variable is replaced through ref rather than mutated.
        /// </summary>
        private void IncrementY(ref Point p, int diff)
        {
            p = new Point(p.X, p.Y + diff);
        }

        #endregion

        #region Fields

        private int customDialogResult;
        private Dictionary<Button, ExtendedMessageBoxButtonDefinition> buttonDefDict;

        #endregion
    }
}
