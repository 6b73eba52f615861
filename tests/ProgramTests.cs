/*
 * Runs the tray program through TrayProgram's helpers (Run, Main, Connect, AddReading, Disconnect)
 * and checks several things: the tray menu, the session CSV it writes, the alarm path into the
 * plug-ins, its tooltip, the Excel export and its dialogs. The constructor calls TrayProgram.Reset
 * before each test. Every Run callback ends with a click on exitItem, and tests that have taken
 * readings set Graph(tray).NoBackup before exiting. Rows returns the data rows of the current
 * session file without the header. Conditions produced by the monitoring thread are awaited with
 * WaitUntil, and fixed sleeps are used only where a row must not appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static ELUSBRT.Tests.TrayProgram;
using TrayForm = global::ELUSBRT.ELUSBRT;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// The tray program, started as Program.Main starts it, with the sensor stand-in.
    /// </summary>
    public class ProgramTests
    {
        public ProgramTests()
        {
            Reset();
        }

        static bool MessageBoxOpen()
        {
            // This matches by type name only, so any open form whose class is called
            // MessageBoxForm counts.
            return Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm");
        }

        [Fact]
        public void StartsInTheTrayAndNamesAMissingRequiredFile()
        {
            Run(tray =>
            {
                // A normal start shows no message box and loads exactly one plug-in.
                Assert.False(MessageBoxOpen());
                Assert.Single(Graph(tray).PM.Plugins);
                Click(tray, "exitItem");
            });

            string export = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELUSBRTExportToExcel.dll");
            // Moving the export DLL out of the base directory makes Main find a required file
            // missing; the finally block moves it back so later tests start normally.
            File.Move(export, export + ".away");
            try
            {
                // Main runs directly here, and its message box is answered and closed; afterwards
                // no tray form may be open.
                Dialogs.Answer(Main, "MessageBoxForm", (Action<Form>)(box =>
                {
                    Assert.Equal("Required file not found : ELUSBRTExportToExcel.dll", Field<string>(box, "msgbox_text"));
                    box.Close();
                }));
                Assert.Empty(Application.OpenForms.OfType<TrayForm>());
            }
            finally
            {
                File.Move(export + ".away", export);
            }
        }

        [Fact]
        public void MonitoringWritesTheSessionFileUntilTheSensorIsUnplugged()
        {
            Run(tray =>
            {
                Connect("20.0,50");
                // The first reading, then the same reading held: its row is rewritten in place.
                WaitUntil(() => Rows().Count == 2, "the held reading's row");
                string held = Rows()[1];
                // A held reading rewrites row 2, so the wait is for its text to change while the
                // row count stays at 2.
                WaitUntil(() => Rows()[1] != held, "the held reading's row rewritten");
                Assert.Equal(2, Rows().Count);
                Assert.Equal("Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)",
                    File.ReadLines(Current).First());
                // Row 1 holds the index, an MM/dd/yyyy time, 20.0 °C, empty alarm columns, 50 %RH
                // and the dew point written as 009.3.
                Assert.Matches(@"^1,\d\d/\d\d/\d{4} \d\d:\d\d:\d\d,20\.0,,,50,,,009\.3$", Rows()[0]);
                Assert.StartsWith("2,", Rows()[1]);

                // A change is a new row.
                AddReading("25.0,60");
                WaitUntil(() => Rows().Count == 3, "the changed reading's row");
                Assert.Matches(@"^3,.*,25\.0,,,60,,,016\.7$", Rows()[2]);

                // Unplugged: a last row, and the file is closed.
                Disconnect(tray);
                // Disconnecting adds one closing row with the last reading, so three rows become
                // four.
                Assert.Equal(4, Rows().Count);
                Assert.Contains(",25.0,,,60,,,016.7", Rows()[3]);
                // Opening the file with FileShare.None fails while the program still holds it, so
                // this proves the file was closed.
                File.Open(Current, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void DisableAndEnableMonitoringKeepThreeSessionFiles()
        {
            Run(tray =>
            {
                Connect("20.0,50");
                WaitUntil(() => Rows().Count >= 1, "the first session");
                foreach (string reading in new[] { "21.0,50", "22.0,50" })
                {
                    // Disabling monitoring asks whether to save; NoToSaving answers, and the two
                    // menu items swap their enabled state.
                    Dialogs.Answer(() => Click(tray, "disableMonitorItem"), "MessageBoxForm", (Action<Form>)NoToSaving);
                    Assert.True(Field<MenuItem>(tray, "enableMonitorItem").Enabled);
                    Assert.False(Field<MenuItem>(tray, "disableMonitorItem").Enabled);
                    int rows = Rows().Count;
                    AddReading(reading);
                    // With monitoring off a new reading must add no row, and the sleep gives such
                    // a row time to appear before the count is compared.
                    System.Threading.Thread.Sleep(1500);
                    Assert.Equal(rows, Rows().Count);

                    Click(tray, "enableMonitorItem");
                    // Enabling starts a new session file whose first row holds the new reading,
                    // for example ,21.0, on the first pass.
                    WaitUntil(() => Rows().Count >= 1 && Rows()[0].Contains("," + reading.Split(',')[0] + ","), "the new session");
                    Assert.False(Field<MenuItem>(tray, "enableMonitorItem").Enabled);
                }
                // After two restarts the older files have shifted twice: the previous session
                // began at 21.0 and the one before it at 20.0.
                Assert.Contains(",21.0,", Rows(Path.Combine(AppData, "OM-EL-USB-RT_Previous_Session.txt"))[0]);
                Assert.Contains(",20.0,", Rows(Path.Combine(AppData, "OM-EL-USB-RT_Previous_Previous_Session.txt"))[0]);
                Graph(tray).NoBackup = true;
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void AnAlarmReachesThePluginsAndMonitoringGoesOn()
        {
            EmailPluginTests.Store("EmailId", "ops@example.test");
            using (SmtpSink sink = new SmtpSink())
            {
                Run(tray =>
                {
                    Connect("20.0,50");
                    WaitUntil(() => Rows().Count >= 1, "the first row");
                    // A high temperature alarm at 25 makes the next reading of 30.0 an alarm.
                    Graph(tray).HighTemperatureAlarmValue = 25;
                    AddReading("30.0,50");
                    // The monitoring thread draws through the form's thread, so the wait keeps it running.
                    WaitUntil(() => sink.Messages.Count == 1, "the alarm mail");
                    Assert.Contains("Temperature reached 30 Celsius", sink.Messages[0]);

                    // The alarm beeps, and the readings go on; muted, they go on too.
                    AddReading("31.0,50");
                    // The high alarm column now holds 25.0 right after the temperature, so
                    // ,31.0,25.0, only matches a row written after the alarm was set.
                    WaitUntil(() => Rows().Any(r => r.Contains(",31.0,25.0,")), "a reading after the alarm");
                    Graph(tray).MuteAlarm = true;
                    AddReading("32.0,50");
                    WaitUntil(() => Rows().Any(r => r.Contains(",32.0,25.0,")), "a reading after the muted alarm");
                    Graph(tray).NoBackup = true;
                    Click(tray, "exitItem");
                });
            }
        }

        [Fact]
        public void TheTrayTooltipShowsTheReadingInCelsiusAndFahrenheit()
        {
            Run(tray =>
            {
                // The tooltip is set in the private mouse-move handler, so the handler is invoked
                // through reflection to refresh the text before it is read.
                MethodInfo mouseMove = typeof(TrayForm).GetMethod("notifyIcon_MouseMove", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<string> tooltip = () =>
                {
                    mouseMove.Invoke(tray, new object[] { null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0) });
                    return Field<NotifyIcon>(tray, "notifyIcon").Text;
                };
                // Before any reading the tooltip shows only the program title.
                Assert.Equal("OM-EL-USB-RT - Real time Temperature\\Humidity monitor", tooltip());

                Connect("25.0,50");
                WaitUntil(() => Rows().Count >= 1, "a reading");
                Assert.Equal("OM-EL-USB-RT\n25 °C \n50 %RH", tooltip());
                Graph(tray).IsCelcius = false;
                // Fahrenheit is applied when the tooltip is shown: 25 °C × 9/5 + 32 = 77 °F, while
                // humidity stays 50 %RH.
                Assert.Equal("OM-EL-USB-RT\n77 °F \n50 %RH", tooltip());
                Graph(tray).NoBackup = true;
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void ExportToExcelWritesTheSavedAndTheCurrentDataBesideThem()
        {
            string saved = Path.Combine(Path.GetTempPath(), "elusbrt-saved.txt");
            // The saved file uses the session format and has one row with a 30.0 high alarm.
            File.WriteAllLines(saved, new[] {
                "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)",
                "1,12/13/2026 10:00:00,20.0,30.0,,50,,,009.3" });
            // The .csv beside it is deleted first, so the check sees only what the export wrote.
            File.Delete(Path.ChangeExtension(saved, ".csv"));
            Run(tray =>
            {
                // The open-file dialog is answered by typing the path into its editable combo box
                // and pressing Open.
                Dialogs.Answer(() => Click(tray, "savedDataToExcelItem"), "DialogForm", (Action<Form>)(open =>
                {
                    open.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = saved;
                    open.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                }));
                // Exporting the saved data copies the header and the row unchanged into the .csv.
                Assert.Equal(new[] { "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)",
                    "1,12/13/2026 10:00:00,20.0,30.0,,50,,,009.3" }, File.ReadAllLines(Path.ChangeExtension(saved, ".csv")));

                Connect("25.0,50");
                WaitUntil(() => Rows().Count >= 1, "a reading");
                Graph(tray).IsCelcius = false;
                Click(tray, "currentDataToExcelItem");
                // The current-data export lands beside the current session file with a .csv
                // extension.
                string[] sheet = File.ReadAllLines(Path.ChangeExtension(Current, ".csv"));
                Assert.Contains("Celsius(°F)", sheet[0]);
                // In Fahrenheit the temperature column holds 77.0 for 25.0 °C, humidity stays 50
                // and the dew point is also in °F.
                Assert.Matches(@"^1,.*,77\.0,,,50,,,57\.0$", sheet[1]);
                Graph(tray).NoBackup = true;
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            Run(tray =>
            {
                Dialogs.Answer(() => Click(tray, "aboutBoxItem"), "AboutBox", (Action<Form>)(about =>
                {
                    // The label must match the program assembly's version.
                    Assert.Equal("Version " + typeof(TrayForm).Assembly.GetName().Version, Dialogs.Find<Label>(about, "labelVersion").Text);
                    Dialogs.Click(about, "buttonOK");
                }));
                Click(tray, "exitItem");
            });
        }

        [Fact]
        public void ExitWritesTheLastRowAndClosesTheFile()
        {
            Run(tray =>
            {
                Connect("20.0,50");
                WaitUntil(() => Rows().Count == 1, "a reading");
                // Exit asks whether to save, and NoToSaving answers it.
                Dialogs.Answer(() => Click(tray, "exitItem"), "MessageBoxForm", (Action<Form>)NoToSaving);
            });
            // This is checked after Run returns: one reading row plus the row written on exit.
            Assert.Equal(2, Rows().Count);
            Assert.Contains(",20.0,,,50,,,009.3", Rows()[1]);
            // The file must no longer be held once the program has exited.
            File.Open(Current, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
