/*
 * A text box that judges its `Text` through a replaceable predicate, by default a non-blank check.
 * `CheckContent` runs the predicate, shows a tooltip message and, by `OnErrorAction`, colours or
 * flashes the background. `ReadOnly`, `Enabled`, `Leave` and `TextChanged` events are forwarded to
 * virtual handlers that subclasses override. The shared `okColor` field tracks whether the box is
 * editable, and the error display falls back to it. Static helpers search a control tree
 * recursively and either test each box quietly or check it with feedback.
 */
using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using BaseLibrary.GuiClasses;
using BaseLibrary.Flasher;
using BaseLibrary.Misc;

namespace BaseLibrary.Controls
{
    /// <summary>
    ///     This class extends the CustomTextBox class by adding validation.
    /// </summary> 
    public class ValidatingTextBox : CustomTextBox
    {
        /// <summary>
        /// Gets the raw `Text`, and true means valid. The attributes keep the delegate out of the
        /// property grid and out of designer-generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Func<string, bool> ValidationAction { get; set; }

        /// <summary>
        /// Created in the constructor, hidden at the start of each check, and disposed with the
        /// control.
        /// </summary>
        private MessageToolTip msgToolTip;

        private string defaultValue;
        /// <summary>
        /// A plain store here; `HandleLeave` copies it into `Text`, and subclasses may override it
        /// to constrain it.
        /// </summary>
        public virtual string DefaultText
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public virtual bool SetDefaultTextOnLeave { get; set; }
        /// <summary>
        /// When true, each `TextChanged` runs `CheckContent`, provided the box is enabled.
        /// </summary>
        public virtual bool ValidateUponInput { get; set; }

        private ErrorAction errAction;
        public virtual ErrorAction OnErrorAction
        {
            get { return errAction; }
            set
            {
                // Switching the error mode resets the background to the valid colour.
                BackColor = okColor;
                errAction = value;
            }
        }

        public virtual string ErrorMessage { get; set; }

        /// <summary>
        /// The background for valid content: white while enabled and editable,
        /// `SystemColors.Control` otherwise, as recomputed in the two state handlers.
        /// </summary>
        private Color okColor;
        private Color errColor;

        /// <summary>
        ///     Initializes a new instance of the ValidatingTextBox object.
        /// </summary> 
        public ValidatingTextBox()
            : base()
        {
            // Null, empty and whitespace-only text is invalid.
            ValidationAction = (str => !string.IsNullOrWhiteSpace(str));
            OnErrorAction = ErrorAction.None;
            okColor = Color.White;
            errColor = CustomColors.ErrorColor;

            msgToolTip = new MessageToolTip(this);

            ReadOnlyChanged += ValidatingTextBox_ReadOnlyChanged;
            EnabledChanged += ValidatingTextBox_EnabledChanged;
            Leave += ValidatingTextBox_Leave;
            TextChanged += ValidatingTextBox_TextChanged;
        }

        private void ValidatingTextBox_ReadOnlyChanged(object sender, EventArgs e)
        {
            HandleReadOnlyChanged();
        }

        private void ValidatingTextBox_EnabledChanged(object sender, EventArgs e)
        {
            HandleEnabledChanged();
        }

        private void ValidatingTextBox_Leave(object sender, EventArgs e)
        {
            HandleLeave();
        }

        private void ValidatingTextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChanged();
        }

        /// <summary>
        ///     Handles the validation request.
        /// </summary> 
        public virtual void DoCheckContent(object sender, EventArgs e)
        {
            // Has the `EventHandler` signature so that it can be wired directly to an event, such
            // as a button click.
            CheckContent();
        }

        protected virtual void HandleReadOnlyChanged()
        {
            okColor = Enabled && !ReadOnly ? Color.White : SystemColors.Control;

            if (OnErrorAction == ErrorAction.Colorize)
            {
                // An error colour is left in place; otherwise the new `okColor` is applied at
                // once.
                if (BackColor != errColor)
                {
                    BackColor = okColor;
                }
            }
                
            else if (OnErrorAction == ErrorAction.Flash)
            {
                ControlFlasher flsh = ControlFlashManager.GetInstance().Get(this);
                // The background is changed only when no flasher is running for this box, so an
                // active flash is not cut off.
                if (flsh == null || !flsh.IsRunning())
                {
                    BackColor = okColor;
                }
            }
        }

        protected virtual void HandleEnabledChanged()
        {
            /**
             * NOTE: ReadOnly + Enabled = false results in even darker appearance as ReadOnly
             * + !Enabled = true! We simply want to have the BackColor of ReadOnly + Enabled = false!
             */
            okColor = this.Enabled && !ReadOnly ? Color.White : SystemColors.Control;


            // On enabling, any error colour is simply replaced by the valid colour.
            if (Enabled)
            {
                BackColor = okColor;
                return;
            }

            // On disabling, the message and any flashing are stopped before the background is
            // reset.
            msgToolTip.HideMessage();

            ControlFlasher flsh = ControlFlashManager.GetInstance().Get(this);
            if (flsh != null)
            {
                flsh.Stop();
            }

            BackColor = okColor;

        }

        protected virtual void HandleLeave()
        {
            if (!IsContentValid() && SetDefaultTextOnLeave)
            {
                // Used only when `SetDefaultTextOnLeave` is set; `NumericTextBox` overrides this.
                Text = DefaultText;
            }
        }

        protected virtual void HandleTextChanged()
        {
            if (!ValidateUponInput || !Enabled)
            {
                return;
            }

            // The caret is saved because a failed check calls `SelectAll`. Restoring it with zero
            // length keeps the next keystroke from overwriting the whole text.
            int selStart = SelectionStart;
            if (!CheckContent())
            {
                Select(selStart, 0);
            }
        }

        /// <summary>
        ///     Checks the content of the text box.
        /// </summary>
        /// <returns>The result of the validation action.</returns>
        public virtual bool CheckContent()
        {
            // The earlier message is hidden first, so only the current result's message can be
            // showing.
            msgToolTip.HideMessage();

            var result = IsContentValid();

            if (!result)
            {
                if (OnErrorAction == ErrorAction.Colorize)
                {
                    BackColor = errColor;
                }
                else if (OnErrorAction == ErrorAction.Flash)
                {
                    // Each failed check under `Flash` registers a new flasher with the shared
                    // manager.
                    ControlFlashManager.GetInstance().Add(
                        new ControlFlasher(this, errColor, okColor));
                }
                msgToolTip.ShowMessage(GetAllowedInputMsg());

                // Selecting all text and taking focus lets the user retype at once.
                SelectAll();
                Focus();

                return result;
            }

            // Under `None` the background is left untouched on success; under `Flash` any running
            // flasher is stopped before the colour is reset.
            if (OnErrorAction == ErrorAction.Colorize)
            {
                BackColor = okColor;
            }
            else if (OnErrorAction == ErrorAction.Flash)
            {
                ControlFlasher flsh = ControlFlashManager.GetInstance().Get(this);
                if (flsh != null)
                {
                    flsh.Stop();
                }

                BackColor = okColor;
            }

            return result;
        }

        /// <summary>
        ///     Performs the validation.
        /// </summary>
        /// <returns>The result of the validation action.</returns>
        public bool IsContentValid()
        {
            // Unlike `CheckContent`, this has no visual side effects.
            return ValidationAction(Text);
        }

        /// <summary>
        ///     Returns a brief description about the allowed input.
        /// </summary>
        /// <returns>A brief description of the allowed input.</returns>
        protected virtual string GetAllowedInputMsg()
        {
            return (string.IsNullOrWhiteSpace(ErrorMessage)) ?
                ValidatingTextBoxResource.INPUT_NECESSARY :
                ErrorMessage;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                msgToolTip.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Performs validation for all text boxes within the specified Control instance.
        /// </summary>
        /// <param name="c">The control to validate.</param>
        /// <returns><c>true</c> if validation succeeds otherwise <c>false</c>.</returns>
        public static bool AreTextBoxesValid(Control c)
        {
            // `All` stops at the first invalid box, and no messages or colours change.
            return GetValidatingTextBoxes(c.Controls).All(vtb => vtb.IsContentValid());
        }

        /// <summary>
        ///     Performs validation for all text boxes within the specified Control instance.
        /// </summary>
        /// <param name="c">The control to validate.</param>
        /// <param name="vtbToSkip">The ValidatingTextBox instance to skip.</param>
        /// <returns><c>true</c> if validation succeeds otherwise <c>false</c>.</returns>
        public static bool AreTextBoxesValid(Control c, IEnumerable<ValidatingTextBox> vtbToSkip)
        {
            // `Except` compares references here and also drops duplicates.
            return GetValidatingTextBoxes(c.Controls).Except(vtbToSkip).All(vtb => vtb.IsContentValid());
        }

        public static bool CheckAllTextBoxes(Control c)
        {
            // `All` stops at the first failure, so only the first invalid box shows its message
            // and takes focus; later boxes are not checked.
            return GetValidatingTextBoxes(c.Controls).All(vtb => vtb.CheckContent());
        }

        public static bool CheckAllTextBoxes(Control c, IEnumerable<ValidatingTextBox> vtbToSkip)
        {
            return GetValidatingTextBoxes(c.Controls).Except(vtbToSkip).All(vtb => vtb.CheckContent());
        }



        /// <summary>
        /// Lazy: direct children come first, then each child's descendants in turn. A form holding
        /// box A and a panel with box B yields A, then B, and the tree is walked only when the
        /// result is enumerated.
        /// </summary>
        private static IEnumerable<ValidatingTextBox> GetValidatingTextBoxes(Control.ControlCollection cc)
        {
            var interestingControls = cc.OfType<ValidatingTextBox>();
            foreach (Control c in cc)
            {
                if (c.Controls.Count > 0)
                {
                    interestingControls = interestingControls.Concat(GetValidatingTextBoxes(c.Controls));
                }
            }
            return interestingControls;
        }
    }
}
