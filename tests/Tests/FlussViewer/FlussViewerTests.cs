/*
 * Drives FlussViewer's main form through the MainWindow helper: each fact makes a project with
 * FlussProject, sets named controls, clicks buttons and checks control state, the messages shown
 * and the settings file written beside the project. F1 also starts the executable itself under
 * mono. Numbers on the form are expected with a decimal comma, while the settings file uses a
 * decimal point.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BaseLibrary.Dialogs;
using FlussViewer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FlussViewer's jobs F1 to F9, one test each, through the real Main form; then the rules and
    /// error paths they rest on.
    /// </summary>
    public class FlussViewerTests
    {
        [Fact]
        public void F1_StartReportsAMissingCommandLineFileAndOpensAProjectGivenAsFirstArgument()
        {
            using (var main = new MainWindow())
            {
                // Under the test host the first argument is the host's own, which is no file.
                Assert.Equal(string.Format(TextResource.ERROR_CMD_LINE_FILE_MISSING, Environment.GetCommandLineArgs()[1]),
                    Assert.Single(main.StartMessages));
                // After reporting the missing file the form still shows.
                Assert.True(main.Form.Visible);
            }

            string project = FlussProject.Create();
            string lockFile = Path.ChangeExtension(project, ".ldbs");
            // Starts the real executable under mono with the project as its only argument; the
            // lock file with the .ldbs extension beside the project is the outward sign that it
            // was opened.
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(MainWindow.BinDir, "FlussViewer.exe")}\" \"{project}\"")
            {
                UseShellExecute = false
            };
            using (Process process = Process.Start(start))
            {
                try
                {
                    // The project's lock file shows it open.
                    for (int i = 0; i < 300 && !File.Exists(lockFile) && !process.HasExited; i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.True(File.Exists(lockFile));
                    Assert.False(process.HasExited);
                }
                finally
                {
                    // Killed in finally so the child process never outlives the test, whether it
                    // passes or fails.
                    process.Kill();
                }
            }
        }

        [Fact]
        public void F2_OpeningAProjectFillsBothTimeStepListsSelectsTheFullRangeAndEnablesTheControls()
        {
            string project = FlussProject.Create();
            using (var main = new MainWindow())
            {
                // A normal open yields exactly one message, the open-project title text.
                Assert.Equal(new[] { TextResource.OPEN_PROJECT_TITLE }, main.Open(project));

                var start = main.Get<ComboBox>("comboBoxTimeStepStart");
                var end = main.Get<ComboBox>("comboBoxTimeStepEnd");
                // Both lists hold the three steps; start selects the first and end the last, so
                // the full range is chosen.
                Assert.Equal(new[] { 1, 2, 3 }, start.Items.Cast<CalculationTimeStep>().Select(t => t.TimeStep));
                Assert.Equal(3, end.Items.Count);
                // A step's description is its time in the current culture's general date and time
                // format.
                Assert.Equal(string.Format("{0:G}", FlussProject.FirstStep), ((CalculationTimeStep)start.Items[0]).Description);
                Assert.Equal(0, start.SelectedIndex);
                Assert.Equal(2, end.SelectedIndex);
                Assert.Equal(project, main.Get<TextBox>("textBoxProjectPath").Text);
                Assert.True(main.Get<GroupBox>("groupBoxCalcSettings").Enabled);
                Assert.True(main.Get<Button>("buttonAnimate").Enabled);
            }
        }

        [Fact]
        public void F3_QuantityShowsItsControlsStartStaysBeforeEndAndColoursComeFromTheirDialogs()
        {
            using (var main = new MainWindow())
            {
                main.Open(FlussProject.Create());
                var quantity = main.Get<ComboBox>("comboBoxCalcValue");
                // Choosing StarkregenUeberflutungstiefenBW hides the colour and limit groups;
                // index 0 shows them again.
                quantity.SelectedItem = quantity.Items.Cast<CalculationValue>()
                    .Single(v => v.CalcValueType == CalculationValueType.StarkregenUeberflutungstiefenBW);
                Assert.False(main.Get<GroupBox>("groupBoxColorSettings").Visible);
                Assert.False(main.Get<GroupBox>("groupBoxLimitValues").Visible);
                quantity.SelectedIndex = 0;
                Assert.True(main.Get<GroupBox>("groupBoxColorSettings").Visible);
                Assert.True(main.Get<TextBox>("textBoxMinLimit").Visible);
                Assert.True(main.Get<RadioButton>("radioButtonHeightValues").Visible);

                var start = main.Get<ComboBox>("comboBoxTimeStepStart");
                var end = main.Get<ComboBox>("comboBoxTimeStepEnd");
                // Start and end are kept in order: start 2 after end 0 pushes end to 2, and end 1
                // then pulls start back to 1.
                end.SelectedIndex = 0;
                start.SelectedIndex = 2;
                Assert.Equal(2, end.SelectedIndex);
                end.SelectedIndex = 1;
                Assert.Equal(1, start.SelectedIndex);

                // RGB: the colour dialog's choice goes to the button.
                var startColor = main.Get<Button>("buttonStartColor");
                main.Click("buttonStartColor", form =>
                {
                    // The colour dialog is searched by its controls: its only plain Panel takes
                    // the chosen colour and the button labelled OK confirms it.
                    form.Controls.Cast<Control>().Single(c => c.GetType() == typeof(Panel)).BackColor = Color.FromArgb(1, 2, 3);
                    form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    return true;
                });
                Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), startColor.BackColor.ToArgb());

                // HUE: the ACI palette dialog starts at the entry nearest the current colour.
                main.Get<ComboBox>("comboBoxInterpolationModel").SelectedIndex = 1;
                startColor.BackColor = Color.FromArgb(250, 4, 4);
                main.Click("buttonStartColor", form =>
                {
                    ((AciColorDialog)form).AcceptButton.PerformClick();
                    return true;
                });
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), startColor.BackColor.ToArgb());
            }
        }

        [Fact]
        public void F4_CalculatorLoadsTheResultsBehindAProgressDialogAndFillsMinAndMax()
        {
            using (var main = new MainWindow())
            {
                main.Open(FlussProject.Create());
                // The progress dialog closes itself when the results are loaded; any other window is an error.
                Assert.Empty(main.Click("buttonCalcLimitValues", form => { if (form is ProgressDialog) return false; form.Close(); return true; }));

                // Water depth over steps 1 to 3; the dry point's 0 does not count.
                Assert.Equal("0,500", main.Get<TextBox>("textBoxMinLimit").Text);
                Assert.Equal("2,000", main.Get<TextBox>("textBoxMaxLimit").Text);
            }
        }

        [Fact]
        public void F5_PlaneCountAndHeightDeltaFollowEachOtherAndAHeightListIsReformatted()
        {
            using (var main = new MainWindow())
            {
                main.Open(FlussProject.Create());
                // Entering "100" is rewritten as "100,000" when the field is left.
                main.Enter("textBoxMinLimit", "100");
                main.Enter("textBoxMaxLimit", "103");
                Assert.Equal("100,000", main.Get<TextBox>("textBoxMinLimit").Text);

                // With limits 100 and 103 and the default height delta 0.100, the plane count is 3
                // / 0.1 = 30; setting 15 planes gives a delta of 3 / 15 = 0.200.
                main.Get<RadioButton>("radioButtonNumPlanes").Checked = true;
                Assert.Equal("30", main.Get<Control>("ntbNumPlanes").Text);
                main.Get<Control>("ntbNumPlanes").Text = "15";
                main.Get<RadioButton>("radioButtonHeightDelta").Checked = true;
                Assert.Equal("0,200", main.Get<Control>("ntbHeightDelta").Text);

                // Explicit heights disable the min field; ";", "|" and "/" all separate entries,
                // and the text is rewritten with " / " and three decimals.
                main.Get<RadioButton>("radioButtonHeightValues").Checked = true;
                Assert.False(main.Get<TextBox>("textBoxMinLimit").Enabled);
                main.Enter("vtbHeightValues", "100,5;101| 102 /103");
                Assert.Equal("100,500 / 101,000 / 102,000 / 103,000", main.Get<Control>("vtbHeightValues").Text);
                Assert.True(main.Get<Button>("buttonAnimate").Enabled);
                // One bad entry leaves the text as typed and disables Animate.
                main.Enter("vtbHeightValues", "100 / x");
                Assert.Equal("100 / x", main.Get<Control>("vtbHeightValues").Text);
                Assert.False(main.Get<Button>("buttonAnimate").Enabled);
            }
        }

        [Fact]
        public void F6_AnimateWritesTheSettingsFileAndRunsTheViewer()
        {
            string project = FlussProject.Create();
            using (var main = new MainWindow())
            {
                main.Open(project);
                // Index 1 is time step 2, which the file stores as TimeStepStart:2.
                main.Get<ComboBox>("comboBoxTimeStepStart").SelectedIndex = 1;
                main.Get<Control>("ntbTransparency").Text = "25";
                main.Get<CheckBox>("checkBoxInfiniteLoop").Checked = false;

                // Animate runs without any message and the form stays open.
                Assert.Empty(main.Click("buttonAnimate"));

                Assert.True(main.Form.Visible);
                // The file takes the project's file name plus "_fluss_viewer_settings", is UTF-16,
                // and holds one "Key:value" line each; colours are "R G B", flags are 1 or 0, and
                // numbers use a point with three decimals.
                string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(project), "river_fluss_viewer_settings"), Encoding.Unicode);
                Assert.Equal(new[]
                {
                    "ProjectPath:" + project, "CalculationValue:0", "IsoAreas:1", "FlowArrows:1", "TimeStepStart:2", "TimeStepEnd:3",
                    "ColorInterpolationModel:0", "ColorStart:0 191 255", "ColorEnd:0 0 139", "ColorFlowArrows:255 140 0",
                    "ColorBackground:10 10 10", "Transparency:25", "HeightDelta:0.100", "FlowArrowScaleFactor:1.000",
                    "ZFactor:1.000", "AnimationInterval:0.100", "InfiniteLoop:0",
                }, lines);
            }
        }

        [Fact]
        public void F7_ReopeningAProjectRestoresItsSavedSettings()
        {
            string project = FlussProject.Create();
            using (var main = new MainWindow())
            {
                main.Open(project);
                var quantity = main.Get<ComboBox>("comboBoxCalcValue");
                quantity.SelectedIndex = 1;
                main.Get<ComboBox>("comboBoxTimeStepEnd").SelectedIndex = 1;
                main.Get<ComboBox>("comboBoxInterpolationModel").SelectedIndex = 1;
                main.Get<Button>("buttonEndColor").BackColor = Color.FromArgb(255, 0, 0);
                main.Get<RadioButton>("radioButtonHeightValues").Checked = true;
                main.Enter("vtbHeightValues", "100 / 101,5");
                main.Get<Control>("ntbZFactor").Text = "2,5";
                Assert.Empty(main.Click("buttonAnimate"));

                // Opening the same project again reads back the settings Animate wrote; start was
                // not changed and stays at the first step.
                main.Open(project);

                Assert.Equal(1, quantity.SelectedIndex);
                Assert.Equal(0, main.Get<ComboBox>("comboBoxTimeStepStart").SelectedIndex);
                Assert.Equal(1, main.Get<ComboBox>("comboBoxTimeStepEnd").SelectedIndex);
                Assert.Equal(1, main.Get<ComboBox>("comboBoxInterpolationModel").SelectedIndex);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), main.Get<Button>("buttonEndColor").BackColor.ToArgb());
                Assert.True(main.Get<RadioButton>("radioButtonHeightValues").Checked);
                Assert.Equal("100,000 / 101,500", main.Get<Control>("vtbHeightValues").Text);
                Assert.Equal("2,5", main.Get<Control>("ntbZFactor").Text);
                Assert.True(main.Get<Button>("buttonAnimate").Enabled);
            }
        }

        [Fact]
        public void F8_HelpButtonLooksForThePdfShippedBesideTheExe()
        {
            // The help PDF must be shipped in HelpFiles beside the executable.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(MainWindow.BinDir, "HelpFiles", "FlussViewer.pdf")));
            using (var main = new MainWindow())
            using (var windows = new ModalWindows())
            {
                // OnHelpButtonClicked is protected on Form, so it is called by reflection with a
                // new CancelEventArgs, as the title-bar help button would.
                typeof(Form).GetMethod("OnHelpButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(main.Form, new object[] { new CancelEventArgs() });
                // Mono opens no documents; on Windows the PDF's viewer starts instead.
                Assert.StartsWith(string.Format(TextResource.ERROR_SHOWING_HELP, ""), Assert.Single(windows.Messages));
            }
        }

        [Fact]
        public void F9_CloseDisposesTheProjectAndRemovesItsLockFile()
        {
            string project = FlussProject.Create();
            using (var main = new MainWindow())
            {
                main.Open(project);
                Assert.True(File.Exists(Path.ChangeExtension(project, ".ldbs")));

                // Closing hides the form and deletes the project's lock file.
                main.Click("buttonClose");

                Assert.False(main.Form.Visible);
                Assert.False(File.Exists(Path.ChangeExtension(project, ".ldbs")));
            }
        }

        [Fact]
        public void AProjectWithoutResultsIsReportedAndLeavesTheControlsDisabled()
        {
            using (var main = new MainWindow())
            {
                // A project without results adds a second message after the open title, and the
                // controls stay empty and disabled.
                Assert.Equal(new[] { TextResource.OPEN_PROJECT_TITLE, TextResource.NO_CALCULATION_RESULTS },
                    main.Open(FlussProject.Create(withResults: false)));

                Assert.Empty(main.Get<ComboBox>("comboBoxTimeStepStart").Items);
                Assert.False(main.Get<GroupBox>("groupBoxCalcSettings").Enabled);
                Assert.False(main.Get<Button>("buttonAnimate").Enabled);
            }
        }

        [Fact]
        public void HeightListsSplitAtEachSeparatorAndOneBadEntryRejectsTheList()
        {
            using (var main = new MainWindow())
            {
                var nfi = CultureInfo.InvariantCulture.NumberFormat;
                // ParseHeightValues is private and is reached through Call; with the invariant
                // format "2.5" parses, empty segments such as ";;" are skipped and spaces trimmed,
                // while any bad entry or a list with no number gives null.
                Assert.Equal(new[] { 1f, 2.5f, 3f, 4f }, (float[])main.Call("ParseHeightValues", " 1;;2.5 / 3|4 ", nfi));
                Assert.Null(main.Call("ParseHeightValues", "1 / x", nfi));
                Assert.Null(main.Call("ParseHeightValues", " / ", nfi));
                Assert.Null(main.Call("ParseHeightValues", "  ", nfi));
            }
        }

        [Fact]
        public void AnimateRefusesMinNotBelowMaxAndABadHeightListAndWritesNothing()
        {
            string project = FlussProject.Create();
            string settingsFile = Path.Combine(Path.GetDirectoryName(project), "river_fluss_viewer_settings");
            using (var main = new MainWindow())
            {
                main.Open(project);
                // Equal min and max count as invalid, not only min above max.
                main.Enter("textBoxMinLimit", "2");
                main.Enter("textBoxMaxLimit", "2");
                Assert.Equal(new[] { TextResource.MIN_MAX_LIMIT_VALUES_ERROR }, main.Click("buttonAnimate"));

                main.Get<RadioButton>("radioButtonHeightValues").Checked = true;
                // Set directly rather than through Enter; the list is checked again when Animate
                // is clicked.
                main.Get<Control>("vtbHeightValues").Text = "1 / x";
                Assert.Equal(new[] { TextResource.HEIGHT_VALUES_ERROR }, main.Click("buttonAnimate"));

                // Neither refusal writes the settings file, and the form stays open.
                Assert.False(File.Exists(settingsFile));
                Assert.True(main.Form.Visible);
            }
        }

        [Fact]
        public void ASettingsFileThatCannotBeReadLeavesTheDefaults()
        {
            string project = FlussProject.Create();
            // A colour component above 255 spoils the whole file, also the lines before it.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(project), "river_fluss_viewer_settings"),
                "CalculationValue:1\r\nTimeStepStart:2\r\nColorStart:300 0 0\r\nZFactor:2.000\r\n", Encoding.Unicode);
            using (var main = new MainWindow())
            {
                // The unreadable settings file is not reported; only the usual title message
                // appears.
                Assert.Equal(new[] { TextResource.OPEN_PROJECT_TITLE }, main.Open(project));

                // Every control keeps its default: the first quantity and step, DeepSkyBlue (the
                // "0 191 255" of a fresh file) and a Z factor shown as "1,0".
                Assert.Equal(0, main.Get<ComboBox>("comboBoxCalcValue").SelectedIndex);
                Assert.Equal(0, main.Get<ComboBox>("comboBoxTimeStepStart").SelectedIndex);
                Assert.Equal(Color.DeepSkyBlue.ToArgb(), main.Get<Button>("buttonStartColor").BackColor.ToArgb());
                Assert.Equal("1,0", main.Get<Control>("ntbZFactor").Text);
            }
        }
    }
}
