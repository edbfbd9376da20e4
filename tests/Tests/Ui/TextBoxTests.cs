/*
 * Tests the validating, custom and numeric text boxes on shown forms. Input errors show up as
 * background colors or flashing handled by ControlFlashManager. Pump runs the message loop in 10
 * ms steps, so timers and focus changes take effect before the assertions. Focus is moved between
 * two boxes so that leave handling reformats, validates or restores their texts.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BaseLibrary.Controls;
using BaseLibrary.Flasher;
using BaseLibrary.Misc;
using Xunit;

namespace Tests.Ui
{
    public class TextBoxTests
    {
        private static void Pump(int ms)
        {
            // Runs ms/10 rounds and drops any remainder; 1500 ms gives 150 rounds of DoEvents and
            // sleep.
            for (int i = 0; i < ms / 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void FlasherStartsAndStopsOnAnInvalidValidatingTextBox()
        {
            using (var form = new Form())
            {
                var box = new ValidatingTextBox { OnErrorAction = ErrorAction.Flash, ValidateUponInput = true };
                form.Controls.Add(box);
                form.Show();

                // A single space is invalid, so validation on input starts flashing with the error
                // color at once.
                box.Text = " ";
                ControlFlasher flasher = ControlFlashManager.GetInstance().Get(box);
                Assert.True(flasher.IsRunning());
                Assert.Equal(CustomColors.ErrorColor, box.BackColor);
                // Valid text stops the flasher and restores white.
                box.Text = "gut";
                Assert.False(flasher.IsRunning());
                Assert.Equal(Color.White, box.BackColor);

                box.Text = "";
                // After 1.5 s of pumping the flashing for empty text has stopped, but the error
                // color stays.
                Pump(1500);
                Assert.False(ControlFlashManager.GetInstance().Get(box).IsRunning());
                Assert.Equal(CustomColors.ErrorColor, box.BackColor);
            }
        }

        [Fact]
        public void CustomTextBoxSelectsAllUponEnter()
        {
            using (var form = new Form())
            {
                var other = new TextBox();
                var box = new CustomTextBox { SelectAllUponEnter = true, Text = "Haltung 12", Top = 30 };
                form.Controls.Add(other);
                form.Controls.Add(box);
                form.Show();
                other.Focus();
                // The selection is cleared first, so a full selection can only come from entering
                // the box.
                box.Select(0, 0);
                box.Focus();
                Pump(100);
                Assert.Equal(box.Text.Length, box.SelectionLength);
            }
        }
    
        [Fact]
        public void NumericTextBoxesColorizeInvalidNumbersAndReformatOnLeave()
        {
            using (var form = new Form())
            {
                var planes = new NumericTextBox { NumberClass = NumberClass.IntegersOnly, FormatString = "N0", NumberRange = NumberRange.PositiveOnly, AllowZero = false, OnErrorAction = ErrorAction.Colorize, ValidateUponInput = true };
                var delta = new NumericTextBox { FormatString = "F3", NumberRange = NumberRange.PositiveOnly, Top = 30 };
                form.Controls.Add(planes);
                form.Controls.Add(delta);
                form.Show();

                // Each is invalid: 0 because zero is not allowed, 2.5 because only integers are,
                // and x because it is no number.
                foreach (string invalid in new[] { "0", "2.5", "x" })
                {
                    planes.Text = invalid;
                    Assert.Equal(CustomColors.ErrorColor, planes.BackColor);
                }
                planes.Text = "15";
                Assert.Equal(Color.White, planes.BackColor);
                // For an integer box GetValue gives a long.
                Assert.Equal(15L, planes.GetValue());

                delta.Focus();
                delta.Text = "0.5";
                // Leaving delta reformats 0.5 with F3 to "0.500".
                planes.Focus();
                Pump(50);
                Assert.Equal("0.500", delta.Text);
                Assert.True(ValidatingTextBox.AreTextBoxesValid(form));
                planes.Text = "1500";
                delta.Focus();
                Pump(50);
                // The expected text uses the same N0 format, so the thousands separator follows
                // the current culture.
                Assert.Equal(1500.ToString("N0"), planes.Text);
                Assert.Equal(1500L, planes.GetValue());
                // Delta does not validate on input, yet AreTextBoxesValid still finds -1 outside
                // its positive range.
                delta.Text = "-1";
                Assert.False(ValidatingTextBox.AreTextBoxesValid(form));
            }
        }

        [Fact]
        public void NumericRangesKeepTheirBoundsAndDefaults()
        {
            var box = new NumericTextBox { NumberClass = NumberClass.IntegersOnly, MaxValue = 5 };
            // A minimum of 10.7 above the maximum of 5 switches to a custom range, and the maximum
            // then reads 11. After that, 10 is accepted and 12 is not.
            box.MinValue = 10.7;
            Assert.Equal(NumberRange.CustomRange, box.NumberRange);
            Assert.Equal(11, box.MaxValue);
            box.Text = "10";
            Assert.True(box.IsContentValid());
            box.Text = "12";
            Assert.False(box.IsContentValid());
            // A lone minus sign counts as valid, as input still being typed.
            box.Text = "-";
            Assert.True(box.IsContentValid());
            // A default text must itself be valid: 3 lies outside the range and "zehn" is no
            // number.
            Assert.Throws<System.ArgumentException>(() => box.DefaultText = "3");
            Assert.Throws<System.ArgumentException>(() => box.DefaultText = "zehn");

            // On leaving, the invalid 3 (positive in a negative-only box) is replaced by the
            // default -2.
            var negative = new NumericTextBox { NumberRange = NumberRange.NegativeOnly, SetDefaultTextOnLeave = true, DefaultText = "-2" };
            using (var form = new Form())
            {
                form.Controls.Add(negative);
                form.Controls.Add(new TextBox { Top = 30 });
                form.Show();
                negative.Focus();
                negative.Text = "3";
                form.Controls[1].Focus();
                Pump(50);
                Assert.Equal("-2", negative.Text);
            }
        }
    }
}
