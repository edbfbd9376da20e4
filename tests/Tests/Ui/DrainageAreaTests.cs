/*
 * Tests DrainageAreaControl and DrainageAreaComboBox on a project created by Ui.NewProject. By the
 * assertions, that project holds the areas Nord and Süd, with Süd as the last calculated and last
 * used area. The control is placed on a shown form, and its selection dialog is answered through
 * ModalWindows by checking list items and pressing OK or closing. Both controls list the global
 * entry first, ahead of the project's areas. The tests check both that selections are reported
 * through the change events and that areas unknown to the project fall back to the global area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Controls;
using BaseLibrary.DataStructures;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Ui
{
    public class DrainageAreaTests
    {
        /// <summary>
        /// Label of the global entry that both controls list first.
        /// </summary>
        private const string Global = "Gesamtes Einzugsgebiet";

        [Fact]
        public void SelectsDrainageAreasOfTheProjectInTheDialog()
        {
            using (Project project = Ui.Open(Ui.NewProject(TestFiles.NewDirectory())))
            using (var form = new Form())
            {
                var control = new DrainageAreaControl();
                form.Controls.Add(control);
                form.Show();
                control.ReadAllDrainageAreas(project);
                string[] offered = null, selected = null;
                // Subscribed after ReadAllDrainageAreas, so only the dialog's selection is
                // recorded.
                control.SelectedDrainageAreasChanged += (s, e) => selected = e.SelectedDrainageAreas.GetNames();
                using (new ModalWindows(dialog =>
                {
                    ListView list = Ui.Find<ListView>(dialog, "listViewDrainageAreas");
                    offered = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    // With the order Global, Nord, Süd, index 2 is Süd.
                    list.Items[2].Checked = true;
                    Ui.Click(dialog, "buttonOK");
                    return true;
                }))
                {
                    Ui.Click(control, "buttonSelectDrainageAreas");
                }
                Assert.Equal(new[] { Global, "Nord", "Süd" }, offered);
                Assert.Equal(new[] { "Süd" }, selected);
                Assert.Equal("Süd", Ui.Find<TextBox>(control, "textBoxDrainageAreas").Text);
            }
        }

        [Fact]
        public void KeepsTheGlobalAreaApartAndFallsBackToIt()
        {
            var states = new List<string>();
            using (Project project = Ui.Open(Ui.NewProject(TestFiles.NewDirectory())))
            using (var form = new Form())
            {
                var control = new DrainageAreaControl();
                form.Controls.Add(control);
                form.Show();
                control.ReadAllDrainageAreas(project.ProjectDb);
                // Ost is not an area of the project, so only Nord is kept.
                control.SetSelectedDrainageAreas(new DrainageAreaCollection(new[] { "Nord", "Ost" }));
                Assert.Equal(new[] { "Nord" }, control.GetSelectedDrainageAreas().GetNames());
                // When no named area is known the selection falls back to the global area.
                control.SetSelectedDrainageAreas(new DrainageAreaCollection("Ost"));
                Assert.True(control.GetSelectedDrainageAreas().IsGlobalDrainageArea());
                control.SelectLastCalculatedDrainageAreas(project);
                Assert.Equal("Süd", control.GetSelectedDrainageAreas().ToString());

                // Encodes the dialog as one character per item, "x" checked or "-" unchecked, plus
                // "+" when OK is enabled. For example, "-xx+" means Nord and Süd are checked and
                // OK is enabled.
                Func<ListView, Button, string> state = (list, ok) => string.Concat(list.Items.Cast<ListViewItem>().Select(i => i.Checked ? "x" : "-")) + (ok.Enabled ? "+" : "");
                using (new ModalWindows(dialog =>
                {
                    ListView list = Ui.Find<ListView>(dialog, "listViewDrainageAreas");
                    Button ok = Ui.Find<Button>(dialog, "buttonOK");
                    // Süd is already checked from the last calculation; checking Nord as well
                    // gives "-xx+".
                    list.Items[1].Checked = true;
                    states.Add(state(list, ok));
                    // Checking the global entry clears the named areas, giving "x--+".
                    list.Items[0].Checked = true;
                    states.Add(state(list, ok));
                    // Unchecking it leaves nothing checked and disables OK, giving "---".
                    list.Items[0].Checked = false;
                    states.Add(state(list, ok));
                    // Closed without OK, so the control keeps Süd as asserted below.
                    dialog.Close();
                    return true;
                }))
                {
                    Ui.Click(control, "buttonSelectDrainageAreas");
                }
                Assert.Equal("Süd", control.GetSelectedDrainageAreas().ToString());
            }
            Assert.Equal(new[] { "-xx+", "x--+", "---" }, states);
        }

        [Fact]
        public void ComboBoxOffersTheProjectsAreasAndSelectsTheLastUsed()
        {
            using (Project project = Ui.Open(Ui.NewProject(TestFiles.NewDirectory())))
            {
                var box = new DrainageAreaComboBox();
                var changes = new List<string>();
                box.DrainageAreaChanged += (s, e) => changes.Add(e.DrainageArea);
                box.ReadDrainageAreas(project);
                Assert.Equal(Global, box.Items[0]);
                // The order of the named areas is not asserted; they are sorted here before
                // comparing.
                Assert.Equal(new[] { "Nord", "Süd" }, box.Items.Cast<object>().Skip(1).Select(i => i.ToString()).OrderBy(n => n));
                box.ReadLastUsedDrainageArea(project);
                Assert.Equal("Süd", box.SelectedDrainageArea);
                // Subscribed before ReadDrainageAreas, so filling the box reports Global, and
                // reading the last used area then reports Süd.
                Assert.Equal(new[] { Global, "Süd" }, changes);
            }
        }

        [Fact]
        public void ComboBoxKeepsTheGlobalEntryWhenTheLastUsedAreaIsNotListed()
        {
            using (Project project = Ui.Open(Ui.NewProject(TestFiles.NewDirectory(), "Süd@@@West")))
            {
                var box = new DrainageAreaComboBox();
                box.ReadDrainageAreas(project);
                var changes = new List<string>();
                // Subscribed after filling, so only a change from ReadLastUsedDrainageArea would
                // appear; none fires while the global entry stays selected.
                box.DrainageAreaChanged += (s, e) => changes.Add(e.DrainageArea);
                box.ReadLastUsedDrainageArea(project);
                Assert.Equal(Global, box.SelectedDrainageArea);
                Assert.Empty(changes);
            }
        }
    }
}
