using System;
using System.Windows.Forms;

namespace BaseLibrary.Controls
{
    /// <summary>
    /// A text box that can select its whole text when it becomes the active control.
    /// </summary>
    public class CustomTextBox : TextBox
    {
        /// <summary>
        /// Determines whether the selection of the textbox's text is active or not.
        /// </summary>
        public virtual bool SelectAllUponEnter { get; set; }

        public CustomTextBox()
        {
            Enter += CustomTextBox_Enter;
        }

        void CustomTextBox_Enter(object sender, EventArgs e)
        {
            HandleEnter();
        }

        /// <summary>
        /// Called when the <see cref="CustomTextBox"/> becomes the active control.
        /// </summary>
        protected virtual void HandleEnter()
        {
            // SelectAllUponEnter defaults to false, so selection stays untouched unless it is
            // enabled.
            if (SelectAllUponEnter) this.SelectAll();
        }
    }
}
