/*
 * Runs the tray program through TrayProgram's statically imported helpers and checks its graph and
 * settings window: settings saved and reloaded, live bar and rolling graphs, the session view with
 * zoom, and a saved session plotted from the Saved Data tab. Each test opens the window from a
 * tray menu item, feeds readings, waits for session rows or label text, and sets NoBackup before
 * Exit so the program closes without a prompt.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static ELUSBRT.Tests.TrayProgram;
using GraphContainer = global::ELUSBRT.GraphContainer;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// The graph and settings window as the tray program opens it.
    /// </summary>
    public class GraphWindowTests
    {
        public GraphWindowTests()
        {
            // xUnit constructs the class anew for each test, so Reset runs before every test.
            Reset();
        }

        static string SessionStart(GraphContainer window)
        {
            // Tests only check that this start time contains today's date as MM/dd/yyyy.
            return Dialogs.Find<Label>(window.sessionGraphControl, "lblStartTime").Text;
        }

        [Fact]
        public void SettingsSaveStoresTheSettingsWhichTheProgramUsesAtOnce()
        {
            Run(tray =>
            {
                Click(tray, "settingsItem");
                GraphContainer window = Graph(tray);
                // High 30 with Low 35 puts the low alarm above the high one, so Save is refused
                // with a message box.
                Dialogs.Find<CheckBox>(window, "checkBoxHighTemp").Checked = true;
                Dialogs.Find<NumericUpDown>(window, "numericUpDownHighTemp").Value = 30;
                Dialogs.Find<CheckBox>(window, "checkBoxLowTemp").Checked = true;
                Dialogs.Find<NumericUpDown>(window, "numericUpDownLowTemp").Value = 35;
                Dialogs.Answer(() => Dialogs.Click(window, "buttonSaveSettings"), "MessageBoxForm", (Action<Form>)(box =>
                {
                    // The message box text is read from its private msgbox_text field.
                    Assert.Equal("Alarm value for Low Temperature can not be higher than High Temperature Alarm value", Field<string>(box, "msgbox_text"));
                    box.Close();
                }));

                Dialogs.Find<RadioButton>(window, "radioButtonFahrenheit").Checked = true;
                // Switching to °F converts the high level: 30 × 9/5 + 32 = 86.
                Assert.Equal(86, Dialogs.Find<NumericUpDown>(window, "numericUpDownHighTemp").Value);
                // Below the high level of 86 °F, so this Save is accepted.
                Dialogs.Find<NumericUpDown>(window, "numericUpDownLowTemp").Value = 50;
                Dialogs.Find<CheckBox>(window, "checkBoxMuteAlarm").Checked = true;
                Dialogs.Find<CheckBox>(window, "checkBoxNoBackup").Checked = true;
                Dialogs.Click(window, "buttonSaveSettings");
                // The window's properties change at Save, before any restart.
                Assert.False(window.IsCelcius);
                Assert.True(window.MuteAlarm);
                Assert.True(window.NoBackup);

                // The session file gets the alarm levels in °C: 86 °F is 30 °C and 50 °F is 10 °C.
                Connect("31.0,50");
                WaitUntil(() => Rows().Count >= 1, "a reading");
                // Fields in order: the reading 31.0, high 30.0, low 10.0, then the reading's
                // humidity 50.
                Assert.Contains(",31.0,30.0,10.0,50,", Rows()[0]);
                // No backup: exit asks nothing.
                Click(tray, "exitItem");
            });

            // A new window, never shown, loads the settings stored by the earlier Save; using
            // disposes it.
            using (GraphContainer again = new GraphContainer())
            {
                Assert.True(Dialogs.Find<RadioButton>(again, "radioButtonFahrenheit").Checked);
                // The high level reads back in °F, the unit that was saved.
                Assert.Equal(86, again.HighTemperatureAlarmValue);
                Assert.Equal(50, Dialogs.Find<NumericUpDown>(again, "numericUpDownLowTemp").Value);
                Assert.True(Dialogs.Find<CheckBox>(again, "checkBoxMuteAlarm").Checked);
                Assert.True(again.NoBackup);
            }
        }

        [Fact]
        public void GraphDataShowsTheLiveGraphs()
        {
            Run(tray =>
            {
                Connect("23.5,45");
                WaitUntil(() => Rows().Count >= 1, "a reading");
                Click(tray, "graphDataItem");
                GraphContainer window = Graph(tray);
                Assert.True(window.Visible);
                Assert.Same(window.tabPageRealTime, window.tabControlSettings.SelectedTab);
                Assert.True(window.rollingGraphControl1.Visible && window.barGraphControl1.Visible);
                Assert.False(window.sessionGraphControl.Visible);
                WaitUntil(() => Dialogs.Find<Label>(window.barGraphControl1, "lbltemprature").Text == "23.5°C", "the reading on the bar graph");
                // A repaint of the bar (as when a window has covered it) draws it again; the
                // monitoring thread draws no more meanwhile.
                window.SetDelayForGraph(1000);
                // Refresh repaints the panel at once; CopyFromScreen then reads the pixels
                // actually on screen, so the window must be shown and uncovered.
                Control humidityBar = Dialogs.Find<Panel>(window.barGraphControl1, "HumidityPanel");
                humidityBar.Refresh();
                using (Bitmap screen = new Bitmap(humidityBar.Width, humidityBar.Height))
                {
                    using (Graphics g = Graphics.FromImage(screen))
                        g.CopyFromScreen(humidityBar.PointToScreen(Point.Empty), Point.Empty, humidityBar.Size);
                    // The point (25, 100) must lie inside the panel, or GetPixel throws.
                    Assert.Equal(Color.DeepSkyBlue.ToArgb(), screen.GetPixel(25, 100).ToArgb());
                }
                window.SetDelayForGraph(1);
                // The rolling graph's scale stays -10..60 °C (14..140 °F): no dew point read is below it.
                Assert.Equal(-10, window.rollingGraphControl1.YTempLimMin);
                window.IsCelcius = false;
                // 23.5 °C × 1.8 + 32 = 74.3 °F, shown with one decimal.
                WaitUntil(() => Dialogs.Find<Label>(window.barGraphControl1, "lbltemprature").Text == "74.3°F", "the reading in °F");
                // The lower scale limit of -10 °C is 14 °F: -10 × 1.8 + 32 = 14.
                Assert.Equal(14, Field<float>(window.rollingGraphControl1, "m_fFahrenheitMin"));
                // As in the first test, no backup lets Exit close without asking.
                window.NoBackup = true;
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void ToggleViewPlotsTheCurrentSessionWhileMonitoringGoesOn()
        {
            Run(tray =>
            {
                Connect("20.0,50");
                Graph(tray).HighTemperatureAlarmValue = 40;
                WaitUntil(() => Rows().Count >= 2, "two rows");
                Click(tray, "graphDataItem");
                GraphContainer window = Graph(tray);
                window.buttonToggleView.PerformClick();
                Assert.True(window.sessionGraphControl.Visible);
                // Toggle View makes a local copy, SessionGraphData.txt in AppData, which the last
                // part of this test locks.
                Assert.True(File.Exists(Path.Combine(AppData, "SessionGraphData.txt")));
                Assert.Contains(DateTime.Now.ToString("MM/dd/yyyy"), SessionStart(window));

                // Monitoring goes on.
                AddReading("21.0,50");
                WaitUntil(() => Rows().Any(r => r.Contains(",21.0,")), "a reading after Toggle View");

                Assert.True(window.buttonUpdate.Visible);
                window.buttonUpdate.PerformClick();
                // Ampersands marking a mnemonic are removed before comparing.
                Assert.Equal("Show Alarms", window.buttonShowAlarms.Text.Replace("&", ""));
                window.buttonShowAlarms.PerformClick();
                Assert.Equal("Clear Alarms", window.buttonShowAlarms.Text);

                // Drag across the plot, then Zoom Out.
                Control plot = Dialogs.Find<Panel>(window.sessionGraphControl, "ChartPanel");
                // Protected mouse handlers are called by reflection: a left-button drag at y 20
                // from x 10 to 10 short of the right edge, giving one zoom step.
                foreach (string step in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plot,
                        new object[] { new MouseEventArgs(MouseButtons.Left, 1, step == "OnMouseDown" ? 10 : plot.Width - 10, 20, 0) });
                Assert.Equal(1, window.sessionGraphControl.ZoomCount);
                window.buttonZoomOut.PerformClick();
                Assert.Equal(0, window.sessionGraphControl.ZoomCount);

                window.buttonToggleView.PerformClick();
                Assert.True(window.rollingGraphControl1.Visible);

                // Another program holds the local copy: the copy fails, and monitoring still goes on.
                using (File.Open(Path.Combine(AppData, "SessionGraphData.txt"), FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // The local copy fails on the lock held with FileShare.None.
                    window.buttonToggleView.PerformClick();
                    AddReading("22.0,50");
                    // A new reading still reaches the bar: 22.0 shows as "22°C", without the
                    // trailing zero.
                    WaitUntil(() => Dialogs.Find<Label>(window.barGraphControl1, "lbltemprature").Text == "22°C", "a reading after the failed copy");
                }
                window.NoBackup = true;
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void SaveDataRecordsTheSessionWhichTheSavedDataTabPlots()
        {
            string saved = Path.Combine(Path.GetTempPath(), "elusbrt-saved-session.txt");
            // File.Delete does nothing where the file is absent, and removes one left by an
            // earlier run so only this test's save counts.
            File.Delete(saved);
            Run(tray =>
            {
                Connect("20.0,50");
                WaitUntil(() => Rows().Count >= 2, "two rows");
                Dialogs.Answer(() => Click(tray, "saveDataItem"), "DialogForm", (Action<Form>)(save =>
                {
                    // The save dialog's editable combo box (DropDown style) takes the path; Single
                    // throws unless exactly one such box and one Save button exist.
                    save.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = saved;
                    save.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                }));
                // The saved file starts with the same first row as the live session.
                Assert.Equal(Rows().Take(1), Rows(saved).Take(1));
                // Save records the path as a value under the current user's Saved Files key.
                Assert.Contains(saved, Registry.CurrentUser.OpenSubKey("Software\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Saved Files")
                    .GetValueNames().Select(name => Registry.CurrentUser.OpenSubKey("Software\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Saved Files").GetValue(name)));

                Click(tray, "graphDataItem");
                GraphContainer window = Graph(tray);
                window.tabControlSettings.SelectedTab = window.tabPageSavedData;
                // Under Xvfb no window manager activates the window: the test does it.
                typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { EventArgs.Empty });
                // The test waits until the saved-file list holds the path, since it may fill only
                // after activation.
                WaitUntil(() => Dialogs.Find<ListBox>(window, "listBoxSavedData").Items.Contains(saved), "the saved file in the list");
                Dialogs.Find<ListBox>(window, "listBoxSavedData").SelectedItem = saved;
                Dialogs.Click(window, "buttonPlotGraph");
                Assert.True(window.sessionGraphControl.Visible);
                // Plot Graph records the plotted file's path in m_strSelectedFileName.
                Assert.Equal(saved, window.m_strSelectedFileName);
                // The session start shown is today's, the date of the saved rows.
                Assert.Contains(DateTime.Now.ToString("MM/dd/yyyy"), SessionStart(window));
                window.NoBackup = true;
                Click(tray, "exitItem");
            });
        }
    }
}
