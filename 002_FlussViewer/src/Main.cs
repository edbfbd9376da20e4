/*
 * Runs a settings dialog for animating river calculation results: it opens a project database,
 * fills the time-step and calculation-value choices from a CalculationResultsManager, and lets the
 * user set colors, plane spacing, limits, scale and timing. Pressing Animate turns the controls
 * into a key/value dictionary, writes it as a UTF-16 text file next to the project database, and
 * starts FlussViewerGL.exe with that file's path while this form is hidden. Opening a project
 * reads the same file back, so the last settings used for that project reappear. Many assignments
 * raise change handlers that rewrite other controls, so the order of assignments in the setup
 * methods matters. The project and calcResultsManager fields are set by DoOpenProject and released
 * by DoCloseProject, and every handler reads them.
 */
using BaseLibrary;
using BaseLibrary.Controls;
using BaseLibrary.Database;
using BaseLibrary.Dialogs;
using BaseLibrary.Drawing;
using BaseLibrary.GlobalEnums;
using BaseLibrary.Misc;
using BaseLibrary.ProjectClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FlussViewer
{
    internal partial class Main : Form
    {
        /// <summary>
        /// Interpolation modes offered by comboBoxInterpolationModel. RGB is 0 and HUE is 1, which
        /// matches the combo box indexes and the integer written as ColorInterpolationModel to the
        /// settings file and cast back on load.
        /// </summary>
        private enum ColorInterpolationModel
        {
            RGB, HUE
        }

        /// <summary>
        /// Created once in the constructor. buttonColor_Click and the HUE branch of
        /// SetDefaultColorValues both call it.
        /// </summary>
        private readonly AciColorManager aciColorManager;

        /// <summary>
        /// Start folder for the open-file dialog. It is filled from the command-line project or
        /// from the first existing recent-project entry, and emptied after the first OK in the
        /// dialog.
        /// </summary>
        private string initialProjectDirectory;
        private ProjectManager projectManager;
        private Project project;

        /// <summary>
        /// Holds the time steps and results of the open project and is null after DoCloseProject.
        /// buttonCalcLimitValues_Click uses it without a null check; its button sits in
        /// groupBoxLimitValues, which SetDialogMode(false) disables.
        /// </summary>
        private CalculationResultsManager calcResultsManager;

        public Main()
        {
            // Designer setup must run first because every later step writes to the controls it
            // creates.
            InitializeComponent();

            aciColorManager = new AciColorManager();

            // Calculation values
            foreach (CalculationValue calcValue in CalculationValue.GetAllCalculationValues())
            {
                // The items are the CalculationValue objects themselves, so handlers cast
                // SelectedItem back to CalculationValue, and the combo shows each item's
                // Description property.
                comboBoxCalcValue.Items.Add(calcValue);
            }
            comboBoxCalcValue.DisplayMember = "Description";
            // Selecting the first item raises comboBoxCalcValue_SelectedIndexChanged, which sets
            // the visibility of the color and limit groups before any project is opened.
            comboBoxCalcValue.SelectedIndex = 0;

            // Fills the controls with defaults even without a project. DoOpenProject calls it
            // again before it loads saved settings.
            SetDefaultValues();

            // Set to no project mode
            SetDialogMode(false);

            // Add validation to a height value text box
            vtbHeightValues.ValidationAction = str => ParseHeightValues(str, NumberFormatInfo.CurrentInfo) != null;

            // Command line project
            initialProjectDirectory = "";
            // Element 0 is the executable, so only the second element is taken as a project file
            // path; any further arguments are ignored.
            string[] cmdLineArgs = Environment.GetCommandLineArgs();
            if (cmdLineArgs.Length > 1)
            {
                string cmdLineProject = cmdLineArgs[1];
                if (File.Exists(cmdLineProject))
                {
                    // Keeping the folder lets a later open dialog start where the command-line
                    // project lives.
                    initialProjectDirectory = Path.GetDirectoryName(cmdLineProject);

                    // No DoCloseProject call is needed here because no project has been opened
                    // yet.
                    DoOpenProject(cmdLineProject);
                }
                else
                {
                    // A missing command-line file only shows an error; the form still opens in
                    // no-project mode.
                    MessageBox.Show(string.Format(TextResource.ERROR_CMD_LINE_FILE_MISSING, cmdLineProject),
                        ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Recent project
            else
            {
                // Any failure while reading the registry is swallowed, which leaves
                // initialProjectDirectory empty.
                try
                {
                    // Entry names read under the registry path below; they are checked in this
                    // order.
                    string[] projs = { "Projektliste_1", "Projektliste_2", "Projektliste_3", "Projektliste_4", "Projektliste_5" };
                    string registryPath = "Software\\Cyviza\\Fluss";
                    RegistrySettings registrySettings = new RegistrySettings();
                    registrySettings.Read(registryPath, projs);
                    foreach (string proj in projs)
                    {
                        // File.Exists returns false for a null or empty path, so an absent entry
                        // simply moves the loop on to the next name.
                        var projectFile = SafeCast.ToString(registrySettings.GetItem(proj));
                        // Try next project in list if the first doesn't exist
                        if (File.Exists(projectFile))
                        {
                            // Only the folder is kept; the recent project itself is not opened.
                            initialProjectDirectory = Path.GetDirectoryName(projectFile);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region Dialog events

        /// <summary>
        /// Opens the PDF in the HelpFiles folder beside the executable with Process.Start. Any
        /// failure, such as a missing file, is shown as a message instead.
        /// </summary>
        private void Main_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "HelpFiles\\FlussViewer.pdf"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(TextResource.ERROR_SHOWING_HELP, ex.Message), ProgramInformation.ProgramInfo,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposes the open project whenever the window closes, whatever triggered the close.
            DoCloseProject();
        }

        private void buttonChooseProject_Click(object sender, EventArgs e)
        {
            // When initialProjectDirectory is empty, the dialog uses its own default starting
            // folder.
            OpenFileDialog choose = new OpenFileDialog();
            choose.Title = TextResource.OPEN_PROJECT_TITLE;
            choose.Filter = TextResource.FLUSS_PROJECT_FILTER;
            choose.InitialDirectory = initialProjectDirectory;
            if (choose.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The current project is closed only after the user confirms, so cancelling the dialog
            // keeps it open.
            DoCloseProject();
            DoOpenProject(choose.FileName);

            // Cleared so that later dialogs use the dialog's own starting folder instead of the
            // command-line or registry folder.
            initialProjectDirectory = "";
        }

        private void comboBoxCalcValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is cleared or nothing is selected, and there is
            // nothing to configure then.
            if (comboBoxCalcValue.SelectedItem == null)
            {
                return;
            }

            CalculationValue calcValue = (CalculationValue)this.comboBoxCalcValue.SelectedItem;
            // Limits from the previous calculation value do not apply to the new one, so both
            // boxes go back to the automatic label.
            ClearLimitValues();

            this.groupBoxColorSettings.Visible = calcValue.HasUserDefinedColors;

            // Chained assignment: all five min/max controls share one visibility flag.
            this.labelMin.Visible = this.textBoxMinLimit.Visible = this.labelMax.Visible =
                this.textBoxMaxLimit.Visible = this.buttonCalcLimitValues.Visible = calcValue.HasUserDefinedLimitValues;

            if (calcValue.HasUserDefinedPlanes)
            {
                // Each text box's visibility is set from its radio button here because setting
                // Checked below raises radioButton_CheckedChanged only when the state actually
                // changes.
                radioButtonHeightDelta.Visible = true;
                ntbHeightDelta.Visible = radioButtonHeightDelta.Checked;
                radioButtonNumPlanes.Visible = true;
                ntbNumPlanes.Visible = radioButtonNumPlanes.Checked;
                radioButtonHeightValues.Visible = true;
                vtbHeightValues.Visible = radioButtonHeightValues.Checked;
                // These three calculation value types start with a fixed number of planes, and all
                // others start with a height delta. Checking the radio raises
                // radioButton_CheckedChanged, which recomputes the other field from the limits.
                if (calcValue.CalcValueType == CalculationValueType.Wasserspiegel ||
                    calcValue.CalcValueType == CalculationValueType.Schleppspannung ||
                    calcValue.CalcValueType == CalculationValueType.Energielinienhoehe)
                {
                    radioButtonNumPlanes.Checked = true;
                }
                else
                {
                    radioButtonHeightDelta.Checked = true;
                }
            }
            else
            {
                // Without user-defined planes, all three choices and their input boxes are hidden,
                // but the radio states are left untouched.
                radioButtonHeightDelta.Visible = ntbHeightDelta.Visible = false;
                radioButtonHeightValues.Visible = vtbHeightValues.Visible = false;
                radioButtonNumPlanes.Visible = ntbNumPlanes.Visible = false;
            }

            // The group stays visible if it has either limits or planes to show.
            this.groupBoxLimitValues.Visible = calcValue.HasUserDefinedLimitValues || calcValue.HasUserDefinedPlanes;
        }

        private void checkBoxDrawOption_CheckedChanged(object sender, EventArgs e)
        {
            // Both checkboxes share this handler, so unchecking both disables Animate.
            buttonAnimate.Enabled = CanStartAnimation();
        }

        private void comboBoxTimeStepStart_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the end index at or after the start index. For example, with end at 2 and
            // start moved to 5, end becomes 5. That end change raises the partner handler, whose
            // Math.Min leaves start unchanged, so the two handlers do not loop.
            comboBoxTimeStepEnd.SelectedIndex = Math.Max(comboBoxTimeStepEnd.SelectedIndex, comboBoxTimeStepStart.SelectedIndex);
        }

        private void comboBoxTimeStepEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of the start rule: moving end before start pulls start back to the end index.
            comboBoxTimeStepStart.SelectedIndex = Math.Min(comboBoxTimeStepStart.SelectedIndex, comboBoxTimeStepEnd.SelectedIndex);
        }

        private void comboBoxInterpolationModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching the model replaces all four colors with that model's defaults and drops
            // the colors the user picked.
            SetDefaultColorValues();
        }

        private void buttonColor_Click(object sender, EventArgs e)
        {
            // Shared by the start, end, flow-arrow and background buttons. Each button's BackColor
            // is the color value itself, and GetAnimationSettings reads it later.
            Button bt = (Button)sender;
            if (GetSelectedColorInterpolationModel() == ColorInterpolationModel.RGB)
            {
                // RGB mode uses the standard full color dialog, seeded with the button's current
                // color.
                ColorDialog cd = new ColorDialog();
                cd.Color = bt.BackColor;
                cd.FullOpen = true;
                if (cd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                bt.BackColor = cd.Color;
            }
            else
            {
                // HUE mode uses the ACI dialog, which opens on whatever
                // aciColorManager.FindAciColor returns for the current color.
                AciColorDialog cd = new AciColorDialog(aciColorManager.FindAciColor(bt.BackColor));
                if (cd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                bt.BackColor = cd.GetSelectedColor().ToColor();
            }
        }

        private void textBoxLimitValue_Leave(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Parsing uses the current culture, the same culture used to format the result below.
            float value = 0;
            if (!float.TryParse(tb.Text, out value))
            {
                // Unparsable text is replaced with the automatic label, the same text that
                // ClearLimitValues sets.
                tb.Text = TextResource.AUTOMATIC_LABEL;
                return;
            }

            // A number is normalized to three decimals; for example, 12.5 is shown as 12.500 with
            // the current culture's decimal separator.
            tb.Text = string.Format("{0:F3}", value);
        }

        private void vtbHeightValues_Leave(object sender, EventArgs e)
        {
            // Valid input is rewritten in the " / "-separated, three-decimal form. Invalid input
            // is left as typed so the user can correct it.
            var heightValues = ParseHeightValues(this.vtbHeightValues.Text, NumberFormatInfo.CurrentInfo);
            if (heightValues != null)
            {
                vtbHeightValues.Text = FormatHeightValues(heightValues);
            }

            // Re-checks the button because the text may have changed between valid and invalid.
            buttonAnimate.Enabled = CanStartAnimation();
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            // Shared Leave handler for the numeric boxes, whose IsContentValid results feed
            // CanStartAnimation.
            buttonAnimate.Enabled = CanStartAnimation();
        }

        private void buttonCalcLimitValues_Click(object sender, EventArgs e)
        {
            // The progress dialog runs the manager's LoadCalculationResults callback. Cancelling
            // returns without touching the limit boxes.
            ProgressDialog progDlg = new ProgressDialog(TextResource.PROGRESS_DIALOG_CAPTION, true,
                new ProgressDialog.Callback(this.calcResultsManager.LoadCalculationResults));
            progDlg.ShowDialog();
            if (progDlg.OperationCancelled)
            {
                return;
            }

            CalculationValue calcValue = (CalculationValue)this.comboBoxCalcValue.SelectedItem;
            CalculationTimeStep st = (CalculationTimeStep)this.comboBoxTimeStepStart.SelectedItem;
            CalculationTimeStep et = (CalculationTimeStep)this.comboBoxTimeStepEnd.SelectedItem;
            // Computed for the selected calculation value and time-step range. Item1 goes to the
            // minimum box and Item2 to the maximum box, each with three decimals in the current
            // culture.
            var limits = this.calcResultsManager.GetLimitValues(calcValue, st, et);
            this.textBoxMinLimit.Text = string.Format("{0:F3}", limits.Item1);
            this.textBoxMaxLimit.Text = string.Format("{0:F3}", limits.Item2);
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // All three radios share this handler, and it fires for the radio being unchecked as
            // well as for the one being checked, so it reads the state of every button instead of
            // the sender.
            if (!this.radioButtonHeightValues.Checked)
            {
                // Delta and plane modes are derived from the min/max limits, so those inputs
                // become usable again.
                textBoxMinLimit.Enabled = textBoxMaxLimit.Enabled = buttonCalcLimitValues.Enabled = true;
                ntbHeightDelta.Visible = radioButtonHeightDelta.Checked;
                ntbNumPlanes.Visible = radioButtonNumPlanes.Checked;
                vtbHeightValues.Visible = false;

                // Recomputes the field that is not being edited. With the delta radio checked, the
                // delta comes from the plane count; with the planes radio checked, the count comes
                // from the delta.
                UpdateHeightDeltaNumPlanes(this.radioButtonHeightDelta.Checked, this.radioButtonNumPlanes.Checked);
            }
            else
            {
                // Explicit height values replace the limits, so the min/max boxes and the
                // calculation button are disabled rather than hidden.
                textBoxMinLimit.Enabled = textBoxMaxLimit.Enabled = buttonCalcLimitValues.Enabled = false;
                ntbHeightDelta.Visible = ntbNumPlanes.Visible = false;
                vtbHeightValues.Visible = true;
            }
        }

        private void buttonAnimate_Click(object sender, EventArgs e)
        {
            try
            {
                // Building the settings throws InvalidOperationException when min is not below max
                // or the height values cannot be read. The outer catch then shows that message,
                // and nothing is written or started.
                Dictionary<string, object> settings = GetAnimationSettings();
                // DoOpenProject reads this same path when it loads, so these settings come back
                // the next time this project is opened.
                string settingsFilePath = GetAnimationSettingsFilePath();
                WriteAnimationSettingsFile(settings, settingsFilePath);

                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The viewer runs from a FlussViewerGL subfolder beside this assembly and gets
                // that folder as its working directory.
                string flussViewerGLPath = Path.Combine(appPath, "FlussViewerGL");

                try
                {
                    // The form is hidden before the viewer starts. WaitForExit blocks this thread,
                    // so the form does not respond until the viewer ends.
                    this.Hide();
                    var procStartInfo = new ProcessStartInfo()
                    {
                        FileName = "FlussViewerGL.exe",
                        Arguments = string.Format("\"{0}\"", settingsFilePath),
                        WorkingDirectory = flussViewerGLPath
                    };
                    Process proc = new Process() { StartInfo = procStartInfo };
                    // If the start fails, for example because the executable is missing, the
                    // exception passes through the finally block, which shows the form again
                    // before the outer catch reports the error.
                    proc.Start();
                    proc.WaitForExit();
                }
                finally
                {
                    // Runs whether the viewer ended normally or failed to start.
                    this.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "FlussViewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so the project is closed through Main_FormClosing.
            Close();
        }

        #endregion

        /// <summary>
        /// Opens the database, loads the time steps, fills the time-step combos, applies defaults
        /// and then the saved settings, and finally enables the dialog. Callers close any previous
        /// project first.
        /// </summary>
        private void DoOpenProject(string projectDbPath)
        {
            try
            {
                // An InvalidOperationException from here or from any later step is reported as a
                // missing provider.
                projectManager = ProjectManagerFactory.Create(projectDbPath);
                project = projectManager.OpenProjectUnsafe<FlussProjectSettings>(projectDbPath, LisyProjectType.River,
                    DependencyDatabases.None);

                // Load calculation results
                calcResultsManager = new CalculationResultsManager(project);
                // Only the time steps are loaded here; the full results are loaded later, and only
                // when limits are calculated.
                calcResultsManager.LoadTimeSteps();
                if (calcResultsManager.GetTimeSteps().Count == 0)
                {
                    MessageBox.Show(TextResource.NO_CALCULATION_RESULTS, ProgramInformation.ProgramInfo,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning leaves the dialog disabled, because each caller has already
                    // switched to no-project mode, even though project and calcResultsManager are
                    // already assigned.
                    return;
                }

                // Add calculation time steps to comboboxes
                this.textBoxProjectPath.Text = projectDbPath;
                toolTip1.SetToolTip(this.textBoxProjectPath, projectDbPath);
                // Both lists get the same CalculationTimeStep objects in the same order, so an
                // index means the same step in each.
                comboBoxTimeStepStart.Items.Clear();
                comboBoxTimeStepEnd.Items.Clear();
                foreach (CalculationTimeStep timeStep in calcResultsManager.GetTimeSteps())
                {
                    comboBoxTimeStepStart.Items.Add(timeStep);
                    comboBoxTimeStepEnd.Items.Add(timeStep);
                }
                comboBoxTimeStepStart.DisplayMember = "Description";
                comboBoxTimeStepEnd.DisplayMember = "Description";
                comboBoxTimeStepStart.SelectedIndex = 0;
                // Start is set first, so the end handler's Math.Min keeps start at 0 while end
                // jumps to the last step, which selects the full range.
                comboBoxTimeStepEnd.SelectedIndex = comboBoxTimeStepEnd.Items.Count - 1;

                // Defaults go in before the saved file, so any setting missing from it, or left
                // unrestored after a read error, keeps its default.
                SetDefaultValues();
                // A missing or unreadable file yields null, which SetAnimationSettings ignores.
                SetAnimationSettings(ReadAnimationSettingsFile(GetAnimationSettingsFilePath()));

                // Activate main dialog
                SetDialogMode(true);
            }
            catch (InvalidOperationException)
            {
                // Reported as a missing data provider, and then the dialog is disabled.
                MessageBox.Show(TextResource.ERROR_MISSING_PROVIDER, ProgramInformation.ProgramInfo,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetDialogMode(false);
            }
            catch (System.Exception ex)
            {
                // Any other failure shows its message and disables the dialog; fields assigned
                // before the failure keep their values.
                MessageBox.Show(ex.Message, ProgramInformation.ProgramInfo,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetDialogMode(false);
            }
        }

        /// <summary>
        /// The project is disposed only if it exists and reports IsOpen. With no project, this just
        /// resets the controls.
        /// </summary>
        private void DoCloseProject()
        {
            if (this.project != null && this.project.IsOpen)
            {
                this.project.Dispose();
            }

            this.calcResultsManager = null;

            SetDialogMode(false);
            textBoxProjectPath.Text = "";
            comboBoxTimeStepStart.Items.Clear();
            comboBoxTimeStepEnd.Items.Clear();
            textBoxMinLimit.Text = textBoxMaxLimit.Text = "";
            // The plane inputs are emptied; SetDefaultValues in DoOpenProject refills them for the
            // next project.
            ntbHeightDelta.Text = ntbNumPlanes.Text = "";
        }

        /// <summary>
        /// Resets every user setting except the calculation value, the two draw options, the time
        /// steps, the infinite-loop flag and the height-values text.
        /// </summary>
        private void SetDefaultValues()
        {
            // Limit values
            ClearLimitValues();

            // Color values
            SetSelectedColorInterpolationModel(ColorInterpolationModel.RGB);
            // If the combo was already at index 0, setting the RGB model raised no change event,
            // so this call is what resets the colors in that case.
            SetDefaultColorValues();
            ntbTransparency.Text = "0";

            // Height delta / number of planes
            radioButtonHeightDelta.Checked = true;
            // Checking the delta radio raises radioButton_CheckedChanged, which can overwrite the
            // delta field, so the texts are set afterwards.
            ntbHeightDelta.Text = string.Format("{0:F3}", 0.1f);
            ntbNumPlanes.Text = "15";

            // Scale / Animation values
            ntbFlowArrowsScaleFactor.Text = string.Format("{0:F1}", 1.0f);
            ntbZFactor.Text = string.Format("{0:F1}", 1.0f);
            ntbAnimationInterval.Text = string.Format("{0:F1}", 0.1f);
        }

        private void SetDefaultColorValues()
        {
            // Each model has its own default palette; the HUE palette takes four entries from
            // aciColorManager by index.
            if (GetSelectedColorInterpolationModel() == ColorInterpolationModel.RGB)
            {
                buttonStartColor.BackColor = Color.DeepSkyBlue;
                buttonEndColor.BackColor = Color.DarkBlue;
                buttonFlowArrowsColor.BackColor = Color.DarkOrange;
                // A near-black background in RGB mode, which GetAnimationSettings writes as "10 10
                // 10".
                buttonBackgroundColor.BackColor = Color.FromArgb(10, 10, 10);
            }
            else
            {
                buttonStartColor.BackColor = aciColorManager.GetAciColor(30).ToColor();
                buttonEndColor.BackColor = aciColorManager.GetAciColor(150).ToColor();
                buttonFlowArrowsColor.BackColor = aciColorManager.GetAciColor(172).ToColor();
                buttonBackgroundColor.BackColor = aciColorManager.GetAciColor(250).ToColor();
            }
        }

        private void ClearLimitValues()
        {
            // GetAnimationSettings writes a limit only when its box parses as a float.
            textBoxMinLimit.Text = textBoxMaxLimit.Text = TextResource.AUTOMATIC_LABEL;
        }

        /// <summary>
        /// Keeps the height delta and the plane count consistent with the span between the min and
        /// max limits. It does nothing unless both limits parse as floats in the current culture.
        /// </summary>
        private void UpdateHeightDeltaNumPlanes(bool updateHeightDelta, bool updateNumPlanes)
        {
            float limitMin = 0f;
            float limitMax = 0f;
            bool bLimitMinOk = float.TryParse(textBoxMinLimit.Text, out limitMin);
            bool bLimitMaxOk = float.TryParse(textBoxMaxLimit.Text, out limitMax);
            if (!bLimitMinOk || !bLimitMaxOk)
            {
                return;
            }

            // The span is used in both directions; for example, min 10.000 and max 12.000 give 2.
            float delta = limitMax - limitMin;
            if (updateHeightDelta)
            {
                int numPlanes = 0;
                int.TryParse(ntbNumPlanes.Text, out numPlanes);
                if (numPlanes != 0)
                {
                    // With a span of 2 and 15 planes, the delta becomes 0.133. A plane count that
                    // does not parse counts as 0 and clears the delta box instead of dividing.
                    float heightDelta = delta / numPlanes;
                    ntbHeightDelta.Text = string.Format("{0:F3}", heightDelta);
                }
                else
                {
                    ntbHeightDelta.Text = "";
                }
            }
            else if (updateNumPlanes)
            {
                float heightDelta = 0;
                float.TryParse(ntbHeightDelta.Text, out heightDelta);
                // Rounding to three decimals matches what the box shows, so the count is computed
                // from the visible value.
                heightDelta = (float)Math.Round(heightDelta, 3);
                if (heightDelta != 0)
                {
                    // Ceiling makes the planes cover the full span. For example, a span of 2 and a
                    // delta of 0.150 give 13.33, rounded up to 14; the rounded delta is written
                    // back as well.
                    int numPlanes = (int)Math.Ceiling(delta / heightDelta);
                    ntbHeightDelta.Text = string.Format("{0:F3}", heightDelta);
                    ntbNumPlanes.Text = numPlanes.ToString();
                }
                else
                {
                    // A zero or unparsable delta clears the plane count instead of dividing by
                    // zero.
                    ntbNumPlanes.Text = "";
                }
            }
        }

        /// <summary>
        /// Enables or disables all five setting groups together. Animate also needs
        /// CanStartAnimation, so it stays off in no-project mode.
        /// </summary>
        private void SetDialogMode(bool controlsActive)
        {
            groupBoxCalcSettings.Enabled = controlsActive;
            groupBoxColorSettings.Enabled = controlsActive;
            groupBoxLimitValues.Enabled = controlsActive;
            groupBoxScaleSettings.Enabled = controlsActive;
            groupBoxAnimationSettings.Enabled = controlsActive;

            buttonAnimate.Enabled = (controlsActive && CanStartAnimation());
        }

        private bool CanStartAnimation()
        {
            bool projectOpen = (this.project != null && this.project.IsOpen);
            bool isoAreasOrFlowArrows = (checkBoxIsoAreas.Checked || checkBoxFlowArrows.Checked);
            bool timeStepsSelected = (comboBoxTimeStepStart.SelectedIndex != -1 &&
                comboBoxTimeStepEnd.SelectedIndex != -1);
            bool transparencyOk = ntbTransparency.IsContentValid();
            // && binds tighter than ||, so only the input box of the checked radio is validated;
            // for example, an invalid plane count is ignored while the delta radio is checked.
            bool heightDeltaNumPlanesOrHeightValuesOk = (radioButtonHeightDelta.Checked && ntbHeightDelta.IsContentValid()
                || radioButtonNumPlanes.Checked && ntbNumPlanes.IsContentValid()
                || radioButtonHeightValues.Checked && vtbHeightValues.IsContentValid());
            bool scaleSettingsOk = ntbFlowArrowsScaleFactor.IsContentValid()
                && ntbZFactor.IsContentValid();
            bool animationSettingsOk = ntbAnimationInterval.IsContentValid();

            // Every check must pass for Animate to be enabled.
            return projectOpen && isoAreasOrFlowArrows && timeStepsSelected && transparencyOk
                && heightDeltaNumPlanesOrHeightValuesOk && scaleSettingsOk && animationSettingsOk;
        }

        private ColorInterpolationModel GetSelectedColorInterpolationModel()
        {
            // Index -1, meaning no selection, falls through to the exception.
            if (comboBoxInterpolationModel.SelectedIndex == 0)
            {
                return ColorInterpolationModel.RGB;
            }
            else if (comboBoxInterpolationModel.SelectedIndex == 1)
            {
                return ColorInterpolationModel.HUE;
            }

            throw new InvalidOperationException("Cannot determine selected color interpolation model");
        }

        /// <summary>
        /// Setting SelectedIndex raises comboBoxInterpolationModel_SelectedIndexChanged when the
        /// index changes, which resets all colors to the new model's defaults, so saved colors must
        /// be applied after this call.
        /// </summary>
        private void SetSelectedColorInterpolationModel(ColorInterpolationModel model)
        {
            if (model == ColorInterpolationModel.RGB)
            {
                comboBoxInterpolationModel.SelectedIndex = 0;
            }
            else if (model == ColorInterpolationModel.HUE)
            {
                comboBoxInterpolationModel.SelectedIndex = 1;
            }
            else
            {
                // Reached only for enum values other than RGB and HUE, such as an out-of-range
                // integer cast from a settings file; SetAnimationSettings catches it.
                throw new ArgumentException(string.Format("Unknown color interpolation model: {0}", model));
            }
        }

        /// <summary>
        /// Accepts values separated by '/', ';' or '|'. For example, "1.5 / 2 / 3" gives 1.5, 2 and
        /// 3 when nfi uses '.' as its decimal separator. Blank input, no tokens or any unparsable
        /// token returns null.
        /// </summary>
        private float[] ParseHeightValues(string str, NumberFormatInfo nfi)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            str = str.Trim();
            // Empty pieces from doubled separators, as in "1;;2", are dropped instead of failing
            // the parse.
            var tokens = str.Split(new char[] { '/', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 0)
            {
                return null;
            }

            float[] floats = new float[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                // NumberStyles.Float allows the spaces left around each token, a leading sign and
                // an exponent, but not thousands separators.
                if (!float.TryParse(tokens[i], NumberStyles.Float, nfi, out floats[i]))
                {
                    return null;
                }
            }

            return floats;
        }

        /// <summary>
        /// Produces the form shown in vtbHeightValues; for example, 1.5 and 2 become "1.500 /
        /// 2.000" with the current culture's decimal separator. '/' is a separator that
        /// ParseHeightValues accepts, so the text parses back.
        /// </summary>
        private string FormatHeightValues(float[] heightValues)
        {
            return string.Join(" / ", heightValues.Select(hv => string.Format("{0:F3}", hv)));
        }

        #region Animation settings

        /// <summary>
        /// Turns the current controls into the key/value pairs written to the viewer's settings
        /// file. Numbers use '.' and colors use "R G B", so the file reads the same in any locale
        /// and ReadAnimationSettingsFile can type the values back.
        /// </summary>
        private Dictionary<string, object> GetAnimationSettings()
        {
            // Flussviewer GUI
            CalculationValue calcValue = (CalculationValue)comboBoxCalcValue.SelectedItem;
            // The casts need a selection; CanStartAnimation requires both time steps before
            // Animate is enabled.
            CalculationTimeStep startCalcTimeStep = (CalculationTimeStep)comboBoxTimeStepStart.SelectedItem;
            CalculationTimeStep endCalcTimeStep = (CalculationTimeStep)comboBoxTimeStepEnd.SelectedItem;
            Color colorStart = buttonStartColor.BackColor;
            Color colorEnd = buttonEndColor.BackColor;
            Color colorFlowArrows = buttonFlowArrowsColor.BackColor;
            Color colorBackground = buttonBackgroundColor.BackColor;

            // Number format info
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            // Helper functions to convert numeric values to string in a locale-independent manner
            Func<float, string> F3 = f => string.Format(nfi, "{0:F3}", f);
            // Alpha is dropped; for example, Color.FromArgb(10, 10, 10) becomes "10 10 10".
            Func<Color, string> color2str = c => string.Format("{0} {1} {2}", c.R, c.G, c.B);

            // Settings
            Dictionary<string, object> settings = new Dictionary<string, object>();
            settings["ProjectPath"] = textBoxProjectPath.Text;
            // Stored as the enum's integer value, which SetAnimationSettings compares with each
            // combo item's CalcValueType.
            settings["CalculationValue"] = (int)calcValue.CalcValueType;
            settings["IsoAreas"] = checkBoxIsoAreas.Checked ? 1 : 0;
            settings["FlowArrows"] = checkBoxFlowArrows.Checked ? 1 : 0;
            // Time steps are stored by their TimeStep number, not by combo index, so a saved
            // selection is found again by value.
            settings["TimeStepStart"] = startCalcTimeStep.TimeStep;
            settings["TimeStepEnd"] = endCalcTimeStep.TimeStep;

            // For this calculation value only the background color is written; the color model,
            // the other colors, transparency and plane settings are left out.
            if (calcValue.CalcValueType == CalculationValueType.StarkregenUeberflutungstiefenBW)
            {
                settings["ColorBackground"] = color2str(colorBackground);
            }
            else
            {
                // Colors
                settings["ColorInterpolationModel"] = (int)GetSelectedColorInterpolationModel();
                settings["ColorStart"] = color2str(colorStart);
                settings["ColorEnd"] = color2str(colorEnd);
                settings["ColorFlowArrows"] = color2str(colorFlowArrows);
                settings["ColorBackground"] = color2str(colorBackground);
                // Unparsable transparency becomes 0 through TryParse.
                int transparency = 0;
                int.TryParse(ntbTransparency.Text, out transparency);
                settings["Transparency"] = transparency;

                if (calcValue.CalcValueType == CalculationValueType.Ueberflutungsflaeche)
                {
                    // Flood area is drawn as one plane
                    settings["NumPlanes"] = 1;
                }
                else
                {
                    // Planes
                    if (!radioButtonHeightValues.Checked)
                    {
                        // Min/max limits
                        float minVal = 0f, maxVal = 0f;
                        bool bMinValOk = float.TryParse(textBoxMinLimit.Text, out minVal);
                        bool bMaxValOk = float.TryParse(textBoxMaxLimit.Text, out maxVal);
                        if (bMinValOk && bMaxValOk)
                        {
                            // Check if max > min
                            if (minVal >= maxVal)
                            {
                                // Equal values also fail, for example min 5.000 and max 5.000. The
                                // message reaches the user through the catch in
                                // buttonAnimate_Click.
                                throw new InvalidOperationException(TextResource.MIN_MAX_LIMIT_VALUES_ERROR);
                            }

                            // Both values need to be written to be useful
                            settings["MinLimit"] = F3(minVal);
                            settings["MaxLimit"] = F3(maxVal);
                        }
                        else if (bMinValOk)
                        {
                            // Write only min limit because only it might be useful
                            settings["MinLimit"] = F3(minVal);
                        }
                        else if (bMaxValOk)
                        {
                            // Write only max limit because only it might be useful
                            settings["MaxLimit"] = F3(maxVal);
                        }
                        // If both aren't good, no limits will be written

                        // Height delta or number of plnanes
                        float heightDelta = 0.1f;
                        // A delta that does not parse becomes 0, and the value is written only
                        // when the delta radio is checked.
                        float.TryParse(ntbHeightDelta.Text, out heightDelta);
                        if (radioButtonHeightDelta.Checked)
                        {
                            settings["HeightDelta"] = F3(heightDelta);
                        }
                        else if (radioButtonNumPlanes.Checked)
                        {
                            // The plane count is passed as typed; ReadAnimationSettingsFile reads
                            // digit-only text back as an int.
                            settings["NumPlanes"] = ntbNumPlanes.Text;
                        }
                    }
                    else
                    {
                        var heightValues = ParseHeightValues(this.vtbHeightValues.Text, NumberFormatInfo.CurrentInfo);
                        if (heightValues == null)
                        {
                            // Thrown when the text is blank or contains any unparsable token.
                            throw new InvalidOperationException(TextResource.HEIGHT_VALUES_ERROR);
                        }

                        // Written with ';' and '.' whatever the user's culture, for example
                        // "1.500;2.000".
                        settings["HeightValues"] = string.Join(";", heightValues.Select(hv => F3(hv)));
                    }
                }
            }

            // Scale
            float flowArrowsScaleFactor = 1f;
            // Text that does not parse becomes 0, as with the other TryParse calls here.
            float.TryParse(ntbFlowArrowsScaleFactor.Text, out flowArrowsScaleFactor);
            settings["FlowArrowScaleFactor"] = F3(flowArrowsScaleFactor);

            float zFactor = 1f;
            float.TryParse(ntbZFactor.Text, out zFactor);
            settings["ZFactor"] = F3(zFactor);

            // Animation
            float animationInterval = 0.1f;
            float.TryParse(ntbAnimationInterval.Text, out animationInterval);
            settings["AnimationInterval"] = F3(animationInterval);
            // Booleans are written as 1 or 0 and read back as ints.
            settings["InfiniteLoop"] = checkBoxInfiniteLoop.Checked ? 1 : 0;

            return settings;
        }

        /// <summary>
        /// Applies a dictionary from ReadAnimationSettingsFile on top of the defaults. The order of
        /// assignments follows the change handlers that each control raises.
        /// </summary>
        private void SetAnimationSettings(Dictionary<string, object> settings)
        {
            if (settings == null)
            {
                return;
            }

            // Helper function to format a float value with the specified precision
            Func<float, int, string> F = (float f, int prec) =>
            {
                // Formats with the current culture, so a saved 0.500 may appear as "0,500".
                return f.ToString("F" + prec.ToString());
            };

            // A missing required key or a value of the wrong boxed type throws. The catch then
            // skips all remaining assignments, while those already made stay.
            try
            {
                // Calculation values
                TrySelectComboBoxItem(comboBoxCalcValue, cbItem => (int)((CalculationValue)cbItem).CalcValueType,
                    (int)settings["CalculationValue"]);
                // The calculation value, selected just above, must come before the limits and
                // planes, because its change handler clears the limits and resets the plane radio.
                checkBoxIsoAreas.Checked = (int)settings["IsoAreas"] != 0;
                checkBoxFlowArrows.Checked = (int)settings["FlowArrows"] != 0;
                // Start goes first; the time-step handlers then keep start at or before end, so a
                // saved start beyond the current end also moves end.
                TrySelectComboBoxItem(comboBoxTimeStepStart, cbItem => ((CalculationTimeStep)cbItem).TimeStep, (int)settings["TimeStepStart"]);
                TrySelectComboBoxItem(comboBoxTimeStepEnd, cbItem => ((CalculationTimeStep)cbItem).TimeStep, (int)settings["TimeStepEnd"]);

                // Colors
                if (settings.ContainsKey("ColorInterpolationModel"))
                {
                    // Unboxing the stored int as the enum works because the enum's underlying type
                    // is int. The model is set before the colors because its change handler resets
                    // them.
                    SetSelectedColorInterpolationModel((ColorInterpolationModel)settings["ColorInterpolationModel"]);
                }
                if (settings.ContainsKey("ColorStart"))
                {
                    buttonStartColor.BackColor = (Color)settings["ColorStart"];
                }
                if (settings.ContainsKey("ColorEnd"))
                {
                    buttonEndColor.BackColor = (Color)settings["ColorEnd"];
                }
                if (settings.ContainsKey("ColorFlowArrows"))
                {
                    buttonFlowArrowsColor.BackColor = (Color)settings["ColorFlowArrows"];
                }
                if (settings.ContainsKey("ColorBackground"))
                {
                    buttonBackgroundColor.BackColor = (Color)settings["ColorBackground"];
                }
                if (settings.ContainsKey("Transparency"))
                {
                    // Shown through ToString, whether the value was read back as an int or as a
                    // string.
                    ntbTransparency.Text = settings["Transparency"].ToString();
                }

                // Limits / heights
                if (settings.ContainsKey("MinLimit"))
                {
                    // Limits are restored before the plane radios, so radioButton_CheckedChanged
                    // computes with the saved span.
                    textBoxMinLimit.Text = F((float)settings["MinLimit"], 3);
                }
                if (settings.ContainsKey("MaxLimit"))
                {
                    textBoxMaxLimit.Text = F((float)settings["MaxLimit"], 3);
                }
                if (settings.ContainsKey("HeightDelta"))
                {
                    // Each radio is checked before its text is set, because the Checked change
                    // recomputes the fields and the text assignment must come last to win. If
                    // several plane keys are present, the last one handled here decides the mode.
                    radioButtonHeightDelta.Checked = true;
                    ntbHeightDelta.Text = F((float)settings["HeightDelta"], 3);
                }
                if (settings.ContainsKey("NumPlanes"))
                {
                    radioButtonNumPlanes.Checked = true;
                    ntbNumPlanes.Text = settings["NumPlanes"].ToString();
                }
                if (settings.ContainsKey("HeightValues"))
                {
                    radioButtonHeightValues.Checked = true;
                    // Already reformatted by ReadAnimationSettingsFile into the culture-dependent
                    // " / " form.
                    vtbHeightValues.Text = (string)settings["HeightValues"];
                }

                // Scale / Animation settings
                ntbFlowArrowsScaleFactor.Text = F((float)settings["FlowArrowScaleFactor"], 1);
                ntbZFactor.Text = F((float)settings["ZFactor"], 1);
                ntbAnimationInterval.Text = F((float)settings["AnimationInterval"], 3);
                checkBoxInfiniteLoop.Checked = (int)settings["InfiniteLoop"] != 0;
            }
            catch (Exception)
            {
                // Just don't write old setitngs if something went wrong reading them
                // Default ones will still be set
            }
        }

        /// <summary>
        /// Selects the first item whose extracted value equals referenceValue. No match leaves the
        /// selection as it was.
        /// </summary>
        private void TrySelectComboBoxItem(ComboBox cb, Func<object, int> getCbItemValue, int referenceValue)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                int itemValue = getCbItemValue(cb.Items[i]);
                if (itemValue == referenceValue)
                {
                    cb.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Parses "key:value" lines into typed values: RGB triples to Color, decimal numbers to
        /// float, digit-only values to int and everything else to string. Returns null for a
        /// missing file or for any read or parse error.
        /// </summary>
        private Dictionary<string, object> ReadAnimationSettingsFile(string settingsFilePath)
        {
            if (!File.Exists(settingsFilePath))
            {
                return null;
            }

            // Define regex
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            // A float needs digits on both sides of '.', may start with '-' and has no exponent,
            // e.g. "-12.500" becomes a float. "15" matches only regInt and becomes an int. Any
            // other value is stored as a string.
            Regex regFloat = new Regex("^-?\\d+\\.\\d+$");
            // Digits only, so a negative whole number stays a string.
            Regex regInt = new Regex("^\\d+$");
            // Exactly three digit groups separated by single whitespace characters, as color2str
            // writes them.
            Regex regColor = new Regex("^(?<r>\\d+)\\s(?<g>\\d+)\\s(?<b>\\d+)$");

            try
            {
                Dictionary<string, object> settings = new Dictionary<string, object>();
                // Must match the Unicode (UTF-16) encoding that WriteAnimationSettingsFile uses.
                string[] lines = File.ReadAllLines(settingsFilePath, Encoding.Unicode);
                foreach (string line in lines)
                {
                    // Splitting at the first colon keeps any colons inside the value, so a
                    // "ProjectPath:C:\x" line gives the key "ProjectPath" and the value "C:\x".
                    // Lines without a colon are skipped.
                    int idx = line.IndexOf(':');
                    if (idx != -1)
                    {
                        string key = line.Substring(0, idx);
                        string val = line.Substring(idx + 1);
                        // Height values get their own parsing so the ';' list becomes the display
                        // form instead of a plain string; an unparsable list is dropped.
                        if (key.Equals("HeightValues", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Manually parse height values
                            var heightValues = ParseHeightValues(val, nfi);
                            if (heightValues != null)
                            {
                                settings[key] = FormatHeightValues(heightValues);
                            }
                        }
                        else
                        {
                            // Automatically parse settings
                            Match m = regColor.Match(val);
                            // Color is tried first, so "10 10 10" becomes a Color. Color.FromArgb
                            // throws for a component above 255, which makes the whole read return
                            // null.
                            if (m.Success)
                            {
                                // RGB color
                                int r = int.Parse(m.Result("${r}"));
                                int g = int.Parse(m.Result("${g}"));
                                int b = int.Parse(m.Result("${b}"));
                                // An alpha of 255 is implied.
                                settings[key] = Color.FromArgb(r, g, b);
                            }
                            else if (regFloat.Match(val).Success)
                            {
                                // Float value
                                settings[key] = float.Parse(val, nfi);
                            }
                            else if (regInt.Match(val).Success)
                            {
                                // Int value
                                settings[key] = int.Parse(val);
                            }
                            else
                            {
                                // String value
                                settings[key] = val;
                            }
                        }
                    }
                }

                return settings;
            }
            catch (Exception)
            {
                // Just don't read old settings if something went wrong
                return null;
            }
        }

        /// <summary>
        /// Writes one "key:value" line per entry using each value's ToString; the strings from F3
        /// and color2str already carry their final form.
        /// </summary>
        private void WriteAnimationSettingsFile(Dictionary<string, object> settings, string settingsFilePath)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in settings)
            {
                sb.AppendLine(string.Format("{0}:{1}", kv.Key, kv.Value));
            }

            // Replaces any previous file. I/O errors propagate to the catch in
            // buttonAnimate_Click.
            File.WriteAllText(settingsFilePath, sb.ToString(), Encoding.Unicode);
        }

        /// <summary>
        /// Places the file beside the project database, named after it and with no extension; for
        /// example, a database river.sqlite gives river_fluss_viewer_settings in the same folder.
        /// Without a project, a fixed file in the temp folder is used.
        /// </summary>
        private string GetAnimationSettingsFilePath()
        {
            if (this.project != null)
            {
                // ProjectDb.Database is used as the database file path for both the folder and the
                // base name.
                string projectDir = Path.GetDirectoryName(this.project.ProjectDb.Database);
                string projectName = (Path.GetFileNameWithoutExtension(this.project.ProjectDb.Database));
                return Path.Combine(projectDir, string.Format("{0}_fluss_viewer_settings", projectName));
            }

            return Path.Combine(Path.GetTempPath(), "fluss_viewer_settings");
        }

        #endregion
    }
}
