/*
 * Drives the e-mail plug-in in two ways and checks what reaches the SmtpSink and Error.log: alarms
 * go in through PluginManager.AlarmNotification, and test mails come from the Test Email button of
 * the settings dialog. xUnit builds a fresh instance for each test, so the constructor resets the
 * stored settings, deletes Error.log and stores the message text before a test stores its own
 * recipients. Dispose then stops the sink's listener on port 25. Alarm builds one notification
 * with fixed readings, and only the alarm types vary. TestEmail opens the configurator, clicks
 * Test Email, checks the message box text and cancels.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ELUSBRTPluginManager;
using Xunit;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// Alarm and test mails, sent by the plug-in as the program calls it, reaching the test sink
    /// (tests/run gives example.test the mail exchanger localhost; nomx.test has none).
    /// </summary>
    public class MailDeliveryTests : IDisposable
    {
        /// <summary>
        /// Error.log sits under the local application-data folder, where the tests look for
        /// per-recipient failures; the constructor deletes it so lines from earlier tests cannot
        /// satisfy an assertion.
        /// </summary>
        static readonly string ErrorLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EL-USB-RT", "Error.log");
        readonly SmtpSink m_Sink = new SmtpSink();
        /// <summary>
        /// This is the measurement time of a test's first alarm; the interval test adds ten minutes
        /// to it for the second alarm.
        /// </summary>
        readonly DateTime m_AlarmTime;

        public MailDeliveryTests()
        {
            EmailPluginTests.Reset();
            // File.Delete does nothing when the log does not exist yet.
            File.Delete(ErrorLog);
            m_AlarmTime = DateTime.Now;
            // Every mail body is expected to carry this text, as the checks for Freezer 2 show.
            EmailPluginTests.Store("Message", "Freezer 2");
        }

        public void Dispose()
        {
            m_Sink.Dispose();
        }

        static void Alarm(PluginManager pm, DateTime time, ELUSBDataType temperature, ELUSBDataType humidity,
            ELUSBDataType dewPoint = ELUSBDataType.None, ELUSBDataType dewThreshold = ELUSBDataType.None)
        {
            // The readings are fixed at 31.5 °C, 85 %RH, a 28.5 °C dew point and a threshold of
            // 28, in Celsius; the dew point types default to None.
            ELUSBNotificationEventArgs e = new ELUSBNotificationEventArgs();
            e.Temperature = 31.5f;
            e.RH = 85;
            e.DewPoint = 28.5f;
            e.DewThresholdValue = 28;
            e.IsCelcius = true;
            e.MeasurementDateTime = time;
            e.TemperatureType = temperature;
            e.RHType = humidity;
            e.DewPointType = dewPoint;
            e.DewPointThresholdType = dewThreshold;
            // The sender argument is null.
            pm.AlarmNotification(null, e);
        }

        /// <summary>
        /// Test Email in the settings dialog, after fill; the message it shows, then Cancel.
        /// </summary>
        static void TestEmail(Action<Form> fill, string message)
        {
            // ConfigureAlarm runs this callback on the open configurator, and Dialogs.Answer
            // clicks Test Email and handles the CustomMessageBox that it raises, so the text check
            // runs while the box is open.
            EmailPluginTests.ConfigureAlarm("EmailConfigurator", (Action<Form>)(form =>
            {
                fill(form);
                Dialogs.Answer(() => Dialogs.Click(form, "buttonTestEmail"), "CustomMessageBox", (Action<Form>)(box =>
                {
                    Assert.Equal(message, Dialogs.Message(box));
                    box.Close();
                }));
                // Cancel, not OK, ends the dialog once the test mail has been tried.
                Dialogs.Click(form, "CancelButton");
            }));
        }

        [Fact]
        public void HighTemperatureHumidityAndDewPointGoOutInOneAlarmMail()
        {
            EmailPluginTests.Store("EmailId", "ops@example.test");
            Alarm(new PluginManager(), m_AlarmTime, ELUSBDataType.DataType_HighAlarm, ELUSBDataType.DataType_HighAlarm,
                ELUSBDataType.High, ELUSBDataType.Threshold);

            // WaitFor polls for up to ten seconds, and Single fails whether no mail came or the
            // three alarms arrived as separate mails.
            string mail = Assert.Single(m_Sink.WaitFor(1));
            // A sink message starts with its RCPT TO recipients, angle brackets included, so this
            // checks the envelope recipient.
            Assert.StartsWith("<ops@example.test>", mail);
            Assert.Contains("Subject: TempElertUSB Alert", mail);
            // The ° of the dew point texts makes the body base64.
            string body = mail.Substring(mail.IndexOf("\n\n", mail.IndexOf("Content-Transfer-Encoding: base64")));
            // The substring keeps the leading blank line and the sink's line breaks, and removing
            // every newline leaves only base64 text to decode.
            string text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\n", "")));
            Assert.Contains("Temperature reached 31.5 Celsius", text);
            Assert.Contains("Humidity reached 85 %RH", text);
            Assert.Contains("DewPoint reached 28.5 Celsius", text);
            Assert.Contains("Dew Point 28°C threshold reached", text);
            Assert.Contains("Freezer 2", text);
        }

        [Fact]
        public void AnotherAlarmWithinTheIntervalSendsNothing()
        {
            EmailPluginTests.Store("EmailId", "ops@example.test");
            EmailPluginTests.Store("TimeInterval", "15");
            PluginManager pm = new PluginManager();
            Alarm(pm, m_AlarmTime, ELUSBDataType.DataType_HighAlarm, ELUSBDataType.DataType_Normal);
            Assert.Single(m_Sink.WaitFor(1));

            // Ten minutes after the first alarm falls inside the 15-minute interval.
            Alarm(pm, m_AlarmTime.AddMinutes(10), ELUSBDataType.DataType_HighAlarm, ELUSBDataType.DataType_Normal);
            // Nothing should arrive, so there is no count to wait for; the fixed sleep gives an
            // unwanted mail time to reach the sink before Messages is read.
            System.Threading.Thread.Sleep(2000);
            Assert.Single(m_Sink.Messages);
        }

        [Fact]
        public void ARecipientWithoutMailExchangerIsLoggedAndTheOthersGetTheirs()
        {
            // The unresolvable recipient comes first, so the test also shows that its failure does
            // not stop delivery to the later one.
            EmailPluginTests.Store("EmailId", "ghost@nomx.test,ops@example.test");
            Alarm(new PluginManager(), m_AlarmTime, ELUSBDataType.DataType_LowAlarm, ELUSBDataType.DataType_Normal);

            Assert.StartsWith("<ops@example.test>", Assert.Single(m_Sink.WaitFor(1)));
            Assert.Contains("Error in sending test mail to recipient :ghost@nomx.test Reason - Domain not found", File.ReadAllText(ErrorLog));
        }

        [Fact]
        public void TestEmailGoesStraightToEachRecipientsMailExchanger()
        {
            EmailPluginTests.Store("Wizard", "1");
            EmailPluginTests.Store("IsInternalSmtp", "1");
            EmailPluginTests.Store("EmailId", "ops@example.test,ghost@nomx.test");
            TestEmail(form => { }, "Error in sending test mail.View error.log file for details.");

            // Messages is read without waiting, because the send is expected to be over by the
            // time its result box was answered.
            string mail = Assert.Single(m_Sink.Messages);
            Assert.StartsWith("<ops@example.test>", mail);
            Assert.Contains("This is a Test Email", mail);
            Assert.Contains("Freezer 2", mail);
            // Only the failing recipient is logged, while the other still receives its mail.
            Assert.Contains("ghost@nomx.test Reason - Domain not found", File.ReadAllText(ErrorLog));
        }

        [Fact]
        public void TestEmailThroughTheMailServerStopsAtTheLicenceCheck()
        {
            EmailPluginTests.Store("Wizard", "1");
            EmailPluginTests.Store("IsInternalSmtp", "0");
            EmailPluginTests.Store("EmailId", "ops@example.test");
            // The server, the port and a third value are stored together under one setting.
            EmailPluginTests.Store("ServerPort", new[] { "localhost", "25", "0" });
            EmailPluginTests.Store("From", "alerts@example.test");
            TestEmail(form =>
            {
                // Credentials are typed into the dialog rather than stored beforehand.
                Dialogs.Find<TextBox>(form, "textBox_userName").Text = "alice";
                Dialogs.Find<TextBox>(form, "textBoxPassword").Text = "s3cret";
            }, "Error in sending test mail.");

            // The sink receives nothing, and Error.log records that the send failed because the
            // component was not unlocked.
            Assert.Empty(m_Sink.Messages);
            Assert.Contains("Error in sending test mail: SendEmail: the component is not unlocked", File.ReadAllText(ErrorLog));
        }
    }
}
