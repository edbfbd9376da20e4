using BaseLibrary.Controls;
using System;

namespace FlussViewer
{
    partial class Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.labelCalcValue = new System.Windows.Forms.Label();
            this.comboBoxCalcValue = new System.Windows.Forms.ComboBox();
            this.checkBoxIsoAreas = new System.Windows.Forms.CheckBox();
            this.checkBoxFlowArrows = new System.Windows.Forms.CheckBox();
            this.labelTimeStepStart = new System.Windows.Forms.Label();
            this.comboBoxTimeStepStart = new System.Windows.Forms.ComboBox();
            this.radioButtonHeightDelta = new System.Windows.Forms.RadioButton();
            this.radioButtonNumPlanes = new System.Windows.Forms.RadioButton();
            this.comboBoxTimeStepEnd = new System.Windows.Forms.ComboBox();
            this.labelTimeStepEnd = new System.Windows.Forms.Label();
            this.buttonAnimate = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelProject = new System.Windows.Forms.Label();
            this.textBoxProjectPath = new System.Windows.Forms.TextBox();
            this.buttonChooseProject = new System.Windows.Forms.Button();
            this.labelColorRange = new System.Windows.Forms.Label();
            this.buttonStartColor = new System.Windows.Forms.Button();
            this.buttonEndColor = new System.Windows.Forms.Button();
            this.ntbHeightDelta = new BaseLibrary.Controls.NumericTextBox();
            this.ntbNumPlanes = new BaseLibrary.Controls.NumericTextBox();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ntbAnimationInterval = new BaseLibrary.Controls.NumericTextBox();
            this.buttonCalcLimitValues = new System.Windows.Forms.Button();
            this.checkBoxInfiniteLoop = new System.Windows.Forms.CheckBox();
            this.radioButtonHeightValues = new System.Windows.Forms.RadioButton();
            this.vtbHeightValues = new BaseLibrary.Controls.ValidatingTextBox();
            this.ntbZFactor = new BaseLibrary.Controls.NumericTextBox();
            this.ntbFlowArrowsScaleFactor = new BaseLibrary.Controls.NumericTextBox();
            this.ntbTransparency = new BaseLibrary.Controls.NumericTextBox();
            this.textBoxMinLimit = new System.Windows.Forms.TextBox();
            this.textBoxMaxLimit = new System.Windows.Forms.TextBox();
            this.labelAnimationInterval = new System.Windows.Forms.Label();
            this.buttonFlowArrowsColor = new System.Windows.Forms.Button();
            this.labelFlowArrowsColor = new System.Windows.Forms.Label();
            this.groupBoxCalcSettings = new System.Windows.Forms.GroupBox();
            this.groupBoxColorSettings = new System.Windows.Forms.GroupBox();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.labelBackgroundColor = new System.Windows.Forms.Label();
            this.comboBoxInterpolationModel = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelTransparency = new System.Windows.Forms.Label();
            this.groupBoxLimitValues = new System.Windows.Forms.GroupBox();
            this.groupBoxAnimationSettings = new System.Windows.Forms.GroupBox();
            this.labelZFactor = new System.Windows.Forms.Label();
            this.groupBoxScaleSettings = new System.Windows.Forms.GroupBox();
            this.labelFlowArrowsScaleFactor = new System.Windows.Forms.Label();
            this.groupBoxCalcSettings.SuspendLayout();
            this.groupBoxColorSettings.SuspendLayout();
            this.groupBoxLimitValues.SuspendLayout();
            this.groupBoxAnimationSettings.SuspendLayout();
            this.groupBoxScaleSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCalcValue
            // 
            resources.ApplyResources(this.labelCalcValue, "labelCalcValue");
            this.labelCalcValue.Name = "labelCalcValue";
            // 
            // comboBoxCalcValue
            // 
            resources.ApplyResources(this.comboBoxCalcValue, "comboBoxCalcValue");
            this.comboBoxCalcValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCalcValue.FormattingEnabled = true;
            this.comboBoxCalcValue.Name = "comboBoxCalcValue";
            this.comboBoxCalcValue.SelectedIndexChanged += new System.EventHandler(this.comboBoxCalcValue_SelectedIndexChanged);
            // 
            // checkBoxIsoAreas
            // 
            resources.ApplyResources(this.checkBoxIsoAreas, "checkBoxIsoAreas");
            this.checkBoxIsoAreas.Checked = true;
            this.checkBoxIsoAreas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsoAreas.Name = "checkBoxIsoAreas";
            this.checkBoxIsoAreas.UseVisualStyleBackColor = true;
            this.checkBoxIsoAreas.CheckedChanged += new System.EventHandler(this.checkBoxDrawOption_CheckedChanged);
            // 
            // checkBoxFlowArrows
            // 
            resources.ApplyResources(this.checkBoxFlowArrows, "checkBoxFlowArrows");
            this.checkBoxFlowArrows.Checked = true;
            this.checkBoxFlowArrows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFlowArrows.Name = "checkBoxFlowArrows";
            this.checkBoxFlowArrows.UseVisualStyleBackColor = true;
            this.checkBoxFlowArrows.CheckedChanged += new System.EventHandler(this.checkBoxDrawOption_CheckedChanged);
            // 
            // labelTimeStepStart
            // 
            resources.ApplyResources(this.labelTimeStepStart, "labelTimeStepStart");
            this.labelTimeStepStart.Name = "labelTimeStepStart";
            // 
            // comboBoxTimeStepStart
            // 
            resources.ApplyResources(this.comboBoxTimeStepStart, "comboBoxTimeStepStart");
            this.comboBoxTimeStepStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeStepStart.FormattingEnabled = true;
            this.comboBoxTimeStepStart.Name = "comboBoxTimeStepStart";
            this.comboBoxTimeStepStart.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeStepStart_SelectedIndexChanged);
            // 
            // radioButtonHeightDelta
            // 
            resources.ApplyResources(this.radioButtonHeightDelta, "radioButtonHeightDelta");
            this.radioButtonHeightDelta.Name = "radioButtonHeightDelta";
            this.toolTip1.SetToolTip(this.radioButtonHeightDelta, resources.GetString("radioButtonHeightDelta.ToolTip"));
            this.radioButtonHeightDelta.UseVisualStyleBackColor = true;
            this.radioButtonHeightDelta.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonNumPlanes
            // 
            resources.ApplyResources(this.radioButtonNumPlanes, "radioButtonNumPlanes");
            this.radioButtonNumPlanes.Name = "radioButtonNumPlanes";
            this.toolTip1.SetToolTip(this.radioButtonNumPlanes, resources.GetString("radioButtonNumPlanes.ToolTip"));
            this.radioButtonNumPlanes.UseVisualStyleBackColor = true;
            this.radioButtonNumPlanes.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // comboBoxTimeStepEnd
            // 
            resources.ApplyResources(this.comboBoxTimeStepEnd, "comboBoxTimeStepEnd");
            this.comboBoxTimeStepEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeStepEnd.FormattingEnabled = true;
            this.comboBoxTimeStepEnd.Name = "comboBoxTimeStepEnd";
            this.comboBoxTimeStepEnd.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeStepEnd_SelectedIndexChanged);
            // 
            // labelTimeStepEnd
            // 
            resources.ApplyResources(this.labelTimeStepEnd, "labelTimeStepEnd");
            this.labelTimeStepEnd.Name = "labelTimeStepEnd";
            // 
            // buttonAnimate
            // 
            resources.ApplyResources(this.buttonAnimate, "buttonAnimate");
            this.buttonAnimate.Name = "buttonAnimate";
            this.buttonAnimate.UseVisualStyleBackColor = true;
            this.buttonAnimate.Click += new System.EventHandler(this.buttonAnimate_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelProject
            // 
            resources.ApplyResources(this.labelProject, "labelProject");
            this.labelProject.Name = "labelProject";
            // 
            // textBoxProjectPath
            // 
            resources.ApplyResources(this.textBoxProjectPath, "textBoxProjectPath");
            this.textBoxProjectPath.Name = "textBoxProjectPath";
            this.textBoxProjectPath.ReadOnly = true;
            // 
            // buttonChooseProject
            // 
            resources.ApplyResources(this.buttonChooseProject, "buttonChooseProject");
            this.buttonChooseProject.Name = "buttonChooseProject";
            this.buttonChooseProject.UseVisualStyleBackColor = true;
            this.buttonChooseProject.Click += new System.EventHandler(this.buttonChooseProject_Click);
            // 
            // labelColorRange
            // 
            resources.ApplyResources(this.labelColorRange, "labelColorRange");
            this.labelColorRange.Name = "labelColorRange";
            // 
            // buttonStartColor
            // 
            resources.ApplyResources(this.buttonStartColor, "buttonStartColor");
            this.buttonStartColor.Name = "buttonStartColor";
            this.buttonStartColor.UseVisualStyleBackColor = true;
            this.buttonStartColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // buttonEndColor
            // 
            resources.ApplyResources(this.buttonEndColor, "buttonEndColor");
            this.buttonEndColor.Name = "buttonEndColor";
            this.buttonEndColor.UseVisualStyleBackColor = true;
            this.buttonEndColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // ntbHeightDelta
            // 
            this.ntbHeightDelta.AllowZero = false;
            this.ntbHeightDelta.BackColor = System.Drawing.Color.White;
            this.ntbHeightDelta.DefaultText = "0.1";
            this.ntbHeightDelta.ErrorMessage = null;
            this.ntbHeightDelta.FormatString = "F3";
            resources.ApplyResources(this.ntbHeightDelta, "ntbHeightDelta");
            this.ntbHeightDelta.MaxValue = 0;
            this.ntbHeightDelta.MinValue = 0;
            this.ntbHeightDelta.Name = "ntbHeightDelta";
            this.ntbHeightDelta.NumberClass = BaseLibrary.Controls.NumberClass.All;
            this.ntbHeightDelta.NumberRange = BaseLibrary.Controls.NumberRange.PositiveOnly;
            this.ntbHeightDelta.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbHeightDelta.SelectAllUponEnter = false;
            this.ntbHeightDelta.SetDefaultTextOnLeave = false;
            this.ntbHeightDelta.ValidateUponInput = true;
            this.ntbHeightDelta.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // ntbNumPlanes
            // 
            this.ntbNumPlanes.AllowZero = false;
            this.ntbNumPlanes.BackColor = System.Drawing.Color.White;
            this.ntbNumPlanes.DefaultText = "15";
            this.ntbNumPlanes.ErrorMessage = null;
            this.ntbNumPlanes.FormatString = null;
            resources.ApplyResources(this.ntbNumPlanes, "ntbNumPlanes");
            this.ntbNumPlanes.MaxValue = 0;
            this.ntbNumPlanes.MinValue = 0;
            this.ntbNumPlanes.Name = "ntbNumPlanes";
            this.ntbNumPlanes.NumberClass = BaseLibrary.Controls.NumberClass.IntegersOnly;
            this.ntbNumPlanes.NumberRange = BaseLibrary.Controls.NumberRange.PositiveOnly;
            this.ntbNumPlanes.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbNumPlanes.SelectAllUponEnter = false;
            this.ntbNumPlanes.SetDefaultTextOnLeave = false;
            this.ntbNumPlanes.ValidateUponInput = true;
            this.ntbNumPlanes.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // labelMin
            // 
            resources.ApplyResources(this.labelMin, "labelMin");
            this.labelMin.Name = "labelMin";
            // 
            // labelMax
            // 
            resources.ApplyResources(this.labelMax, "labelMax");
            this.labelMax.Name = "labelMax";
            // 
            // ntbAnimationInterval
            // 
            this.ntbAnimationInterval.AllowZero = false;
            this.ntbAnimationInterval.BackColor = System.Drawing.Color.White;
            this.ntbAnimationInterval.DefaultText = "0.1";
            this.ntbAnimationInterval.ErrorMessage = null;
            this.ntbAnimationInterval.FormatString = "F3";
            resources.ApplyResources(this.ntbAnimationInterval, "ntbAnimationInterval");
            this.ntbAnimationInterval.MaxValue = 0;
            this.ntbAnimationInterval.MinValue = 0;
            this.ntbAnimationInterval.Name = "ntbAnimationInterval";
            this.ntbAnimationInterval.NumberClass = BaseLibrary.Controls.NumberClass.All;
            this.ntbAnimationInterval.NumberRange = BaseLibrary.Controls.NumberRange.PositiveOnly;
            this.ntbAnimationInterval.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbAnimationInterval.SelectAllUponEnter = false;
            this.ntbAnimationInterval.SetDefaultTextOnLeave = false;
            this.toolTip1.SetToolTip(this.ntbAnimationInterval, resources.GetString("ntbAnimationInterval.ToolTip"));
            this.ntbAnimationInterval.ValidateUponInput = true;
            this.ntbAnimationInterval.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // buttonCalcLimitValues
            // 
            this.buttonCalcLimitValues.Image = ImageResource.Calculator_16x;
            resources.ApplyResources(this.buttonCalcLimitValues, "buttonCalcLimitValues");
            this.buttonCalcLimitValues.Name = "buttonCalcLimitValues";
            this.toolTip1.SetToolTip(this.buttonCalcLimitValues, resources.GetString("buttonCalcLimitValues.ToolTip"));
            this.buttonCalcLimitValues.UseVisualStyleBackColor = true;
            this.buttonCalcLimitValues.Click += new System.EventHandler(this.buttonCalcLimitValues_Click);
            // 
            // checkBoxInfiniteLoop
            // 
            resources.ApplyResources(this.checkBoxInfiniteLoop, "checkBoxInfiniteLoop");
            this.checkBoxInfiniteLoop.Checked = true;
            this.checkBoxInfiniteLoop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInfiniteLoop.Name = "checkBoxInfiniteLoop";
            this.toolTip1.SetToolTip(this.checkBoxInfiniteLoop, resources.GetString("checkBoxInfiniteLoop.ToolTip"));
            this.checkBoxInfiniteLoop.UseVisualStyleBackColor = true;
            // 
            // radioButtonHeightValues
            // 
            resources.ApplyResources(this.radioButtonHeightValues, "radioButtonHeightValues");
            this.radioButtonHeightValues.Name = "radioButtonHeightValues";
            this.radioButtonHeightValues.TabStop = true;
            this.toolTip1.SetToolTip(this.radioButtonHeightValues, resources.GetString("radioButtonHeightValues.ToolTip"));
            this.radioButtonHeightValues.UseVisualStyleBackColor = true;
            this.radioButtonHeightValues.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // vtbHeightValues
            // 
            this.vtbHeightValues.BackColor = System.Drawing.Color.White;
            this.vtbHeightValues.DefaultText = null;
            this.vtbHeightValues.ErrorMessage = null;
            resources.ApplyResources(this.vtbHeightValues, "vtbHeightValues");
            this.vtbHeightValues.Name = "vtbHeightValues";
            this.vtbHeightValues.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.vtbHeightValues.SelectAllUponEnter = false;
            this.vtbHeightValues.SetDefaultTextOnLeave = false;
            this.toolTip1.SetToolTip(this.vtbHeightValues, resources.GetString("vtbHeightValues.ToolTip"));
            this.vtbHeightValues.ValidateUponInput = true;
            this.vtbHeightValues.Leave += new System.EventHandler(this.vtbHeightValues_Leave);
            // 
            // ntbZFactor
            // 
            this.ntbZFactor.AllowZero = false;
            this.ntbZFactor.BackColor = System.Drawing.Color.White;
            this.ntbZFactor.DefaultText = "1";
            this.ntbZFactor.ErrorMessage = null;
            this.ntbZFactor.FormatString = "F1";
            resources.ApplyResources(this.ntbZFactor, "ntbZFactor");
            this.ntbZFactor.MaxValue = 0;
            this.ntbZFactor.MinValue = 0;
            this.ntbZFactor.Name = "ntbZFactor";
            this.ntbZFactor.NumberClass = BaseLibrary.Controls.NumberClass.All;
            this.ntbZFactor.NumberRange = BaseLibrary.Controls.NumberRange.PositiveOnly;
            this.ntbZFactor.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbZFactor.SelectAllUponEnter = false;
            this.ntbZFactor.SetDefaultTextOnLeave = false;
            this.toolTip1.SetToolTip(this.ntbZFactor, resources.GetString("ntbZFactor.ToolTip"));
            this.ntbZFactor.ValidateUponInput = true;
            this.ntbZFactor.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // ntbFlowArrowsScaleFactor
            // 
            this.ntbFlowArrowsScaleFactor.AllowZero = false;
            this.ntbFlowArrowsScaleFactor.BackColor = System.Drawing.Color.White;
            this.ntbFlowArrowsScaleFactor.DefaultText = "1";
            this.ntbFlowArrowsScaleFactor.ErrorMessage = null;
            this.ntbFlowArrowsScaleFactor.FormatString = "F1";
            resources.ApplyResources(this.ntbFlowArrowsScaleFactor, "ntbFlowArrowsScaleFactor");
            this.ntbFlowArrowsScaleFactor.MaxValue = 0;
            this.ntbFlowArrowsScaleFactor.MinValue = 0;
            this.ntbFlowArrowsScaleFactor.Name = "ntbFlowArrowsScaleFactor";
            this.ntbFlowArrowsScaleFactor.NumberClass = BaseLibrary.Controls.NumberClass.All;
            this.ntbFlowArrowsScaleFactor.NumberRange = BaseLibrary.Controls.NumberRange.PositiveOnly;
            this.ntbFlowArrowsScaleFactor.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbFlowArrowsScaleFactor.SelectAllUponEnter = false;
            this.ntbFlowArrowsScaleFactor.SetDefaultTextOnLeave = false;
            this.toolTip1.SetToolTip(this.ntbFlowArrowsScaleFactor, resources.GetString("ntbFlowArrowsScaleFactor.ToolTip"));
            this.ntbFlowArrowsScaleFactor.ValidateUponInput = true;
            this.ntbFlowArrowsScaleFactor.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // ntbTransparency
            // 
            this.ntbTransparency.AllowZero = false;
            this.ntbTransparency.BackColor = System.Drawing.Color.White;
            this.ntbTransparency.DefaultText = "0";
            this.ntbTransparency.ErrorMessage = null;
            this.ntbTransparency.FormatString = "";
            resources.ApplyResources(this.ntbTransparency, "ntbTransparency");
            this.ntbTransparency.MaxValue = 100;
            this.ntbTransparency.MinValue = 0;
            this.ntbTransparency.Name = "ntbTransparency";
            this.ntbTransparency.NumberClass = BaseLibrary.Controls.NumberClass.IntegersOnly;
            this.ntbTransparency.NumberRange = BaseLibrary.Controls.NumberRange.CustomRange;
            this.ntbTransparency.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.ntbTransparency.SelectAllUponEnter = false;
            this.ntbTransparency.SetDefaultTextOnLeave = true;
            this.toolTip1.SetToolTip(this.ntbTransparency, resources.GetString("ntbTransparency.ToolTip"));
            this.ntbTransparency.ValidateUponInput = true;
            this.ntbTransparency.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // textBoxMinLimit
            // 
            resources.ApplyResources(this.textBoxMinLimit, "textBoxMinLimit");
            this.textBoxMinLimit.Name = "textBoxMinLimit";
            this.textBoxMinLimit.Leave += new System.EventHandler(this.textBoxLimitValue_Leave);
            // 
            // textBoxMaxLimit
            // 
            resources.ApplyResources(this.textBoxMaxLimit, "textBoxMaxLimit");
            this.textBoxMaxLimit.Name = "textBoxMaxLimit";
            this.textBoxMaxLimit.Leave += new System.EventHandler(this.textBoxLimitValue_Leave);
            // 
            // labelAnimationInterval
            // 
            resources.ApplyResources(this.labelAnimationInterval, "labelAnimationInterval");
            this.labelAnimationInterval.Name = "labelAnimationInterval";
            // 
            // buttonFlowArrowsColor
            // 
            resources.ApplyResources(this.buttonFlowArrowsColor, "buttonFlowArrowsColor");
            this.buttonFlowArrowsColor.Name = "buttonFlowArrowsColor";
            this.buttonFlowArrowsColor.UseVisualStyleBackColor = true;
            this.buttonFlowArrowsColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // labelFlowArrowsColor
            // 
            resources.ApplyResources(this.labelFlowArrowsColor, "labelFlowArrowsColor");
            this.labelFlowArrowsColor.Name = "labelFlowArrowsColor";
            // 
            // groupBoxCalcSettings
            // 
            resources.ApplyResources(this.groupBoxCalcSettings, "groupBoxCalcSettings");
            this.groupBoxCalcSettings.Controls.Add(this.labelCalcValue);
            this.groupBoxCalcSettings.Controls.Add(this.comboBoxCalcValue);
            this.groupBoxCalcSettings.Controls.Add(this.checkBoxIsoAreas);
            this.groupBoxCalcSettings.Controls.Add(this.checkBoxFlowArrows);
            this.groupBoxCalcSettings.Controls.Add(this.labelTimeStepStart);
            this.groupBoxCalcSettings.Controls.Add(this.comboBoxTimeStepStart);
            this.groupBoxCalcSettings.Controls.Add(this.labelTimeStepEnd);
            this.groupBoxCalcSettings.Controls.Add(this.comboBoxTimeStepEnd);
            this.groupBoxCalcSettings.Name = "groupBoxCalcSettings";
            this.groupBoxCalcSettings.TabStop = false;
            // 
            // groupBoxColorSettings
            // 
            resources.ApplyResources(this.groupBoxColorSettings, "groupBoxColorSettings");
            this.groupBoxColorSettings.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxColorSettings.Controls.Add(this.labelBackgroundColor);
            this.groupBoxColorSettings.Controls.Add(this.comboBoxInterpolationModel);
            this.groupBoxColorSettings.Controls.Add(this.label2);
            this.groupBoxColorSettings.Controls.Add(this.ntbTransparency);
            this.groupBoxColorSettings.Controls.Add(this.labelTransparency);
            this.groupBoxColorSettings.Controls.Add(this.buttonStartColor);
            this.groupBoxColorSettings.Controls.Add(this.labelColorRange);
            this.groupBoxColorSettings.Controls.Add(this.buttonFlowArrowsColor);
            this.groupBoxColorSettings.Controls.Add(this.labelFlowArrowsColor);
            this.groupBoxColorSettings.Controls.Add(this.buttonEndColor);
            this.groupBoxColorSettings.Name = "groupBoxColorSettings";
            this.groupBoxColorSettings.TabStop = false;
            // 
            // buttonBackgroundColor
            // 
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = true;
            this.buttonBackgroundColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // labelBackgroundColor
            // 
            resources.ApplyResources(this.labelBackgroundColor, "labelBackgroundColor");
            this.labelBackgroundColor.Name = "labelBackgroundColor";
            // 
            // comboBoxInterpolationModel
            // 
            resources.ApplyResources(this.comboBoxInterpolationModel, "comboBoxInterpolationModel");
            this.comboBoxInterpolationModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInterpolationModel.FormattingEnabled = true;
            this.comboBoxInterpolationModel.Items.AddRange(new object[] {
            resources.GetString("comboBoxInterpolationModel.Items"),
            resources.GetString("comboBoxInterpolationModel.Items1")});
            this.comboBoxInterpolationModel.Name = "comboBoxInterpolationModel";
            this.comboBoxInterpolationModel.SelectedIndexChanged += new System.EventHandler(this.comboBoxInterpolationModel_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelTransparency
            // 
            resources.ApplyResources(this.labelTransparency, "labelTransparency");
            this.labelTransparency.Name = "labelTransparency";
            // 
            // groupBoxLimitValues
            // 
            resources.ApplyResources(this.groupBoxLimitValues, "groupBoxLimitValues");
            this.groupBoxLimitValues.Controls.Add(this.vtbHeightValues);
            this.groupBoxLimitValues.Controls.Add(this.radioButtonHeightValues);
            this.groupBoxLimitValues.Controls.Add(this.textBoxMinLimit);
            this.groupBoxLimitValues.Controls.Add(this.radioButtonHeightDelta);
            this.groupBoxLimitValues.Controls.Add(this.radioButtonNumPlanes);
            this.groupBoxLimitValues.Controls.Add(this.ntbHeightDelta);
            this.groupBoxLimitValues.Controls.Add(this.ntbNumPlanes);
            this.groupBoxLimitValues.Controls.Add(this.textBoxMaxLimit);
            this.groupBoxLimitValues.Controls.Add(this.labelMin);
            this.groupBoxLimitValues.Controls.Add(this.labelMax);
            this.groupBoxLimitValues.Controls.Add(this.buttonCalcLimitValues);
            this.groupBoxLimitValues.Name = "groupBoxLimitValues";
            this.groupBoxLimitValues.TabStop = false;
            // 
            // groupBoxAnimationSettings
            // 
            resources.ApplyResources(this.groupBoxAnimationSettings, "groupBoxAnimationSettings");
            this.groupBoxAnimationSettings.Controls.Add(this.checkBoxInfiniteLoop);
            this.groupBoxAnimationSettings.Controls.Add(this.ntbAnimationInterval);
            this.groupBoxAnimationSettings.Controls.Add(this.labelAnimationInterval);
            this.groupBoxAnimationSettings.Name = "groupBoxAnimationSettings";
            this.groupBoxAnimationSettings.TabStop = false;
            // 
            // labelZFactor
            // 
            resources.ApplyResources(this.labelZFactor, "labelZFactor");
            this.labelZFactor.Name = "labelZFactor";
            // 
            // groupBoxScaleSettings
            // 
            resources.ApplyResources(this.groupBoxScaleSettings, "groupBoxScaleSettings");
            this.groupBoxScaleSettings.Controls.Add(this.ntbZFactor);
            this.groupBoxScaleSettings.Controls.Add(this.labelZFactor);
            this.groupBoxScaleSettings.Controls.Add(this.ntbFlowArrowsScaleFactor);
            this.groupBoxScaleSettings.Controls.Add(this.labelFlowArrowsScaleFactor);
            this.groupBoxScaleSettings.Name = "groupBoxScaleSettings";
            this.groupBoxScaleSettings.TabStop = false;
            // 
            // labelFlowArrowsScaleFactor
            // 
            resources.ApplyResources(this.labelFlowArrowsScaleFactor, "labelFlowArrowsScaleFactor");
            this.labelFlowArrowsScaleFactor.Name = "labelFlowArrowsScaleFactor";
            // 
            // Main
            // 
            this.AcceptButton = this.buttonAnimate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBoxScaleSettings);
            this.Controls.Add(this.groupBoxAnimationSettings);
            this.Controls.Add(this.groupBoxLimitValues);
            this.Controls.Add(this.groupBoxColorSettings);
            this.Controls.Add(this.groupBoxCalcSettings);
            this.Controls.Add(this.buttonChooseProject);
            this.Controls.Add(this.textBoxProjectPath);
            this.Controls.Add(this.labelProject);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonAnimate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Main";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.Main_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.groupBoxCalcSettings.ResumeLayout(false);
            this.groupBoxCalcSettings.PerformLayout();
            this.groupBoxColorSettings.ResumeLayout(false);
            this.groupBoxColorSettings.PerformLayout();
            this.groupBoxLimitValues.ResumeLayout(false);
            this.groupBoxLimitValues.PerformLayout();
            this.groupBoxAnimationSettings.ResumeLayout(false);
            this.groupBoxAnimationSettings.PerformLayout();
            this.groupBoxScaleSettings.ResumeLayout(false);
            this.groupBoxScaleSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelCalcValue;
        private System.Windows.Forms.ComboBox comboBoxCalcValue;
        private System.Windows.Forms.CheckBox checkBoxIsoAreas;
        private System.Windows.Forms.CheckBox checkBoxFlowArrows;
        private System.Windows.Forms.Label labelTimeStepStart;
        private System.Windows.Forms.ComboBox comboBoxTimeStepStart;
        private System.Windows.Forms.RadioButton radioButtonHeightDelta;
        private System.Windows.Forms.RadioButton radioButtonNumPlanes;
        private System.Windows.Forms.ComboBox comboBoxTimeStepEnd;
        private System.Windows.Forms.Label labelTimeStepEnd;
        private System.Windows.Forms.Button buttonAnimate;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelProject;
        private System.Windows.Forms.TextBox textBoxProjectPath;
        private System.Windows.Forms.Button buttonChooseProject;
        private System.Windows.Forms.Label labelColorRange;
        private System.Windows.Forms.Button buttonStartColor;
        private System.Windows.Forms.Button buttonEndColor;
        private NumericTextBox ntbHeightDelta;
        private NumericTextBox ntbNumPlanes;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonCalcLimitValues;
        private System.Windows.Forms.TextBox textBoxMinLimit;
        private System.Windows.Forms.TextBox textBoxMaxLimit;
        private System.Windows.Forms.Label labelAnimationInterval;
        private NumericTextBox ntbAnimationInterval;
        private System.Windows.Forms.Button buttonFlowArrowsColor;
        private System.Windows.Forms.Label labelFlowArrowsColor;
        private System.Windows.Forms.GroupBox groupBoxCalcSettings;
        private System.Windows.Forms.GroupBox groupBoxColorSettings;
        private System.Windows.Forms.GroupBox groupBoxLimitValues;
        private System.Windows.Forms.GroupBox groupBoxAnimationSettings;
        private System.Windows.Forms.CheckBox checkBoxInfiniteLoop;
        private System.Windows.Forms.RadioButton radioButtonHeightValues;
        private ValidatingTextBox vtbHeightValues;
        private NumericTextBox ntbZFactor;
        private System.Windows.Forms.Label labelZFactor;
        private System.Windows.Forms.GroupBox groupBoxScaleSettings;
        private NumericTextBox ntbFlowArrowsScaleFactor;
        private System.Windows.Forms.Label labelFlowArrowsScaleFactor;
        private NumericTextBox ntbTransparency;
        private System.Windows.Forms.Label labelTransparency;
        private System.Windows.Forms.ComboBox comboBoxInterpolationModel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonBackgroundColor;
        private System.Windows.Forms.Label labelBackgroundColor;
    }
}
