/*
 * Hosts the main window of a temperature and humidity logger, with three tabs. The Real-Time tab
 * has rolling and bar graphs that trade places with a session graph. The Settings tab holds the
 * unit, alarm thresholds and flags, and the Saved Data tab lists data files to plot. Settings are
 * read from a key under HKEY_CURRENT_USER when the form is built and written back only on Save,
 * and the results are exposed through properties. Readings arrive through PlotBarGraph and
 * PlotRollingGraph, while the session graph draws a copy of the current data file taken while
 * m_EvtFileLock is reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using GraphControl;
using ELUSBRTLib;

namespace ELUSBRT
{
    /// <summary>
    /// Most handlers wrap their body in a try with an empty catch, so a failing step leaves the
    /// form in whatever state the earlier lines produced.
    /// </summary>
    public class GraphContainer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created signalled; ToggleView resets it only while it copies the current data file, so
        /// code waiting on it blocks during that copy and passes straight through at all other
        /// times.
        /// </summary>
        public ManualResetEvent m_EvtFileLock = new ManualResetEvent(true);
				
        /// <summary>
        /// Designer container, disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.TabControl tabControlSettings;
        public System.Windows.Forms.TabPage tabPageRealTime;
        public System.Windows.Forms.TabPage tabPageSettings;
        public System.Windows.Forms.TabPage tabPageSavedData;
        private System.Windows.Forms.GroupBox groupBoxAlarmLevel;
        private System.Windows.Forms.CheckBox checkBoxNoBackup;
        private System.Windows.Forms.CheckBox checkBoxTaskBarReading;
        private System.Windows.Forms.CheckBox checkBoxMuteAlarm;
        private System.Windows.Forms.CheckBox checkBoxLowTemp;
        private System.Windows.Forms.CheckBox checkBoxHighTemp;
        private System.Windows.Forms.CheckBox checkBoxLowHumid;
        private System.Windows.Forms.CheckBox checkBoxHighHumid;
        private System.Windows.Forms.Button buttonSaveSettings;
        private System.Windows.Forms.Button buttonConfigureAlarm;
        private System.Windows.Forms.Button buttonBrowseDataFile;
        private System.Windows.Forms.Button buttonPlotGraph;
        private System.Windows.Forms.Label labelHumid2;
        private System.Windows.Forms.Label labelCelcius2;
        private System.Windows.Forms.Label labelCelcius1;
        private System.Windows.Forms.Label labelHumid1;
        private System.Windows.Forms.Label label_Temp;
        private System.Windows.Forms.Label labelHumidity;
        private System.Windows.Forms.Label labelTempChoice;
        private System.Windows.Forms.Label labelSavedData;
        private System.Windows.Forms.NumericUpDown numericUpDownLowTemp;
        private System.Windows.Forms.NumericUpDown numericUpDownHighTemp;
        private System.Windows.Forms.NumericUpDown numericUpDownLowHumid;
        private System.Windows.Forms.NumericUpDown numericUpDownHighHumid;
        private System.Windows.Forms.RadioButton radioButtonFahrenheit;
        private System.Windows.Forms.RadioButton radioButtonCelcius;
        private System.Windows.Forms.ListBox listBoxSavedData;

        /// <summary>
        /// Each flips on every CheckedChanged of its box; they start false with the boxes
        /// unchecked, so each matches its box's Checked state as long as every change raises the
        /// event.
        /// </summary>
        private bool m_bnumericUpDownLowTemp = false;
        private bool m_bnumericUpDownHighTemp = false;
        private bool m_bnumericUpDownLowHumid = false;
        private bool m_bnumericUpDownHighHumid = false;

        /// <summary>
        /// Fahrenheit limits for both temperature boxes, assigned 140 and 14 each time Fahrenheit
        /// is chosen.
        /// </summary>
        decimal HighTempValueInFahrenheit;
        decimal LowTempValueInFahrenheit;

        /// <summary>
        /// The flags and thresholds in effect; they change only on Save or when settings are loaded
        /// from the registry, not as the boxes are edited.
        /// </summary>
        private bool m_bMuteAlarm;
        private bool m_bReadingInTaskbar;
        private bool m_bNoBackup;
        /// <summary>
        /// A switched-off alarm gets 300, -300, 200 or -1 (high and low temperature, high and low
        /// humidity), values outside the ranges the boxes can hold.
        /// </summary>
        private decimal m_dHighTemperatureAlarm;
        private decimal m_dLowTemperatureAlarm;
        private decimal m_dHighRHAlarm;
        private decimal m_dLowRHAlarm;
        /// <summary>
        /// True for Celsius; passed to every graph call, so the graphs change unit only after Save
        /// or a registry load, not when the radio button is clicked.
        /// </summary>
        private bool m_bIsCelcius;
        public string m_strSelectedFileName;
        public Button buttonToggleView; 
        /// <summary>
        /// Created in the constructor and replaceable through PM; the email configuration button
        /// searches its Plugins.
        /// </summary>
        private ELUSBRTPluginManager.PluginManager pm;

        /// <summary>
        /// Set true by buttonPlotGraph_Click or through ShowSessionGraph; ToggleView does not
        /// change it.
        /// </summary>
        private bool m_bShowSessionGraph;
        /// <summary>
        /// The action the Show Alarms button takes next: true shows alarms, false clears them. It
        /// starts true.
        /// </summary>
        private bool m_bShowAlarm;
        public Button buttonUpdate;
        public Button buttonZoomOut;
        public Button buttonShowAlarms;

        private decimal m_dHighTemp;						                                // stores high temperature (in Fahrenheit or Celcius) of selected unit for selected session
        private decimal m_dLowTemp;					                                        // stores low temperature (in Fahrenheit or Celcius) of selected unit for selected session
        /// <summary>
        /// Set from outside through DeviceConnected; ToggleView shows the Update button only when
        /// it is true.
        /// </summary>
        private bool m_bDeviceConnected;					

        /// <summary>
        /// True until the first browse, so only that first dialog is pointed at the data folder.
        /// </summary>
        private bool m_bBrowseDirectory;
        private int  m_nFileCount;
        /// <summary>
        /// Path of the current data file, set through CurrentFileName; the empty string means none,
        /// and ToggleView and buttonUpdate_Click then skip their copy and plot.
        /// </summary>
        private string m_strCurrentFileName;

        public BarGraphControl barGraphControl1;
        public RollingGraphControl rollingGraphControl1;
        public SessionGraphControl sessionGraphControl;





        /// <summary>
        /// Releases the designer components and then the form; any exception raised during disposal
        /// is swallowed.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            try
            {
                if( disposing )
                {
                    if( components != null )
                        components.Dispose();
                }
                base.Dispose( disposing );
            }
            catch (Exception)
            {
            }
        }
		
	
        /// <summary>
        /// Builds the three tabs and wires the handlers. The temperature boxes start with a range
        /// of -10 to 60 in steps of 0.5 with one decimal place, Celsius is checked, and the rolling
        /// and session graphs share a -10 to 60 temperature axis. The humidity boxes keep the
        /// NumericUpDown default range.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphContainer));
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageRealTime = new System.Windows.Forms.TabPage();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonZoomOut = new System.Windows.Forms.Button();
            this.buttonShowAlarms = new System.Windows.Forms.Button();
            this.buttonToggleView = new System.Windows.Forms.Button();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.checkBoxNoBackup = new System.Windows.Forms.CheckBox();
            this.buttonSaveSettings = new System.Windows.Forms.Button();
            this.checkBoxTaskBarReading = new System.Windows.Forms.CheckBox();
            this.buttonConfigureAlarm = new System.Windows.Forms.Button();
            this.checkBoxMuteAlarm = new System.Windows.Forms.CheckBox();
            this.groupBoxAlarmLevel = new System.Windows.Forms.GroupBox();
            this.labelHumid2 = new System.Windows.Forms.Label();
            this.labelCelcius2 = new System.Windows.Forms.Label();
            this.labelCelcius1 = new System.Windows.Forms.Label();
            this.labelHumid1 = new System.Windows.Forms.Label();
            this.label_Temp = new System.Windows.Forms.Label();
            this.labelHumidity = new System.Windows.Forms.Label();
            this.numericUpDownLowTemp = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHighTemp = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownLowHumid = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHighHumid = new System.Windows.Forms.NumericUpDown();
            this.checkBoxLowTemp = new System.Windows.Forms.CheckBox();
            this.checkBoxHighTemp = new System.Windows.Forms.CheckBox();
            this.checkBoxLowHumid = new System.Windows.Forms.CheckBox();
            this.checkBoxHighHumid = new System.Windows.Forms.CheckBox();
            this.radioButtonFahrenheit = new System.Windows.Forms.RadioButton();
            this.radioButtonCelcius = new System.Windows.Forms.RadioButton();
            this.labelTempChoice = new System.Windows.Forms.Label();
            this.tabPageSavedData = new System.Windows.Forms.TabPage();
            this.buttonBrowseDataFile = new System.Windows.Forms.Button();
            this.labelSavedData = new System.Windows.Forms.Label();
            this.buttonPlotGraph = new System.Windows.Forms.Button();
            this.listBoxSavedData = new System.Windows.Forms.ListBox();
            this.sessionGraphControl = new GraphControl.SessionGraphControl();
            this.barGraphControl1 = new GraphControl.BarGraphControl();
            this.rollingGraphControl1 = new GraphControl.RollingGraphControl();
            this.tabControlSettings.SuspendLayout();
            this.tabPageRealTime.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.groupBoxAlarmLevel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowHumid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighHumid)).BeginInit();
            this.tabPageSavedData.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Controls.Add(this.tabPageRealTime);
            this.tabControlSettings.Controls.Add(this.tabPageSettings);
            this.tabControlSettings.Controls.Add(this.tabPageSavedData);
            this.tabControlSettings.Location = new System.Drawing.Point(6, 12);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(531, 414);
            this.tabControlSettings.TabIndex = 0;
            this.tabControlSettings.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlSettings_RealTimeSelected);
            // 
            // tabPageRealTime
            // 
            this.tabPageRealTime.Controls.Add(this.sessionGraphControl);
            this.tabPageRealTime.Controls.Add(this.buttonUpdate);
            this.tabPageRealTime.Controls.Add(this.buttonZoomOut);
            this.tabPageRealTime.Controls.Add(this.buttonShowAlarms);
            this.tabPageRealTime.Controls.Add(this.barGraphControl1);
            this.tabPageRealTime.Controls.Add(this.rollingGraphControl1);
            this.tabPageRealTime.Controls.Add(this.buttonToggleView);
            this.tabPageRealTime.Location = new System.Drawing.Point(4, 22);
            this.tabPageRealTime.Name = "tabPageRealTime";
            this.tabPageRealTime.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRealTime.Size = new System.Drawing.Size(523, 388);
            this.tabPageRealTime.TabIndex = 0;
            this.tabPageRealTime.Text = "Real-Time";
            this.tabPageRealTime.UseVisualStyleBackColor = true;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(32, 358);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(97, 27);
            this.buttonUpdate.TabIndex = 2;
            this.buttonUpdate.Text = "&Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonZoomOut
            // 
            this.buttonZoomOut.Location = new System.Drawing.Point(148, 358);
            this.buttonZoomOut.Name = "buttonZoomOut";
            this.buttonZoomOut.Size = new System.Drawing.Size(97, 27);
            this.buttonZoomOut.TabIndex = 3;
            this.buttonZoomOut.Text = "&Zoom Out";
            this.buttonZoomOut.UseVisualStyleBackColor = true;
            this.buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
            // 
            // buttonShowAlarms
            // 
            this.buttonShowAlarms.Location = new System.Drawing.Point(264, 358);
            this.buttonShowAlarms.Name = "buttonShowAlarms";
            this.buttonShowAlarms.Size = new System.Drawing.Size(97, 27);
            this.buttonShowAlarms.TabIndex = 4;
            this.buttonShowAlarms.Text = "Show &Alarms";
            this.buttonShowAlarms.UseVisualStyleBackColor = true;
            this.buttonShowAlarms.Click += new System.EventHandler(this.buttonShowAlarms_Click);
            // 
            // buttonToggleView
            // 
            this.buttonToggleView.Location = new System.Drawing.Point(380, 358);
            this.buttonToggleView.Name = "buttonToggleView";
            this.buttonToggleView.Size = new System.Drawing.Size(97, 27);
            this.buttonToggleView.TabIndex = 5;
            this.buttonToggleView.Text = "&Toggle View";
            this.buttonToggleView.UseVisualStyleBackColor = true;
            this.buttonToggleView.Click += new System.EventHandler(this.buttonToggleView_Click);
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.checkBoxNoBackup);
            this.tabPageSettings.Controls.Add(this.buttonSaveSettings);
            this.tabPageSettings.Controls.Add(this.checkBoxTaskBarReading);
            this.tabPageSettings.Controls.Add(this.buttonConfigureAlarm);
            this.tabPageSettings.Controls.Add(this.checkBoxMuteAlarm);
            this.tabPageSettings.Controls.Add(this.groupBoxAlarmLevel);
            this.tabPageSettings.Controls.Add(this.radioButtonFahrenheit);
            this.tabPageSettings.Controls.Add(this.radioButtonCelcius);
            this.tabPageSettings.Controls.Add(this.labelTempChoice);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new System.Drawing.Size(523, 388);
            this.tabPageSettings.TabIndex = 1;
            this.tabPageSettings.Text = "Settings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // checkBoxNoBackup
            // 
            this.checkBoxNoBackup.AutoSize = true;
            this.checkBoxNoBackup.Location = new System.Drawing.Point(49, 292);
            this.checkBoxNoBackup.Name = "checkBoxNoBackup";
            this.checkBoxNoBackup.Size = new System.Drawing.Size(153, 17);
            this.checkBoxNoBackup.TabIndex = 32;
            this.checkBoxNoBackup.Text = "&No backup on session end";
            this.checkBoxNoBackup.UseVisualStyleBackColor = true;
            this.checkBoxNoBackup.CheckedChanged += new System.EventHandler(this.checkBoxNoBackup_CheckedChanged);
            // 
            // buttonSaveSettings
            // 
            this.buttonSaveSettings.Location = new System.Drawing.Point(405, 352);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new System.Drawing.Size(75, 23);
            this.buttonSaveSettings.TabIndex = 34;
            this.buttonSaveSettings.Text = "&Save";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new System.EventHandler(this.buttonSaveSettings_Click);
            // 
            // checkBoxTaskBarReading
            // 
            this.checkBoxTaskBarReading.AutoSize = true;
            this.checkBoxTaskBarReading.Enabled = false;
            this.checkBoxTaskBarReading.Location = new System.Drawing.Point(272, 253);
            this.checkBoxTaskBarReading.Name = "checkBoxTaskBarReading";
            this.checkBoxTaskBarReading.Size = new System.Drawing.Size(143, 17);
            this.checkBoxTaskBarReading.TabIndex = 31;
            this.checkBoxTaskBarReading.Text = "Show reading in task bar";
            this.checkBoxTaskBarReading.UseVisualStyleBackColor = true;
            this.checkBoxTaskBarReading.Visible = false;
            this.checkBoxTaskBarReading.CheckedChanged += new System.EventHandler(this.checkBoxTaskBarReading_CheckedChanged);
            // 
            // buttonConfigureAlarm
            // 
            this.buttonConfigureAlarm.Location = new System.Drawing.Point(272, 292);
            this.buttonConfigureAlarm.Name = "buttonConfigureAlarm";
            this.buttonConfigureAlarm.Size = new System.Drawing.Size(121, 23);
            this.buttonConfigureAlarm.TabIndex = 33;
            this.buttonConfigureAlarm.Text = "E&mail configuration ...";
            this.buttonConfigureAlarm.UseVisualStyleBackColor = true;
            this.buttonConfigureAlarm.Click += new System.EventHandler(this.buttonConfigureAlarm_Click);
            // 
            // checkBoxMuteAlarm
            // 
            this.checkBoxMuteAlarm.AutoSize = true;
            this.checkBoxMuteAlarm.Location = new System.Drawing.Point(49, 253);
            this.checkBoxMuteAlarm.Name = "checkBoxMuteAlarm";
            this.checkBoxMuteAlarm.Size = new System.Drawing.Size(137, 17);
            this.checkBoxMuteAlarm.TabIndex = 30;
            this.checkBoxMuteAlarm.Text = "&Mute PC beep on alarm";
            this.checkBoxMuteAlarm.UseVisualStyleBackColor = true;
            this.checkBoxMuteAlarm.CheckedChanged += new System.EventHandler(this.checkBoxMuteAlarm_CheckedChanged);
            // 
            // groupBoxAlarmLevel
            // 
            this.groupBoxAlarmLevel.Controls.Add(this.labelHumid2);
            this.groupBoxAlarmLevel.Controls.Add(this.labelCelcius2);
            this.groupBoxAlarmLevel.Controls.Add(this.labelCelcius1);
            this.groupBoxAlarmLevel.Controls.Add(this.labelHumid1);
            this.groupBoxAlarmLevel.Controls.Add(this.label_Temp);
            this.groupBoxAlarmLevel.Controls.Add(this.labelHumidity);
            this.groupBoxAlarmLevel.Controls.Add(this.numericUpDownLowTemp);
            this.groupBoxAlarmLevel.Controls.Add(this.numericUpDownHighTemp);
            this.groupBoxAlarmLevel.Controls.Add(this.numericUpDownLowHumid);
            this.groupBoxAlarmLevel.Controls.Add(this.numericUpDownHighHumid);
            this.groupBoxAlarmLevel.Controls.Add(this.checkBoxLowTemp);
            this.groupBoxAlarmLevel.Controls.Add(this.checkBoxHighTemp);
            this.groupBoxAlarmLevel.Controls.Add(this.checkBoxLowHumid);
            this.groupBoxAlarmLevel.Controls.Add(this.checkBoxHighHumid);
            this.groupBoxAlarmLevel.Location = new System.Drawing.Point(10, 68);
            this.groupBoxAlarmLevel.Name = "groupBoxAlarmLevel";
            this.groupBoxAlarmLevel.Size = new System.Drawing.Size(469, 156);
            this.groupBoxAlarmLevel.TabIndex = 22;
            this.groupBoxAlarmLevel.TabStop = false;
            this.groupBoxAlarmLevel.Text = "Alarm Levels";
            // 
            // labelHumid2
            // 
            this.labelHumid2.AutoSize = true;
            this.labelHumid2.Location = new System.Drawing.Point(365, 130);
            this.labelHumid2.Name = "labelHumid2";
            this.labelHumid2.Size = new System.Drawing.Size(31, 13);
            this.labelHumid2.TabIndex = 22;
            this.labelHumid2.Text = "%RH";
            // 
            // labelCelcius2
            // 
            this.labelCelcius2.AutoSize = true;
            this.labelCelcius2.Location = new System.Drawing.Point(365, 50);
            this.labelCelcius2.Name = "labelCelcius2";
            this.labelCelcius2.Size = new System.Drawing.Size(18, 13);
            this.labelCelcius2.TabIndex = 21;
            this.labelCelcius2.Text = "°C";
            // 
            // labelCelcius1
            // 
            this.labelCelcius1.AutoSize = true;
            this.labelCelcius1.Location = new System.Drawing.Point(365, 19);
            this.labelCelcius1.Name = "labelCelcius1";
            this.labelCelcius1.Size = new System.Drawing.Size(18, 13);
            this.labelCelcius1.TabIndex = 20;
            this.labelCelcius1.Text = "°C";
            // 
            // labelHumid1
            // 
            this.labelHumid1.AutoSize = true;
            this.labelHumid1.Location = new System.Drawing.Point(365, 98);
            this.labelHumid1.Name = "labelHumid1";
            this.labelHumid1.Size = new System.Drawing.Size(31, 13);
            this.labelHumid1.TabIndex = 17;
            this.labelHumid1.Text = "%RH";
            // 
            // label_Temp
            // 
            this.label_Temp.AutoSize = true;
            this.label_Temp.Location = new System.Drawing.Point(22, 34);
            this.label_Temp.Name = "label_Temp";
            this.label_Temp.Size = new System.Drawing.Size(73, 13);
            this.label_Temp.TabIndex = 15;
            this.label_Temp.Text = "Temperature :";
            // 
            // labelHumidity
            // 
            this.labelHumidity.AutoSize = true;
            this.labelHumidity.Location = new System.Drawing.Point(22, 107);
            this.labelHumidity.Name = "labelHumidity";
            this.labelHumidity.Size = new System.Drawing.Size(53, 13);
            this.labelHumidity.TabIndex = 14;
            this.labelHumidity.Text = "Humidity :";
            // 
            // numericUpDownLowTemp
            // 
            this.numericUpDownLowTemp.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownLowTemp.DecimalPlaces = 1;
            this.numericUpDownLowTemp.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownLowTemp.Location = new System.Drawing.Point(293, 50);
            this.numericUpDownLowTemp.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownLowTemp.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.numericUpDownLowTemp.Name = "numericUpDownLowTemp";
            this.numericUpDownLowTemp.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownLowTemp.TabIndex = 25;
            this.numericUpDownLowTemp.ValueChanged += new System.EventHandler(this.numericUpDownLowTemp_ValueChanged);
            // 
            // numericUpDownHighTemp
            // 
            this.numericUpDownHighTemp.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownHighTemp.DecimalPlaces = 1;
            this.numericUpDownHighTemp.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownHighTemp.Location = new System.Drawing.Point(293, 19);
            this.numericUpDownHighTemp.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownHighTemp.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.numericUpDownHighTemp.Name = "numericUpDownHighTemp";
            this.numericUpDownHighTemp.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownHighTemp.TabIndex = 23;
            this.numericUpDownHighTemp.ValueChanged += new System.EventHandler(this.numericUpDownHighTemp_ValueChanged);
            // 
            // numericUpDownLowHumid
            // 
            this.numericUpDownLowHumid.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownLowHumid.Location = new System.Drawing.Point(293, 130);
            this.numericUpDownLowHumid.Name = "numericUpDownLowHumid";
            this.numericUpDownLowHumid.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownLowHumid.TabIndex = 29;
            // 
            // numericUpDownHighHumid
            // 
            this.numericUpDownHighHumid.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownHighHumid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownHighHumid.Location = new System.Drawing.Point(293, 98);
            this.numericUpDownHighHumid.Name = "numericUpDownHighHumid";
            this.numericUpDownHighHumid.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownHighHumid.TabIndex = 27;
            // 
            // checkBoxLowTemp
            // 
            this.checkBoxLowTemp.AutoSize = true;
            this.checkBoxLowTemp.Location = new System.Drawing.Point(171, 48);
            this.checkBoxLowTemp.Name = "checkBoxLowTemp";
            this.checkBoxLowTemp.Size = new System.Drawing.Size(46, 17);
            this.checkBoxLowTemp.TabIndex = 24;
            this.checkBoxLowTemp.Text = "&Low";
            this.checkBoxLowTemp.UseVisualStyleBackColor = true;
            this.checkBoxLowTemp.CheckedChanged += new System.EventHandler(this.checkBoxLowTemp_CheckedChanged);
            // 
            // checkBoxHighTemp
            // 
            this.checkBoxHighTemp.AutoSize = true;
            this.checkBoxHighTemp.Location = new System.Drawing.Point(171, 19);
            this.checkBoxHighTemp.Name = "checkBoxHighTemp";
            this.checkBoxHighTemp.Size = new System.Drawing.Size(48, 17);
            this.checkBoxHighTemp.TabIndex = 22;
            this.checkBoxHighTemp.Text = "&High";
            this.checkBoxHighTemp.UseVisualStyleBackColor = true;
            this.checkBoxHighTemp.CheckedChanged += new System.EventHandler(this.checkBoxHighTemp_CheckedChanged);
            // 
            // checkBoxLowHumid
            // 
            this.checkBoxLowHumid.AutoSize = true;
            this.checkBoxLowHumid.Location = new System.Drawing.Point(171, 130);
            this.checkBoxLowHumid.Name = "checkBoxLowHumid";
            this.checkBoxLowHumid.Size = new System.Drawing.Size(46, 17);
            this.checkBoxLowHumid.TabIndex = 28;
            this.checkBoxLowHumid.Text = "L&ow";
            this.checkBoxLowHumid.UseVisualStyleBackColor = true;
            this.checkBoxLowHumid.CheckedChanged += new System.EventHandler(this.checkBoxLowHumid_CheckedChanged);
            // 
            // checkBoxHighHumid
            // 
            this.checkBoxHighHumid.AutoSize = true;
            this.checkBoxHighHumid.Location = new System.Drawing.Point(171, 98);
            this.checkBoxHighHumid.Name = "checkBoxHighHumid";
            this.checkBoxHighHumid.Size = new System.Drawing.Size(48, 17);
            this.checkBoxHighHumid.TabIndex = 26;
            this.checkBoxHighHumid.Text = "Hi&gh";
            this.checkBoxHighHumid.UseVisualStyleBackColor = true;
            this.checkBoxHighHumid.CheckedChanged += new System.EventHandler(this.checkBoxHighHumid_CheckedChanged);
            // 
            // radioButtonFahrenheit
            // 
            this.radioButtonFahrenheit.AutoSize = true;
            this.radioButtonFahrenheit.Location = new System.Drawing.Point(321, 35);
            this.radioButtonFahrenheit.Name = "radioButtonFahrenheit";
            this.radioButtonFahrenheit.Size = new System.Drawing.Size(75, 17);
            this.radioButtonFahrenheit.TabIndex = 21;
            this.radioButtonFahrenheit.Text = "&Fahrenheit";
            this.radioButtonFahrenheit.UseVisualStyleBackColor = true;
            // 
            // radioButtonCelcius
            // 
            this.radioButtonCelcius.AutoSize = true;
            this.radioButtonCelcius.Checked = true;
            this.radioButtonCelcius.Location = new System.Drawing.Point(181, 35);
            this.radioButtonCelcius.Name = "radioButtonCelcius";
            this.radioButtonCelcius.Size = new System.Drawing.Size(58, 17);
            this.radioButtonCelcius.TabIndex = 20;
            this.radioButtonCelcius.TabStop = true;
            this.radioButtonCelcius.Text = "&Celsius";
            this.radioButtonCelcius.UseVisualStyleBackColor = true;
            this.radioButtonCelcius.CheckedChanged += new System.EventHandler(this.radioButtonCelcius_CheckedChanged);
            // 
            // labelTempChoice
            // 
            this.labelTempChoice.AutoSize = true;
            this.labelTempChoice.Location = new System.Drawing.Point(10, 35);
            this.labelTempChoice.Name = "labelTempChoice";
            this.labelTempChoice.Size = new System.Drawing.Size(117, 13);
            this.labelTempChoice.TabIndex = 19;
            this.labelTempChoice.Text = "Display temperature in :";
            // 
            // tabPageSavedData
            // 
            this.tabPageSavedData.Controls.Add(this.buttonBrowseDataFile);
            this.tabPageSavedData.Controls.Add(this.labelSavedData);
            this.tabPageSavedData.Controls.Add(this.buttonPlotGraph);
            this.tabPageSavedData.Controls.Add(this.listBoxSavedData);
            this.tabPageSavedData.Location = new System.Drawing.Point(4, 22);
            this.tabPageSavedData.Name = "tabPageSavedData";
            this.tabPageSavedData.Size = new System.Drawing.Size(523, 388);
            this.tabPageSavedData.TabIndex = 2;
            this.tabPageSavedData.Text = "Saved Data";
            this.tabPageSavedData.UseVisualStyleBackColor = true;
            // 
            // buttonBrowseDataFile
            // 
            this.buttonBrowseDataFile.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonBrowseDataFile.Location = new System.Drawing.Point(328, 352);
            this.buttonBrowseDataFile.Name = "buttonBrowseDataFile";
            this.buttonBrowseDataFile.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseDataFile.TabIndex = 22;
            this.buttonBrowseDataFile.Text = "&Browse...";
            this.buttonBrowseDataFile.UseVisualStyleBackColor = true;
            this.buttonBrowseDataFile.Click += new System.EventHandler(this.buttonBrowseDataFile_Click);
            // 
            // labelSavedData
            // 
            this.labelSavedData.AutoSize = true;
            this.labelSavedData.Location = new System.Drawing.Point(3, 21);
            this.labelSavedData.Name = "labelSavedData";
            this.labelSavedData.Size = new System.Drawing.Size(322, 13);
            this.labelSavedData.TabIndex = 23;
            this.labelSavedData.Text = "Following saved data files are available. Select the one to plot data";
            // 
            // buttonPlotGraph
            // 
            this.buttonPlotGraph.Location = new System.Drawing.Point(409, 352);
            this.buttonPlotGraph.Name = "buttonPlotGraph";
            this.buttonPlotGraph.Size = new System.Drawing.Size(75, 23);
            this.buttonPlotGraph.TabIndex = 24;
            this.buttonPlotGraph.Text = "&Plot Data";
            this.buttonPlotGraph.UseVisualStyleBackColor = true;
            this.buttonPlotGraph.Click += new System.EventHandler(this.buttonPlotGraph_Click);
            // 
            // listBoxSavedData
            // 
            this.listBoxSavedData.FormattingEnabled = true;
            this.listBoxSavedData.HorizontalScrollbar = true;
            this.listBoxSavedData.Location = new System.Drawing.Point(6, 48);
            this.listBoxSavedData.Name = "listBoxSavedData";
            this.listBoxSavedData.Size = new System.Drawing.Size(507, 290);
            this.listBoxSavedData.TabIndex = 21;
            // 
            // sessionGraphControl
            // 
            this.sessionGraphControl.BackColor = System.Drawing.Color.Transparent;
            this.sessionGraphControl.Centigrade = false;
            this.sessionGraphControl.FileName = null;
            this.sessionGraphControl.ForeColor = System.Drawing.Color.Black;
            this.sessionGraphControl.Location = new System.Drawing.Point(3, 2);
            this.sessionGraphControl.Name = "sessionGraphControl";
            this.sessionGraphControl.Size = new System.Drawing.Size(520, 346);
            this.sessionGraphControl.TabIndex = 9;
            this.sessionGraphControl.YTempLimMax = 60F;
            this.sessionGraphControl.YTempLimMin = -10F;
            // 
            // barGraphControl1
            // 
            this.barGraphControl1.Delay = 0;
            this.barGraphControl1.Location = new System.Drawing.Point(51, 207);
            this.barGraphControl1.Name = "barGraphControl1";
            this.barGraphControl1.Size = new System.Drawing.Size(438, 145);
            this.barGraphControl1.TabIndex = 42;
            // 
            // rollingGraphControl1
            // 
            this.rollingGraphControl1.Delay = 0;
            this.rollingGraphControl1.Location = new System.Drawing.Point(26, 0);
            this.rollingGraphControl1.Name = "rollingGraphControl1";
            this.rollingGraphControl1.Size = new System.Drawing.Size(479, 208);
            this.rollingGraphControl1.TabIndex = 41;
            this.rollingGraphControl1.YTempLimMax = 60F;
            this.rollingGraphControl1.YTempLimMin = -10F;
            // 
            // GraphContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(541, 429);
            this.Controls.Add(this.tabControlSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "GraphContainer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VELVIVO";
            this.Activated += new System.EventHandler(this.GraphContainer_Activated);
            this.Load += new System.EventHandler(this.GraphContainer_Load);
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageRealTime.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageSettings.PerformLayout();
            this.groupBoxAlarmLevel.ResumeLayout(false);
            this.groupBoxAlarmLevel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowHumid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighHumid)).EndInit();
            this.tabPageSavedData.ResumeLayout(false);
            this.tabPageSavedData.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These accessors read and write the fields directly; setting one changes the value in use
        /// but neither the matching control nor the registry.
        /// </summary>
        public bool MuteAlarm
        {
            set { m_bMuteAlarm = value; }
            get { return m_bMuteAlarm; }
        }

        public bool NoBackup
        {
            set { m_bNoBackup = value; }
            get { return m_bNoBackup; }
        }

        public decimal HighTemperatureAlarmValue
        {
            get { return m_dHighTemperatureAlarm; }
            set { m_dHighTemperatureAlarm = value; }
        }

        public decimal LowTemperatureAlarmValue
        {
            get { return m_dLowTemperatureAlarm; }
            set { m_dLowTemperatureAlarm = value; }
        }

        public decimal HighRHAlarmValue
        {
            get { return m_dHighRHAlarm; }
            set { m_dHighRHAlarm = value; }
        }

        public decimal LowRHAlarmValue
        {
            get { return m_dLowRHAlarm; }
            set { m_dLowRHAlarm = value; }
        }

        public bool IsCelcius
        {
            get { return m_bIsCelcius; }
            set { m_bIsCelcius = value; }
        }

        public ELUSBRTPluginManager.PluginManager PM
        {
            get { return pm; }
            set { pm = value; }
        }

        public string CurrentFileName
        {
            get { return m_strCurrentFileName; }
            set { m_strCurrentFileName = value; }
        }

        public bool ShowSessionGraph
        {
            get { return m_bShowSessionGraph; }
            set { m_bShowSessionGraph = value; }
        }

        
        /// <summary>
        /// Sets defaults, builds the controls, shows the live graphs with the session buttons
        /// hidden, then loads saved settings. InitializeSettingsFromRegistry has to follow
        /// InitializeComponent because it writes into the controls. Any exception is swallowed,
        /// leaving a partly set up form.
        /// </summary>
        public GraphContainer()
        {
            try
            {
                pm = new ELUSBRTPluginManager.PluginManager();

                m_bIsCelcius = true;
                m_bNoBackup = false;
                m_bShowAlarm = true;

                m_bBrowseDirectory = true;
                m_bDeviceConnected = false;
                m_strCurrentFileName = "";

                InitializeComponent();

                barGraphControl1.Visible = true;
                rollingGraphControl1.Visible  = true;
                sessionGraphControl.Visible = false;

                buttonUpdate.Visible = false;
                buttonZoomOut.Visible = false;
                buttonShowAlarms.Visible = false;

                m_bShowSessionGraph = false;
                m_nFileCount = 0;

                InitializeSettingsFromRegistry();

                this.FormClosing += new FormClosingEventHandler(OnFormClosingEvent);
                
            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// A close started by the user is cancelled and the window is hidden, keeping its state for
        /// the next time it is shown; closes for any other reason, such as application exit or
        /// Windows shutdown, go ahead.
        /// </summary>
        private void OnFormClosingEvent(object sernder, FormClosingEventArgs e)
        { 
            try
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Visible = false;
                }
                else
                {
                    e.Cancel = false;
                }
            }
            catch (Exception)
            {
            }
        }

        public bool DeviceConnected
        {
            get { return m_bDeviceConnected; }
            set { m_bDeviceConnected = value; }
        }

        public int FileCount
        {
            get { return m_nFileCount; }
            set { m_nFileCount = value; }
        }


        private void checkBoxHighTemp_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bnumericUpDownHighTemp = !m_bnumericUpDownHighTemp;
            }
            catch (Exception)
            {
            }
        }

        private void checkBoxLowTemp_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bnumericUpDownLowTemp = !m_bnumericUpDownLowTemp;
            }
            catch (Exception)
            {
            }
        }

        private void checkBoxHighHumid_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bnumericUpDownHighHumid = !m_bnumericUpDownHighHumid;
            }
            catch (Exception)
            {
            }
        }

        private void checkBoxLowHumid_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bnumericUpDownLowHumid = !m_bnumericUpDownLowHumid;
            }
            catch (Exception)
            {
            }
        }

        private void checkBoxMuteAlarm_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void checkBoxTaskBarReading_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bReadingInTaskbar = !m_bReadingInTaskbar;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Also raised when InitializeSettingsFromRegistry checks the box, so the flag is already
        /// true before that method assigns it directly.
        /// </summary>
        private void checkBoxNoBackup_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                m_bNoBackup = !m_bNoBackup;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the configuration dialog of each plugin whose GUID matches the literal below,
        /// compared as lower-case text; plugins without a Configurator are skipped. Any failure is
        /// appended to Error.log under the local application data folder.
        /// </summary>
        private void buttonConfigureAlarm_Click(object sender, System.EventArgs e)
        {
            string guid;

            try
            {
                foreach (ELUSBRTPluginManager.Plugin pg in pm.Plugins)
                {
                    if (pg.Configurator != null)
                    {
                        guid = "525FE74B-5172-4788-ADAA-EEE8FFD8A30D";

                        // Both sides are lowered because Guid.ToString yields lower-case hex while
                        // the literal is upper case.
                        if (pg.PluginGuid.ToString().ToLower().Equals(guid.ToLower()))
                        {
                            pg.Configurator.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                FileStream fs;
                StreamWriter sw;

                // File.Open in Append mode creates the log if it is missing, but the folder must
                // already exist, otherwise this catch block itself throws.
                string strLogFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                strLogFile += @"\OM-EL-USB-RT\Error.log";

                fs = File.Open(strLogFile, FileMode.Append);
                sw = new StreamWriter(fs);

                sw.WriteLine("Error in configuring email settings: " + err.Message);
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Writes the unit and each alarm to the settings key, opened or created by CreateSubKey,
        /// and updates the thresholds in use to match. Each high alarm is handled before its low
        /// counterpart because the low check compares against the high threshold just set. On
        /// success the view returns to the live graphs on the Real-Time tab.
        /// </summary>
        private void buttonSaveSettings_Click(object sender, System.EventArgs e)
        {
            string strSubKey;
            string strTempUnit;

            try
            {
                RegistryKey masterKey = Registry.CurrentUser;
                strSubKey = "SOFTWARE\\Lansano Electronics Ltd.\\VELVIVO\\Settings";
                RegistryKey settingKey = masterKey.CreateSubKey(strSubKey);

                // The unit is taken and written first, so it is saved even when a low alarm check
                // below returns early.
                m_bIsCelcius = radioButtonCelcius.Checked;

                if (settingKey != null)
                {
                    if (m_bIsCelcius == true)
                    {
                        strTempUnit = "Celsius";
                    }
                    else
                    {
                        strTempUnit = "Fahrenheit";
                    }

                    settingKey.SetValue("TempUnit",strTempUnit, RegistryValueKind.String);

                    decimal val = numericUpDownHighTemp.Value;

                    //Alarm for High Temperature
                    if (checkBoxHighTemp.Checked == true)
                    {
                        m_dHighTemperatureAlarm = numericUpDownHighTemp.Value;
                        settingKey.SetValue("HighTempAlarm",numericUpDownHighTemp.Value.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        // A switched-off alarm has its stored value removed; passing false means
                        // no error if it was never stored.
                        settingKey.DeleteValue("HighTempAlarm", false);
                        m_dHighTemperatureAlarm = Convert.ToDecimal(300);
                    }

                    //Alarm for Low Temperature
                    if (checkBoxLowTemp.Checked == true)
                    {
                        // Example: high box 25 and low box 30 with both alarms on gives 30 > 25,
                        // so the message shows and nothing after this point is saved. With the
                        // high alarm off the limit is 300 and any low value passes.
                        if (numericUpDownLowTemp.Value > m_dHighTemperatureAlarm)
                        {
                            MessageBox.Show("Alarm value for Low Temperature can not be higher than High Temperature Alarm value", "VELVIVO");

                            // 0 is below the Fahrenheit range (14..140), where the box takes its minimum.
                            numericUpDownLowTemp.Value = Math.Max(Convert.ToDecimal(0), numericUpDownLowTemp.Minimum);
                            settingKey.Close();
                            // The early return leaves the values written before it, such as the
                            // unit and the high alarm, already saved in the registry, and the low
                            // alarm in use as it was. The view then stays on the Settings tab.
                            return;
                        }

                        m_dLowTemperatureAlarm = numericUpDownLowTemp.Value;
                        settingKey.SetValue("LowTempAlarm", numericUpDownLowTemp.Value.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        settingKey.DeleteValue("LowTempAlarm", false);
                        m_dLowTemperatureAlarm = Convert.ToDecimal(-300);
                    }

                    //Alarm value for High Relative Humidity
                    if (checkBoxHighHumid.Checked == true)
                    {
                        m_dHighRHAlarm = numericUpDownHighHumid.Value;
                        settingKey.SetValue("HighHumidityAlarm", numericUpDownHighHumid.Value.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        settingKey.DeleteValue("HighHumidityAlarm", false);
                        m_dHighRHAlarm = Convert.ToDecimal(200);
                    }

                    //Alarm value for Low Relative Humidity
                    if (checkBoxLowHumid.Checked == true)
                    {
                        // Same check for humidity; with the high humidity alarm off the limit is
                        // 200, so every low value passes. On failure the low box is reset to 0,
                        // its minimum.
                        if (numericUpDownLowHumid.Value > m_dHighRHAlarm)
                        {
                            MessageBox.Show("Alarm value for Low Humidity can not be higher than High Humidity Alarm value", "VELVIVO");

                            numericUpDownLowHumid.Value = Convert.ToDecimal(0);
                            settingKey.Close();
                            return;
                        }

                        m_dLowRHAlarm = numericUpDownLowHumid.Value;
                        settingKey.SetValue("LowHumidityAlarm", numericUpDownLowHumid.Value.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        settingKey.DeleteValue("LowHumidityAlarm", false);
                        m_dLowRHAlarm = Convert.ToDecimal(-1);
                    }

                    //Mute Alarm
                    m_bMuteAlarm = checkBoxMuteAlarm.Checked;
                    // A bool given with RegistryValueKind.DWord is stored as 1 or 0, which is what
                    // InitializeSettingsFromRegistry compares against.
                    settingKey.SetValue("MutePCAlarm", checkBoxMuteAlarm.Checked, RegistryValueKind.DWord);
                    settingKey.SetValue("TaskBarReading", checkBoxTaskBarReading.Checked, RegistryValueKind.DWord);
                    settingKey.SetValue("NoBackup", checkBoxNoBackup.Checked, RegistryValueKind.DWord);

               
                    settingKey.Close();
                }
                // Runs whether or not settingKey was null, so a save that neither returns early
                // nor throws ends on the live graphs.
                rollingGraphControl1.Visible  = true;
                barGraphControl1.Visible = true;
                sessionGraphControl.Visible = false;

                buttonUpdate.Visible = false;
                buttonZoomOut.Visible = false;
                buttonShowAlarms.Visible = false;

                tabControlSettings.SelectedTab = tabPageRealTime;
            }
            catch (Exception err)
            {
                FileStream fs;
                StreamWriter sw;

                string strLogFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                strLogFile += @"\OM-EL-USB-RT\Error.log";

                fs = File.Open(strLogFile, FileMode.Append);
                sw = new StreamWriter(fs);

                sw.WriteLine("Error in savinf alarm settings: " + err.Message);
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Lets the user pick a data file and adds it to the list if it is new. The data folder
        /// under Documents is created first so the initial directory exists. Cancelling the dialog
        /// changes nothing.
        /// </summary>
        private void buttonBrowseDataFile_Click(object sender, System.EventArgs e)
        {
            int listIndex;

            try
            {
                string strActualDataFileLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                strActualDataFileLocation += "\\OM-EL-USB-RT";

                if (!Directory.Exists(strActualDataFileLocation))
                {
                    Directory.CreateDirectory(strActualDataFileLocation);
                }

                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                openFileDialog1.Title = "Open";

                // Later dialogs get no InitialDirectory and open wherever OpenFileDialog chooses.
                if (m_bBrowseDirectory == true)
                {
                    openFileDialog1.InitialDirectory = strActualDataFileLocation;
                    m_bBrowseDirectory = false;
                }

                openFileDialog1.Filter = "ELUSBRT Download Files (*.txt)|*.txt|" + "All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = false;

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    m_strSelectedFileName = openFileDialog1.FileName;

                    // Items.Contains compares the strings by value, so picking a path already
                    // listed only shows a message.
                    if (!listBoxSavedData.Items.Contains(m_strSelectedFileName))
                    {
                        listIndex = listBoxSavedData.Items.Add(m_strSelectedFileName);
                        listBoxSavedData.SelectedIndex = listIndex;
                        buttonPlotGraph.Enabled = true;
                    }
                    else
                    {
                        MessageBox.Show("Selected file is already present in listbox", "VELVIVO");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Switches the Real-Time tab to the session graph and plots the file selected in the list,
        /// in the unit in use.
        /// </summary>
        private void buttonPlotGraph_Click(object sender, System.EventArgs e)
        {
            try
            {
                tabControlSettings.SelectedTab = tabPageRealTime;
                m_bShowSessionGraph = true;

                rollingGraphControl1.Visible  = false;
                barGraphControl1.Visible = false;
                sessionGraphControl.Visible = true;

                // The tab and graph switch above happen first, so they stay in place when this
                // read throws because nothing is selected; the exception is swallowed.
                m_strSelectedFileName = listBoxSavedData.SelectedItem.ToString();
			
                if (!m_strSelectedFileName.Equals(""))
                {
                    buttonUpdate.Visible = false;
                    buttonZoomOut.Visible = true;
                    buttonShowAlarms.Visible = true;

                    // The selected file is plotted directly, without the copy ToggleView makes.
                    sessionGraphControl.ShowSessionGraph(m_strSelectedFileName, m_bIsCelcius);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the list when the form loads and selects the first entry, or disables Plot Data
        /// when there is none.
        /// </summary>
        private void GraphContainer_Load(object sender, System.EventArgs e)
        {
            try
            {
                LoadSavedFileList();

                if (listBoxSavedData.Items.Count == 0)
                {
                    buttonPlotGraph.Enabled = false;
                }
                else
                {
                    listBoxSavedData.SelectedIndex = 0;
                    buttonPlotGraph.Enabled = true;
                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Repeats the Load work on every activation, so the list picks up new saved-file entries
        /// whenever the window gains focus; the selection returns to the first entry each time.
        /// </summary>
        private void GraphContainer_Activated(object sender, EventArgs e)
        {
            LoadSavedFileList();

            if (listBoxSavedData.Items.Count == 0)
            {
                buttonPlotGraph.Enabled = false;
            }
            else
            {
                listBoxSavedData.SelectedIndex = 0;
                buttonPlotGraph.Enabled = true;
            }
        }

        /// <summary>
        /// Syncs the list with a separate saved-files key under the current user, where each value
        /// holds a file path. Paths of existing files are added once, while entries whose file is
        /// gone are removed from both the list and the key. Paths added only through Browse are not
        /// touched, and nothing happens when the key does not exist.
        /// </summary>
        private void LoadSavedFileList()
        {

            string strValue;

            RegistryKey masterKey = Registry.CurrentUser;
            string strSubKey = "Software\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Saved Files";

            // Opened writable because values pointing at missing files are deleted below.
            RegistryKey savedFilesKey = masterKey.OpenSubKey(strSubKey,true);

            if (savedFilesKey != null)
            {
                // GetValueNames returns an array, so deleting values inside the loop does not
                // disturb the iteration.
                string[] arr = savedFilesKey.GetValueNames();

                foreach (string s in arr)
                {
                    strValue = savedFilesKey.GetValue(s).ToString();

                    if (File.Exists(strValue) == true)
                    {
                        if (!listBoxSavedData.Items.Contains(strValue))
                        {
                            listBoxSavedData.Items.Add(strValue);
                        }
                    }
                    else
                    {
                        if (listBoxSavedData.Items.Contains(strValue))
                        {
                            listBoxSavedData.Items.Remove(strValue);
                        }

                        savedFilesKey.DeleteValue(s);
                    }
                }
                
                savedFilesKey.Close();
            }

        }

        /// <summary>
        /// Copies saved settings into the controls and the fields in use. The unit is applied
        /// first: checking Fahrenheit raises the Celsius button's CheckedChanged, which moves the
        /// temperature boxes to 14..140. A stored value such as 100 then fits instead of exceeding
        /// the Celsius maximum of 60. A missing alarm value leaves its box unchecked and sets the
        /// switched-off threshold.
        /// </summary>
        private void InitializeSettingsFromRegistry()
        {
            try
            {
                RegistryKey masterKey = Registry.CurrentUser;
                string strSubKey = "SOFTWARE\\Lansano Electronics Ltd.\\VELVIVO\\Settings";

                RegistryKey settingsRegKey = masterKey.OpenSubKey(strSubKey);
                string strValue;

                if (settingsRegKey != null)
                {

                    object val = settingsRegKey.GetValue("TempUnit");
                    if (val != null)
                    {
                        // Equals on the boxed string compares text, so only the exact words Save
                        // writes match; any other text leaves the Celsius choice made at design
                        // time.
                        if (val.Equals("Celsius"))
                        {
                            radioButtonCelcius.Checked = true;
                            m_bIsCelcius = true;
                        }
                        else if (val.Equals("Fahrenheit"))
                        {
                            radioButtonFahrenheit.Checked = true;
                            m_bIsCelcius = false;
                        }
                    }
# region Alarm Level Settings for Temperature and RH

                    strValue = "";

                    //Alarm value for High Temperature
                    val = settingsRegKey.GetValue("HighTempAlarm");
                    if (val == null)
                    {
                        checkBoxHighTemp.Checked = false;
                        m_dHighTemperatureAlarm = Convert.ToDecimal(300);
                    }
                    else
                    {
                        checkBoxHighTemp.Checked = true;
                        // The cast expects the string form Save writes; a value of another kind
                        // throws here.
                        strValue = (string)val;
                        // A stored value outside the box's current range makes this assignment
                        // throw; the catch below then skips every later setting, leaving those
                        // fields and boxes as they were.
                        numericUpDownHighTemp.Value = Convert.ToDecimal(strValue);
                        m_dHighTemperatureAlarm = Convert.ToDecimal(strValue);
                    }

                    //Alarm value for Low Temperature
                    val = settingsRegKey.GetValue("LowTempAlarm");
                    if (val == null)
                    {
                        checkBoxLowTemp.Checked = false;
                        m_dLowTemperatureAlarm = Convert.ToDecimal(-300);
                    }
                    else
                    {
                        checkBoxLowTemp.Checked = true;
                        strValue = (string)val;
                        numericUpDownLowTemp.Value = Convert.ToDecimal(strValue);
                        m_dLowTemperatureAlarm = Convert.ToDecimal(strValue);
                    }

                    //Alarm value for High Relative Humidity
                    val = settingsRegKey.GetValue("HighHumidityAlarm");
                    if (val == null)
                    {
                        checkBoxHighHumid.Checked = false;
                        m_dHighRHAlarm = Convert.ToDecimal(200);
                    }
                    else
                    {
                        checkBoxHighHumid.Checked = true;
                        strValue = (string)val;
                        numericUpDownHighHumid.Value = Convert.ToDecimal(strValue);
                        m_dHighRHAlarm = Convert.ToDecimal(strValue);
                    }

                    //Alarm value for Low Relative Humidity
                    val = settingsRegKey.GetValue("LowHumidityAlarm");
                    if (val == null)
                    {
                        checkBoxLowHumid.Checked = false;
                        m_dLowRHAlarm = Convert.ToDecimal(-1);
                    }
                    else
                    {
                        checkBoxLowHumid.Checked = true;
                        strValue = (string)val;
                        numericUpDownLowHumid.Value = Convert.ToDecimal(strValue);
                        m_dLowRHAlarm = Convert.ToDecimal(strValue);
                    }

                    //Mute Alarm
                    val = settingsRegKey.GetValue("MutePCAlarm");
                    if (val != null)
                    {
                        // A DWord comes back as a boxed int, so Equals(1) and Equals(0) match it;
                        // any other number leaves the box and flag unchanged.
                        if (val.Equals(1))
                        {
                            checkBoxMuteAlarm.Checked = true;
                            m_bMuteAlarm = true;
                        }
                        else if (val.Equals(0))
                        {
                            checkBoxMuteAlarm.Checked = false;
                            m_bMuteAlarm = false;
                        }
                    }

                    val = settingsRegKey.GetValue("TaskBarReading");
                    if (val != null)
                    {
                        if (val.Equals(1))
                        {
                            checkBoxTaskBarReading.Checked = true;
                            m_bReadingInTaskbar = true;
                        }
                        else if (val.Equals(0))
                        {
                            checkBoxTaskBarReading.Checked = false;
                            m_bReadingInTaskbar = false;
                        }
                    }

                    val = settingsRegKey.GetValue("NoBackup");
                    if (val != null)
                    {
                        if (val.Equals(1))
                        {
                            checkBoxNoBackup.Checked = true;
                            m_bNoBackup = true;
                        }
                        else if (val.Equals(0))
                        {
                            checkBoxNoBackup.Checked = false;
                            m_bNoBackup = false;
                        }
                    }
                    settingsRegKey.Close();

# endregion
                }
                else
                {
                    // With no settings key at all, Celsius is chosen and every alarm gets its
                    // switched-off threshold; the flags keep the values set before.
                    radioButtonCelcius.Checked = true;
                    m_dHighTemperatureAlarm = Convert.ToDecimal(300);
                    m_dLowTemperatureAlarm = Convert.ToDecimal(-300);
                    m_dHighRHAlarm = Convert.ToDecimal(200);
                    m_dLowRHAlarm = Convert.ToDecimal(-1);
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Forwards one reading to the bar graph along with the unit flag in use.
        /// </summary>
        public void PlotBarGraph(float nTemp, float nhumidity)
        {
            try
            {
                if (barGraphControl1 != null)
                {
                    barGraphControl1.ShowBargraph(nTemp, nhumidity, m_bIsCelcius);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as PlotBarGraph, for the rolling graph.
        /// </summary>
        public void PlotRollingGraph(float nTemp, float nHumidity)
        {
            try
            {
                if (rollingGraphControl1 != null)
                {
                    rollingGraphControl1.ShowRollingGraph(nTemp, nHumidity, m_bIsCelcius);
                }
            }
            catch (Exception)
            {
            }
        }

        private void buttonToggleView_Click(object sender, EventArgs e)
        {
            ToggleView();
        }

        /// <summary>
        /// Chooses a direction by which graph is visible now. Going to the session graph shows Zoom
        /// Out and Show Alarms and shows Update only when a device is connected. When a current
        /// file is set, it also copies that file to SessionGraphData.txt under local application
        /// data and plots the copy. Going back hides all three buttons.
        /// </summary>
        public void ToggleView()
        {
            try
            {
                if (rollingGraphControl1.Visible  == true)
                {
                    sessionGraphControl.Visible = true;
                    rollingGraphControl1.Visible  = false;
                    barGraphControl1.Visible = false;

                    if (m_bDeviceConnected == true)
                    {
                        buttonUpdate.Visible = true;
                    }
                    else
                    {
                        buttonUpdate.Visible = false;
                    }

                    buttonZoomOut.Visible = true;
                    buttonShowAlarms.Visible = true;

                    if (m_strCurrentFileName.Equals("") == false)
                    {
                        string strLocalCopyPath;

                        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        strLocalCopyPath = strPath + "\\OM-EL-USB-RT\\SessionGraphData.txt";

                        // The event is reset only for the duration of the copy, and set again
                        // even when File.Copy throws, so the reading thread never waits forever.
                        m_EvtFileLock.Reset();
                        try
                        {
                            File.Copy(m_strCurrentFileName, strLocalCopyPath, true);
                        }
                        finally
                        {
                            m_EvtFileLock.Set();
                        }

                        // The session graph reads the copy rather than m_strCurrentFileName
                        // itself.
                        sessionGraphControl.ShowSessionGraph(strLocalCopyPath, m_bIsCelcius);

                    }
                }
                else if (sessionGraphControl.Visible  == true)
                {
                    rollingGraphControl1.Visible  = true;
                    barGraphControl1.Visible = true;
                    sessionGraphControl.Visible = false;

                    buttonUpdate.Visible = false;
                    buttonZoomOut.Visible = false;
                    buttonShowAlarms.Visible = false;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fires both when Celsius is checked and when it is unchecked by choosing Fahrenheit,
        /// converting both temperature boxes. Example: a high of 30 °C becomes 9*30/5+32 = 86 °F,
        /// and 86 °F becomes 5*(86-32)/9 = 30 °C.
        /// </summary>
        private void radioButtonCelcius_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                //Celcius radio button clicked, convert from Fahrenheit to Celcius
                if (this.radioButtonCelcius.Checked == true)
                {
                    this.labelCelcius1.Text = "°C";
                    this.labelCelcius2.Text = "°C";

                    // Captured before the limits change: with 86 in the box, setting Maximum to 60
                    // clamps it to 60, and ValueChanged then overwrites m_dHighTemp with 60.
                    decimal decHightemp = m_dHighTemp;
                    decimal decLowtemp = m_dLowTemp;
                    // Limits are set before Value so the converted value lands inside the range;
                    // 14..140 °F maps back exactly onto -10..60 °C.
                    this.numericUpDownHighTemp.Maximum = 60;
                    this.numericUpDownHighTemp.Minimum = -10;
                    this.numericUpDownHighTemp.Value = ((decimal)5 * (decHightemp - 32) / (decimal)9);
                    this.numericUpDownLowTemp.Maximum = 60;
                    this.numericUpDownLowTemp.Minimum = -10;
                    this.numericUpDownLowTemp.Value = ((decimal)5 * (decLowtemp - 32) / (decimal)9);
                }
                //Fahrenheit radio button clicked, convert from Celcius to Fahrenheit 
                else
                {
                    this.labelCelcius1.Text = "°F";
                    this.labelCelcius2.Text = "°F";
                    // These are the Celsius limits converted: 9*(-10)/5+32 = 14 and 9*60/5+32 =
                    // 140.
                    HighTempValueInFahrenheit = 140;
                    LowTempValueInFahrenheit = 14;

                    decimal decHightemp = m_dHighTemp;
                    decimal decLowtemp = m_dLowTemp;
                    this.numericUpDownHighTemp.Maximum = HighTempValueInFahrenheit;
                    this.numericUpDownHighTemp.Minimum = LowTempValueInFahrenheit;
                    this.numericUpDownHighTemp.Value = ((decimal)9 * decHightemp / (decimal)5 + 32);
                    this.numericUpDownLowTemp.Maximum = HighTempValueInFahrenheit;
                    this.numericUpDownLowTemp.Minimum = LowTempValueInFahrenheit;
                    this.numericUpDownLowTemp.Value = ((decimal)9 * decLowtemp / (decimal)5 + 32);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only while the session graph is not zoomed. ShowAlarms is told to show or clear
        /// from m_bShowAlarm, and only when it reports alarms configured do the label and flag
        /// flip. Starting from true, the first click shows alarms and relabels the button Clear
        /// Alarms; the second clears them.
        /// </summary>
        private void buttonShowAlarms_Click(object sender, EventArgs e)
        {
            try
            {
                if (sessionGraphControl != null && sessionGraphControl.ZoomCount == 0)
                {
                    bool bIsAlarmConfigured = sessionGraphControl.ShowAlarms(m_bShowAlarm);

                    if (bIsAlarmConfigured == true)
                    {
                        if (m_bShowAlarm == true)
                        {
                            buttonShowAlarms.Text = "Clear Alarms";
                        }
                        else
                        {
                            buttonShowAlarms.Text = "Show Alarms";
                        }

                        m_bShowAlarm = !m_bShowAlarm;
                    }
                    else
                    {
                        MessageBox.Show("Alarms not configured", "VELVIVO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes the session graph from a fresh copy of the current file, written to text.txt
        /// in the local application data folder; this copy leaves m_EvtFileLock as it is.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (sessionGraphControl != null)
                {
                    if (!m_strCurrentFileName.Equals(""))
                    {
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\text.txt";

                        File.Copy(m_strCurrentFileName, path, true);
                        sessionGraphControl.ShowSessionGraph(path, m_bIsCelcius);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void buttonZoomOut_Click(object sender, EventArgs e)
        {
            try
            {
                sessionGraphControl.ZoomOut();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both live graphs get the same delay value.
        /// </summary>
        public void SetDelayForGraph(int nDelay)
        {
            try
            {
                rollingGraphControl1.Delay = nDelay;
                barGraphControl1.Delay = nDelay;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the last box value for the unit conversion; it also fires on clamping, registry
        /// loads and the conversion itself.
        /// </summary>
        private void numericUpDownHighTemp_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                m_dHighTemp = numericUpDownHighTemp.Value;
            }
            catch (Exception)
            {
            }
        }

        private void numericUpDownLowTemp_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                m_dLowTemp = numericUpDownLowTemp.Value;
            }
            catch (Exception)
            {
            }
        }

        private void tabControlSettings_RealTimeSelected(object sender, TabControlEventArgs e)
        {

        }
 
    }
}
