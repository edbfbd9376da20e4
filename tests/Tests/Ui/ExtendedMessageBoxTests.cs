/*
 * Tests ExtendedMessageBox, which is built from a definition with caption, message and button
 * definitions, and whose Show returns an integer result. Definition fills in the shared caption
 * and message and appends the given buttons. Clicking makes a ModalWindows callback that presses
 * buttons by their text in order and then closes the box. The tests cover a button's action and
 * result, a button that leaves the box open, a box closed without any click, and definitions that
 * Show rejects with an exception.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Dialogs;
using Xunit;

namespace Tests.Ui
{
    public class ExtendedMessageBoxTests
    {
        private static ExtendedMessageBoxDefinition Definition(params ExtendedMessageBoxButtonDefinition[] buttons)
        {
            var def = new ExtendedMessageBoxDefinition { Caption = "Projekt", Message = "Das Projekt wurde geändert. Speichern?" };
            def.ButtonDefinitions.AddRange(buttons);
            return def;
        }

        private static Func<Form, bool> Clicking(params string[] texts)
        {
            return form =>
            {
                foreach (string text in texts)
                {
                    // Single means each clicked text must belong to exactly one button on the
                    // form.
                    form.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
                }
                form.Close();
                return true;
            };
        }

        [Fact]
        public void ReturnsTheResultOfTheClickedButtonAfterItsAction()
        {
            bool saved = false;
            var def = Definition(
                new ExtendedMessageBoxButtonDefinition { ButtonText = "Speichern", ButtonDialogResult = 1, ButtonAction = () => saved = true, IsDefaultButton = true },
                new ExtendedMessageBoxButtonDefinition { ButtonText = "Verwerfen", ButtonDialogResult = 2, WithExtraTopMargin = true });
            using (var w = new ModalWindows(Clicking("Speichern")))
            {
                // Show returns the clicked button's ButtonDialogResult, and its action has run by
                // then, as saved shows.
                Assert.Equal(1, new ExtendedMessageBox().Show(def, 300));
                // Exactly one window opened, recorded under the caption.
                Assert.Equal("Projekt", w.Messages.Single());
            }
            Assert.True(saved);
        }

        [Fact]
        public void KeepsTheLastClickWhenStayingOpenAndRejectsInvalidDefinitions()
        {
            int clicks = 0;
            var box = new ExtendedMessageBox();
            // CloseMessageBoxAfterClick false keeps the box open. Both clicks run the action, and
            // the result of the last click is returned after the callback's Close.
            var def = Definition(new ExtendedMessageBoxButtonDefinition { ButtonText = "Prüfen", ButtonDialogResult = 7, ButtonAction = () => clicks++, CloseMessageBoxAfterClick = false });
            using (new ModalWindows(Clicking("Prüfen", "Prüfen")))
            {
                Assert.Equal(7, box.Show(def, 300));
            }
            Assert.Equal(2, clicks);
            using (new ModalWindows())
            {
                // With no callback nothing is clicked, and Show returns NoButtonClickedResult.
                Assert.Equal(ExtendedMessageBox.NoButtonClickedResult, box.Show(Definition(new ExtendedMessageBoxButtonDefinition { ButtonText = "OK" }), 300));
            }

            var ok = new ExtendedMessageBoxButtonDefinition { ButtonText = "OK", IsDefaultButton = true };
            // Rejected in turn: no buttons, a blank button text, a negative result, the same
            // default button twice, and a second argument of 199 instead of 300.
            Assert.Throws<Exception>(() => box.Show(Definition(), 300));
            Assert.Throws<Exception>(() => box.Show(Definition(new ExtendedMessageBoxButtonDefinition { ButtonText = " " }), 300));
            Assert.Throws<Exception>(() => box.Show(Definition(new ExtendedMessageBoxButtonDefinition { ButtonText = "A", ButtonDialogResult = -1 }), 300));
            Assert.Throws<Exception>(() => box.Show(Definition(ok, ok), 300));
            Assert.Throws<Exception>(() => box.Show(Definition(ok), 199));
        }
    }
}
