/*
 * Drives the email plug-in as the program reaches it: each test builds a PluginManager, seeds
 * settings under Key with Store, shows the settings dialog or first-run wizard through
 * ConfigureAlarm and Dialogs.Answer, then reads what was saved with Stored. Answers act on the
 * open form through named controls, and nested Answer calls handle the message box and import
 * dialog that a click opens. Reset, run before each test, clears the registry trees the tests
 * write and the plug-in's static lastEmail fields.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELUSBRTPluginManager;
using Microsoft.Win32;
using Xunit;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// The email plug-in as the program reaches it: loaded by the plug-in manager from the Plugins
    /// folder, its settings dialog shown by Configure Alarm.
    /// </summary>
    public class EmailPluginTests
    {
        /// <summary>
        /// Ends in the plug-in's GUID, the same one ConfigureAlarm selects by; Store and Stored
        /// work on it under HKEY_CURRENT_USER through RegistrySettings.
        /// </summary>
        public const string Key = "SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}";

        public EmailPluginTests()
        {
            // xUnit builds a new instance of the class for each test, so every test starts from
            // Reset.
            Reset();
        }

        /// <summary>
        /// No settings stored, no mail client set up.
        /// </summary>
        public static void Reset()
        {
            // With false, DeleteSubKeyTree does nothing where the key is absent; this tree holds
            // Key, so every stored setting goes.
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Lansano Electronics Ltd.", false);
            // The import test writes the mail clients' accounts into these two trees; clearing
            // them means no test sees accounts it did not create.
            Registry.CurrentUser.DeleteSubKeyTree("Identities", false);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem", false);
            // The plug-in remembers when it last mailed each kind of alarm for as long as the
            // process runs; each test starts as a new process would.
            foreach (FieldInfo field in new PluginManager().Plugins.Single().Instance.GetType().GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                // Static fields take null as the target object; only those whose names start with
                // lastEmail are cleared.
                if (field.Name.StartsWith("lastEmail"))
                    field.SetValue(null, null);
            }
        }

        public static object Stored(string name)
        {
            // Tests cast multi-string values such as ServerPort and Userdata to object[], which
            // array covariance allows for the string[] returned.
            return new RegistrySettings().GetRegistryValue(Key, name);
        }

        public static void Store(string name, object value)
        {
            new RegistrySettings().SetRegistryValue(Key, name, value);
        }

        /// <summary>
        /// Configure Alarm: the email plug-in's settings dialog, shown modally.
        /// </summary>
        public static void ConfigureAlarm(params object[] answers)
        {
            Plugin email = new PluginManager().Plugins.Single(p => p.PluginGuid.ToString().ToLower() == "525fe74b-5172-4788-adaa-eee8ffd8a30d");
            // ShowDialog blocks until the dialog closes, so each answer has to end with Save,
            // Cancel or Finish; otherwise Answer's 20-second deadline closes it and fails the
            // test.
            Dialogs.Answer(() => email.Configurator.ShowDialog(), answers);
        }

        static void Type(Form form, string name, string text)
        {
            // Sets Text directly, which raises TextChanged but no key events.
            Dialogs.Find<TextBox>(form, name).Text = text;
        }

        static string Text(Form form, string name)
        {
            return Dialogs.Find<Control>(form, name).Text;
        }

        [Fact]
        public void PluginManagerLoadsTheEmailPluginFromThePluginsFolder()
        {
            // Single throws unless the Plugins folder yields exactly one plug-in, which Reset also
            // relies on.
            Plugin email = new PluginManager().Plugins.Single();
            Assert.Equal("525fe74b-5172-4788-adaa-eee8ffd8a30d", email.PluginGuid.ToString());
            Assert.Equal("EmailConfigurator", email.Configurator.GetType().Name);
            Assert.Equal("EmailPlugin", email.Instance.GetType().Name);
        }

        [Fact]
        public void SettingsDialogShowsTheStoredSettingsAndSaveStoresThem()
        {
            // With Wizard stored as "1", Configure Alarm opens the settings dialog; with nothing
            // stored it opens the first-run wizard, as the wizard test shows.
            Store("Wizard", "1");
            Store("EmailId", "first@example.test,old@example.test");
            // ServerPort holds server, port and SSL flag in that order: "1" here checks
            // checkBox_SSL, and the port typed below replaces only the second item.
            Store("ServerPort", new[] { "smtp.example.test", "25", "1" });
            Store("TimeInterval", "30");
            Store("Message", "Freezer 2");
            Store("From", "alerts@example.test");
            Store("IsInternalSmtp", "0");

            ConfigureAlarm("EmailConfigurator", (Action<Form>)(form =>
            {
                // The comma-separated EmailId becomes one list item per address, in stored order.
                Assert.Equal(new object[] { "first@example.test", "old@example.test" }, Dialogs.Find<ListBox>(form, "listBox_MailId").Items.Cast<object>().ToArray());
                Assert.Equal("smtp.example.test", Text(form, "textBox_Server"));
                Assert.True(Dialogs.Find<CheckBox>(form, "checkBox_SSL").Checked);
                Assert.Equal(30, Dialogs.Find<NumericUpDown>(form, "numericUpDown_TimeInterval").Value);
                Assert.Equal("Freezer 2", Text(form, "textBox_MsgBody"));

                // Shown, the dialog is activated (under Xvfb no window manager does it: the test does).
                typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { EventArgs.Empty });
                Dialogs.Find<ListBox>(form, "listBox_MailId").SelectedItem = "old@example.test";
                Dialogs.Click(form, "DeleteButton");
                Type(form, "textBox_emailId", "not-an-address");
                // A malformed address makes Add open a CustomMessageBox; this inner Answer runs
                // within the outer one's answer while the settings dialog stays open.
                Dialogs.Answer(() => Dialogs.Click(form, "AddButton"), "CustomMessageBox", (Action<Form>)(box =>
                {
                    Assert.Equal("Please enter “Send mail to” address in the correct format.", Dialogs.Message(box));
                    box.Close();
                }));
                // Active again once the message box has closed, the deleted recipient stays deleted.
                typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { EventArgs.Empty });
                Type(form, "textBox_emailId", "second@example.test");
                Dialogs.Click(form, "AddButton");
                // Two stored, one deleted, the malformed one refused, one added: 2 items.
                Assert.Equal(2, Dialogs.Find<ListBox>(form, "listBox_MailId").Items.Count);

                Type(form, "textBox_Port", "587");
                Type(form, "textBox_userName", "alice");
                Type(form, "textBoxPassword", "s3cret");
                // Save must also close the dialog for ConfigureAlarm to return to the checks
                // below.
                Dialogs.Click(form, "SaveButton");
            }));

            // The list is written back comma-joined in display order, without the deleted address.
            Assert.Equal("first@example.test,second@example.test", Stored("EmailId"));
            // Only the port changed: server and SSL flag come back as stored.
            Assert.Equal(new object[] { "smtp.example.test", "587", "1" }, (object[])Stored("ServerPort"));
            Assert.Equal("30", Stored("TimeInterval"));
        }

        [Fact]
        public void UserNameAndPasswordAreStoredEncryptedAndReadBack()
        {
            Store("Wizard", "1");
            Store("EmailId", "first@example.test");
            ConfigureAlarm("EmailConfigurator", (Action<Form>)(form =>
            {
                Type(form, "textBox_Server", "smtp.example.test");
                Type(form, "textBox_Port", "25");
                Type(form, "textBox_userName", "alice");
                Type(form, "textBoxPassword", "s3cret");
                Type(form, "textBoxFrom", "alerts@example.test");
                Dialogs.Click(form, "SaveButton");
            }));

            // Userdata reads back as a multi-string; neither plain value may appear among its
            // items.
            object[] userdata = (object[])Stored("Userdata");
            Assert.DoesNotContain("alice", userdata);
            Assert.DoesNotContain("s3cret", userdata);

            // A second dialog reads Userdata back and shows the plain user name and password, so
            // what is stored can be decrypted.
            ConfigureAlarm("EmailConfigurator", (Action<Form>)(form =>
            {
                Assert.Equal("alice", Text(form, "textBox_userName"));
                Assert.Equal("s3cret", Text(form, "textBoxPassword"));
                Dialogs.Click(form, "CancelButton");
            }));
        }

        [Fact]
        public void FirstRunGoesThroughTheWizardAndFinishStoresTheSettings()
        {
            // After Reset no Wizard value exists, so the wizard shows; its pages are passed with
            // Next: first page, server details, recipient and message, then a last Next and
            // Finish.
            ConfigureAlarm("Wizard", (Action<Form>)(wizard =>
            {
                Dialogs.Click(wizard, "buttonNext");
                Type(wizard, "textBoxServer", "smtp.example.test");
                Type(wizard, "textBoxPort", "465");
                Type(wizard, "textBoxUserName", "bob");
                Type(wizard, "textBoxPassword", "pa55");
                Type(wizard, "textBoxFrom", "alerts@example.test");
                // Checking SSL is what stores "1" as the third ServerPort item below.
                Dialogs.Find<CheckBox>(wizard, "checkBoxSSL").Checked = true;
                Dialogs.Click(wizard, "buttonNext");
                Type(wizard, "textBoxMailTo", "first@example.test");
                Type(wizard, "textBoxMessage", "Cold room");
                Dialogs.Click(wizard, "buttonNext");
                Dialogs.Click(wizard, "buttonFinish");
            }));

            // Finish marks the wizard done, so the next Configure Alarm opens the settings dialog.
            Assert.Equal("1", Stored("Wizard"));
            Assert.Equal("first@example.test", Stored("EmailId"));
            Assert.Equal(new object[] { "smtp.example.test", "465", "1" }, (object[])Stored("ServerPort"));

            // The next Configure Alarm opens the settings dialog with what the wizard stored.
            ConfigureAlarm("EmailConfigurator", (Action<Form>)(form =>
            {
                Assert.Equal("smtp.example.test", Text(form, "textBox_Server"));
                Assert.Equal("bob", Text(form, "textBox_userName"));
                Assert.Equal("Cold room", Text(form, "textBox_MsgBody"));
                Assert.Equal("first@example.test", Dialogs.Find<ListBox>(form, "listBox_MailId").Items[0]);
                Dialogs.Click(form, "CancelButton");
            }));
        }

        [Fact]
        public void ImportSmtpSettingsFillsTheServerFromOutlookExpressAndOutlook()
        {
            Store("Wizard", "1");
            // First client: "Start As" names the current identity, whose Username is what the
            // import dialog must pick.
            RegistryKey identities = Registry.CurrentUser.CreateSubKey("Identities");
            identities.SetValue("Start As", "{1D3D2C94}");
            identities.CreateSubKey("{1D3D2C94}").SetValue("Username", "Main Identity");
            RegistryKey manager = identities.CreateSubKey("{1D3D2C94}\\Software\\Microsoft\\Internet Account Manager");
            // Names account 00000002 as default; 00000001 has only a POP3 server, so the server
            // offered must come from 00000002.
            manager.SetValue("Default Mail Account", "00000002");
            manager.CreateSubKey("Accounts\\00000001").SetValue("POP3 Server", "pop.example.test");
            RegistryKey account = manager.CreateSubKey("Accounts\\00000002");
            account.SetValue("SMTP Server", "smtp.example.test");
            account.SetValue("SMTP Email Address", "me@example.test");
            // Port and secure flag are DWORDs; 587 shows as the text "587" and 1 checks SSL.
            account.SetValue("SMTP Port", 587, RegistryValueKind.DWord);
            account.SetValue("SMTP Secure Connection", 1, RegistryValueKind.DWord);
            // A Microsoft Outlook profile whose account has SSL off.
            RegistryKey profiles = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles");
            // Second client: DefaultProfile names the profile that the import dialog must pick.
            profiles.SetValue("DefaultProfile", "outlook");
            RegistryKey profile = profiles.CreateSubKey("outlook\\9375CFF0413111d3B88A00104B2A6676");
            profile.SetValue("{ED475418-B0D6-11D2-8C3B-00104B2A6676}", new byte[] { 1, 0, 0, 0 });
            RegistryKey outlookAccount = profile.CreateSubKey("00000001");
            // Strings here are UTF-16 bytes with a trailing NUL, stored as binary; the import must
            // show the name without the NUL.
            outlookAccount.SetValue("SMTP Server", System.Text.Encoding.Unicode.GetBytes("mail.example.test\0"));
            outlookAccount.SetValue("Email", System.Text.Encoding.Unicode.GetBytes("me@example.test\0"));
            outlookAccount.SetValue("SMTP Port", 25, RegistryValueKind.DWord);
            // SSL off here, so importing from the second client must clear the box that the first
            // import checked.
            outlookAccount.SetValue("SMTP Use SSL", 0, RegistryValueKind.DWord);

            ConfigureAlarm(
                "EmailConfigurator", (Action<Form>)(form =>
                {
                    // Import from the client: its default profile or identity and server are chosen.
                    Action<string, string, string> importFrom = (client, identity, server) =>
                        Dialogs.Answer(() => Dialogs.Click(form, "btnImport"),
                            "ImportSMTPSettings", (Action<Form>)(import =>
                            {
                                // Once the client is chosen, the identity and server selections
                                // are asserted before Import copies the account into the settings
                                // dialog.
                                Dialogs.Find<ComboBox>(import, "comboBoxEmailClient").SelectedItem = client;
                                Assert.Equal(identity, Dialogs.Find<ComboBox>(import, "comboBoxProfileIdentity").SelectedItem);
                                Assert.Equal(server, Dialogs.Find<ComboBox>(import, "comboBoxServerName").SelectedItem);
                                Dialogs.Click(import, "btnImport");
                            }));
                    // From the first client: server, sender, port 587 and SSL on.
                    importFrom("Outlook Express", "Main Identity", "smtp.example.test");
                    Assert.Equal("smtp.example.test", Text(form, "textBox_Server"));
                    Assert.Equal("me@example.test", Text(form, "textBoxFrom"));
                    Assert.Equal("587", Text(form, "textBox_Port"));
                    Assert.True(Dialogs.Find<CheckBox>(form, "checkBox_SSL").Checked);

                    importFrom("Microsoft Outlook", "outlook", "mail.example.test");
                    Assert.Equal("mail.example.test", Text(form, "textBox_Server"));
                    Assert.Equal("25", Text(form, "textBox_Port"));
                    Assert.False(Dialogs.Find<CheckBox>(form, "checkBox_SSL").Checked);
                    Dialogs.Click(form, "CancelButton");
                }));
        }
    }
}
