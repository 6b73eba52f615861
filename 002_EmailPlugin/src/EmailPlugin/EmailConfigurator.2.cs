/*
 * Runs the settings dialog for e-mail alerts. It loads stored values from one registry key into
 * the form, lets the user build a recipient list, checks the server fields, sends a test mail, and
 * writes the values back on Save. Load fills the controls first, then the first Activated merges
 * stored recipients once, guarded by m_bTestEmail, which the test-mail handler also sets. Save and
 * the test mail both go through errorShow, which checks one text box by its Name and shows a
 * message box on failure. Two check boxes decide which controls are enabled: one for alerts as a
 * whole, and one choosing between delivery to a host found by GetMXDetail and a configured SMTP
 * server. Errors in load, activation, save and test sending are appended to an Error.log file
 * under local application data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Resources;
using ELUSBRTPluginManager;
using Chilkat;
using System.Runtime.InteropServices;
using System.Net.Mail;
using System.Text;

namespace EmailPlugin
{
    /// <summary>
    /// Form for the alert e-mail settings, built on PluginConfiguratorBase. Every handler below is
    /// attached to its control or form event in InitializeComponent.
    /// </summary>
    public class EmailConfigurator : PluginConfiguratorBase
    {
        /// <summary>
        /// Registry key that holds every value this form reads and writes: Enable Email, EmailId,
        /// ServerPort, Userdata, TimeInterval, Message, From and IsInternalSmtp. Save writes them
        /// through RegistrySettings, and Load and Activated read them back with the same key.
        /// </summary>
        private const string PLUGIN_REGISTRY_KEY = "SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}";

        /// <summary>
        /// Container that Dispose releases, and only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage_EmailSetting;
        private System.Windows.Forms.TabPage tabPage_MessageSetting;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBox_userName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label_Password;
        private System.Windows.Forms.Label label_UserName;
        private System.Windows.Forms.Label label_Port;
        private System.Windows.Forms.TextBox textBox_Port;
        private System.Windows.Forms.Label label_SmtpServer;
        private System.Windows.Forms.TextBox textBox_Server;
        private System.Windows.Forms.ListBox listBox_MailId;
        private System.Windows.Forms.Button button_Add;
        private System.Windows.Forms.TextBox textBox_emailId;
        private System.Windows.Forms.Label Lable_SendMailTo;
        private System.Windows.Forms.Label label_EmailId;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.Button button_Canel;
        private System.Windows.Forms.RichTextBox textBox_MsgBody;
        private System.Windows.Forms.Label label_MessgaeBody;
        private System.Windows.Forms.Label label_errorShow;
        /// <summary>
        /// Created in the constructor after InitializeComponent, from this form's own resources.
        /// </summary>
        private System.Resources.ResourceManager r_Manager;
        private System.Windows.Forms.Label label_Unit;
        private System.Windows.Forms.NumericUpDown numericUpDown_TimeInterval;
        private System.Windows.Forms.Label labelTimeInterval;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxFrom;
        private System.Windows.Forms.CheckBox checkBox_SSL;
        private System.Windows.Forms.Label lblSMTPNote;
        private System.Windows.Forms.CheckBox chkBoxSendEmail;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonTestEmail;
        private System.Windows.Forms.CheckBox chkUseInternalSMTPServer;

        public EmailConfigurator()
        {
            // m_bTestEmail is cleared before the controls are built. Any exception from building
            // the form or the resource manager is swallowed, which leaves the form partly built.
            try
            {       
                m_bTestEmail = false;
                InitializeComponent();
                r_Manager = new ResourceManager(typeof(EmailConfigurator));
            }
            catch(Exception e)
            {
            }
        }

        /// <summary>
        /// Becomes true after the first activation, or once a test mail has been tried. After that,
        /// Activated stops reloading recipients from the registry, so later activations leave the
        /// list as the user left it.
        /// </summary>
        bool m_bTestEmail;

        //To Add mailId in list to send mail
        private void AddButton_Click(object sender, EventArgs e)
        {
            try
            {
                string strIDList = textBox_emailId.Text;
                // The address is added only if errorShow accepts it against the address pattern. A
                // rejected address stays in the box so the user can correct it.
                if (errorShow(textBox_emailId.Name))
                {
                    if (!listBox_MailId.Items.Contains(strIDList))
                    {
                        listBox_MailId.Items.Add(strIDList);
                    }
                    textBox_emailId.Clear();
                }
            }
            catch (Exception ex)
            {
            }
        }

        //To save parameters before updating to registry
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A new RegistrySettings instance is used for this save only and is dropped in
            // finally.
            RegistrySettings objRegistry = new RegistrySettings();

            try
            {
                // The enable flag is written before the server checks, so it is stored even when the
                // save stops at one of them, but not when alerts are enabled with no recipient.
                string CalculatedValues = chkBoxSendEmail.Checked ? "1" : "0";
                object CalculatedValues2 = CalculatedValues;
                if (!chkBoxSendEmail.Checked || listBox_MailId.Items.Count > 0)
                    objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY, "Enable Email", CalculatedValues2);
                // With alerts enabled at least one recipient is required. The message body is
                // stored before the server branch, so it is kept even if the server checks then
                // fail.
                if (chkBoxSendEmail.Checked)
                {
                    if (listBox_MailId.Items.Count == 0)
                    {
                        MessageBox.Show("Please enter “Send mail to” address in the correct format.");
                        textBox_emailId.Focus();
                        return;
                    }
                    string Message = textBox_MsgBody.Text;
                    object msg = Message;
                    objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                 "Message", msg);
                    // Configured-server branch. The && chain stops at the first failing field,
                    // whose message box errorShow has already shown, and the form stays open with
                    // nothing more written. errorShow has no case for the password box, so that
                    // check always passes.
                    if (!chkUseInternalSMTPServer.Checked)
                    {
                        if (errorShow(textBox_Server.Name) && errorShow(textBox_Port.Name) &&
                            errorShow(textBox_userName.Name) && errorShow(textBoxPassword.Name) &&
                            errorShow(textBoxFrom.Name))
                        {
                            string ExSMTP = textBox_Server.Text;
                            string ExPort = textBox_Port.Text;
                            string EncryptuserName = SecurePassword.EncryptString(textBox_userName.Text);
                            string EncryptPassword = SecurePassword.EncryptString(textBoxPassword.Text);
                            string mailIdToStore = String.Empty;
                            foreach (string strAddresses in listBox_MailId.Items)
                            {
                                strAddresses.TrimEnd();
                                strAddresses.TrimStart();
                                if (strAddresses.Length > 0)
                                {
                                    mailIdToStore = mailIdToStore + strAddresses + ",";
                                }
                            }
                            string strStringToBeModefied = mailIdToStore;
                            string StringFormatted = strStringToBeModefied.TrimEnd(new Char[] {','});
                            object Email = StringFormatted;
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "EmailId", Email);
                            // ServerPort is stored as a three-string array: server, port, and '1'
                            // or '0' for SSL. Load reads it back by index 0, 1 and 2, so this
                            // order must match.
                            string[] CalculatedServerPort = { ExSMTP, ExPort, checkBox_SSL.Checked ? "1" : "0" };
                            // User name and password each pass through
                            // SecurePassword.EncryptString. Load reverses this with DecryptString
                            // on index 0 and index 1.
                            string[] CalculatedUserData = { EncryptuserName, EncryptPassword };
                            object ServerPort = CalculatedServerPort;
                            object Time = CalculatedUserData;
                            // The interval is stored as the decimal's string, for example '15'.
                            // Load turns it back into a number with Convert.ToDecimal.
                            object Interval = numericUpDown_TimeInterval.Value.ToString();
                            object strFrom = textBoxFrom.Text;
                            object isUseOwn = chkUseInternalSMTPServer.Checked ? "1" : "0";
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "ServerPort", ServerPort);
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "Userdata", Time);
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "TimeInterval", Interval);
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "From", strFrom);
                            objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "IsInternalSmtp", isUseOwn);
                            // The form closes only after every value has been written. An
                            // exception before this point leaves it open, and the error goes to
                            // the log.
                            ClearAllControls();
                            Close();
                        }
                    }
                    else
                    {
                        // Direct-delivery branch. Only the recipients, the IsInternalSmtp flag and
                        // the interval are written here, so stored server, account and From values
                        // stay as they were.
                        string mailIdToStore = String.Empty;
                        foreach (string strAddresses in listBox_MailId.Items)
                        {
                            strAddresses.TrimEnd();
                            strAddresses.TrimStart();
                            if (strAddresses.Length > 0)
                            {
                                mailIdToStore = mailIdToStore + strAddresses + ",";
                            }
                        }
                        string strStringToBeModefied = mailIdToStore;
                        string StringFormatted = strStringToBeModefied.TrimEnd(new Char[] {','});
                        object Email = StringFormatted;
                        object isUseOwn = chkUseInternalSMTPServer.Checked ? "1" : "0";
                        object Interval = numericUpDown_TimeInterval.Value.ToString();
                        objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                     "EmailId", Email);
                        objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                     "IsInternalSmtp", isUseOwn);
                        objRegistry.SetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                     "TimeInterval", Interval);
                        ClearAllControls();
                        Close();
                    }
                }
                else
                {
                    // Alerts disabled: the Enable Email flag written above is the only value
                    // saved.
                    ClearAllControls();
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Save failures are appended to Error.log under local application data. The form
                // is not closed on this path.
                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                strPath += "\\OM-EL-USB-RT\\Error.log";
                FileStream objFilestream = File.Open(strPath, FileMode.Append);
                StreamWriter objWriter = new StreamWriter(objFilestream);
                objWriter.WriteLine("Error in saving e-mail configurations: " + ex.Message);
                objWriter.Close();
                objFilestream.Close();
            }
            finally
            {
                objRegistry = null;
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Discards the edits: nothing is written to the registry, the controls are emptied and
            // the form closes.
            try
            {
                ClearAllControls();
                Close();
            }
            catch (Exception ex)
            {
            }
        }

        //clearing all controls in the screen
        private void ClearAllControls()
        {
            // Empties the recipient list and the text fields. The check boxes, the SSL box and the
            // interval keep their current values.
            try
            {
                listBox_MailId.Items.Clear();
                textBox_Server.Clear();
                textBox_Port.Clear();
                textBox_userName.Clear();
                textBoxPassword.Clear();
                textBox_emailId.Clear();
                textBox_MsgBody.Clear();
                textBoxFrom.Clear();
            }
            catch (Exception e)
            {
            }
        }

        //To load values to screen from registry at start time
        private void EmailConfigurator_Load(object sender, EventArgs e)
        {
            // Each registry value is applied only when it exists. A missing value leaves the
            // designer default in place, for example the interval of 15 and the checked alert box.
            RegistrySettings objRegistry = null;
            try
            {
                objRegistry = new RegistrySettings();
                object Eventtype;
                Eventtype = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                         "Enable Email");
                if (Eventtype != null)
                {
                    // Setting Checked to false here raises chkBoxSendEmail_CheckedChanged, which
                    // flips the enabled state of the alert controls.
                    chkBoxSendEmail.Checked = ((Eventtype.ToString().Equals("1")) ? true : false);
                }

                object otherMails;
                otherMails = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                          "EmailId");
                if (otherMails != null)
                {
                    string EmailValue = (string)otherMails;

                    string[] EmailValues = EmailValue.Split(new char[] {','});

                    foreach (string strAddresses in EmailValues)
                    {
                        strAddresses.TrimEnd();
                        strAddresses.TrimStart();
                        if ((strAddresses.Length > 0) &&
                            (!listBox_MailId.Items.Contains(strAddresses)))
                        {
                            listBox_MailId.Items.Add(strAddresses);
                        }
                    }
                }

                object serverPort;
                serverPort = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                          "ServerPort");
                if (serverPort != null)
                {
                    // Indexes follow the order Save writes them in: server, then port, then the
                    // SSL flag.
                    textBox_Server.Text = ((Object[])serverPort)[0].ToString();
                    textBox_Port.Text = ((Object[])serverPort)[1].ToString();
                    checkBox_SSL.Checked = ((((Object[])serverPort)[2]).ToString().Equals("1")) ? true : false;

                }

                object Time;
                Time = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                    "TimeInterval");
                if (Time != null)
                {
                    // The stored number must lie in the control's range of 1 to 1440. A value
                    // outside it throws, and the rest of Load is skipped in favour of the log
                    // entry.
                    numericUpDown_TimeInterval.Value = Convert.ToDecimal(Time);
                }

                object userData;
                userData = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                        "Userdata");
                if (userData != null)
                {
                    // Reverses the SecurePassword.EncryptString calls made in Save, index 0 for
                    // the user name and index 1 for the password.
                    textBox_userName.Text = SecurePassword.DecryptString(((Object[])userData)[0].ToString());
                    textBoxPassword.Text = SecurePassword.DecryptString(((Object[])userData)[1].ToString());
                }
                object msg;
                msg = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                   "Message");
                if (msg != null)
                {
                    textBox_MsgBody.Text = msg.ToString();
                }

                object strFrom;
                strFrom = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                       "From");
                if (strFrom != null)
                {
                    textBoxFrom.Text = strFrom.ToString();
                }

                object isUseOwn;
                isUseOwn = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                        "IsInternalSmtp");
                if (isUseOwn != null)
                {
                    // Any stored value other than '0' selects direct delivery.
                    if (isUseOwn.ToString() == "0")
                    {
                        chkUseInternalSMTPServer.Checked = false;
                    }
                    else
                    {
                        chkUseInternalSMTPServer.Checked = true;
                    }
                }
                else // first time installation
                {
                    // With no stored choice, the configured-server mode is shown, which overrides
                    // the designer's checked default.
                    chkUseInternalSMTPServer.Checked = false;
                }
                // Visible is set only when every step of loading has finished without an
                // exception.
                this.Visible = true;
            }
            catch (Exception ex)
            {
                // Load failures are appended to the same Error.log file.
                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                strPath += "\\OM-EL-USB-RT\\Error.log";
                FileStream objFilestream = File.Open(strPath, FileMode.Append);
                StreamWriter objWriter = new StreamWriter(objFilestream);
                objWriter.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                objWriter.Close();
                objFilestream.Close();
            }
            finally
            {
                objRegistry = null;
            }
        }

        private void EmailConfigurator_Activated(object sender, EventArgs e)
        {
            RegistrySettings objRegistry = null;
            try
            {
                // The stored recipients are merged in on the first activation only, and not once a
                // test mail has been tried. The Contains check below only adds stored addresses
                // that are missing from the list.
                if (!m_bTestEmail)
                {
                    objRegistry = new RegistrySettings();

                    //Loading list mail id
                    object otherMails;
                    otherMails = objRegistry.GetRegistryValue(PLUGIN_REGISTRY_KEY,
                                                              "EmailId");
                    if (otherMails != null)
                    {
                        string EmailValue = (string)otherMails;

                        string[] EmailValues = EmailValue.Split(new char[] {','});

                        foreach (string strAddresses in EmailValues)
                        {
                            strAddresses.TrimEnd();
                            strAddresses.TrimStart();
                            if ((strAddresses.Length > 0) &&
                                (!listBox_MailId.Items.Contains(strAddresses)))
                            {
                                listBox_MailId.Items.Add(strAddresses);
                            }
                        }
                    }
                    // Setting the flag here makes later activations skip the registry read.
                    m_bTestEmail = true;
                }
            }
            catch (Exception ex)
            {
                // Activation failures are logged, and the flag stays unset, so the next activation
                // tries the merge again.
                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                strPath += "\\OM-EL-USB-RT\\Error.log";
                FileStream objFilestream = File.Open(strPath, FileMode.Append);
                StreamWriter objWriter = new StreamWriter(objFilestream);
                objWriter.WriteLine("Error in activating e-mail configurator: " + ex.Message);
                objWriter.Close();
                objFilestream.Close();
            }
            finally
            {
                objRegistry = null;
            }
        }

        //To check validation for configurable parameters
        private bool errorShow(string strTextboxName)
        {
            // Validates one control, chosen by its Name string, so the case labels must match the
            // Name values set in InitializeComponent. On failure it focuses the control, shows a
            // message box and returns false. Any exception also returns false, without a message.
            try
            {
                string errorString = "";
                switch (strTextboxName)
                {
                    case "textBox_emailId":
                    {
                        string strPattern = @"^[A-Z0-9._-]+@[A-Z0-9._-]+\.(?:[A-Z0-9-_]{1,10}|com|org|net|gov|mil|biz|info|mobi|name|aero|jobs|museum)$";
                        Match emailMatch = System.Text.RegularExpressions.Regex.Match(textBox_emailId.Text.Trim(), strPattern, RegexOptions.IgnoreCase);
                        if (!emailMatch.Success)
                        {
                            errorString = "Please enter “Send mail to” address in the correct format.";
                            textBox_emailId.Focus();
                        }
                        break;
                    }
                    case "textBox_Server":
                    {
                        string test = textBox_Server.Text.Trim();
                        // The length check is on the untrimmed text, so a server name made only of
                        // spaces passes.
                        if (textBox_Server.Text.Length == 0)
                        {
                            errorString = "Please enter outgoing mail server name.";
                            textBox_Server.Focus();
                        }
                        break;
                    }
                    case "textBox_Port":
                        {
                            string test = textBox_Port.Text.Trim();
                            if (textBox_Port.Text.Length == 0)
                            {
                                errorString = "Please enter outgoing mail server port number (Standard port is 25).";
                                textBox_Port.Focus();
                            }
                            else
                            {
                                int val = 0;
                                // TryParse rejects text such as '25a' and numbers beyond the int
                                // range. Text that parses is then range-checked.
                                bool ret = int.TryParse(textBox_Port.Text, out val); // check the whole string is numeric
                                if (ret == false)
                                {
                                    errorString = "Outgoing server port number should be a numeric value only.";
                                    textBox_Port.Focus();
                                    break;
                                }
                                // Ports from 0 to 32000 inclusive are accepted, which keeps the
                                // value within Int16 for the Convert.ToInt16 call in the test
                                // mail.
                                if (int.Parse(textBox_Port.Text) < 0 || int.Parse(textBox_Port.Text) > 32000)
                                {
                                    errorString = "Invalid outgoing mail server port number (Standard port is 25).";
                                    textBox_Port.Focus();
                                    break;
                                }
                            }
                            break;
                        }
                    case "textBox_userName":
                    {
                        string test = textBox_userName.Text.Trim();
                        if (textBox_userName.Text.Length == 0)
                        {
                            errorString = "Please enter your mail account User name.";
                            textBox_userName.Focus();
                        }
                        break;
                    }
                    case "textBoxFrom":
                    {
                        string test = textBoxFrom.Text.Trim();
                        // An empty From address is reported first. A non-empty one must then match
                        // the same pattern used for recipients.
                        if (textBoxFrom.Text.Length == 0)
                        {
                            errorString = "Please enter a mail ‘From address’.\r\nWe recommend that you enter the mail address for the account you are using here.\r\nThis will appear as the ‘from’ address when receiving the alert mail (if supported by SMTP server).";
                            textBoxFrom.Focus();
                            break;
                        }

                        string strPattern = @"^[A-Z0-9._-]+@[A-Z0-9._-]+\.(?:[A-Z0-9-_]{1,10}|com|org|net|gov|mil|biz|info|mobi|name|aero|jobs|museum)$";
                        Match emailMatch =
                            System.Text.RegularExpressions.Regex.Match(textBoxFrom.Text.Trim(), strPattern,
                                                                        RegexOptions.IgnoreCase);
                        if (!emailMatch.Success)
                        {
                            errorString = "Please enter 'From Address' in the correct format.";
                            textBoxFrom.Focus();
                            break;
                        }
                        break;
                    }
                }

                // The error string stays empty only when the selected case found nothing wrong,
                // and that empty string is the success test below.
                errorString.Trim();
                if (errorString.Length == 0)
                {
                    return true;
                }
                else
                {
                    MessageBox.Show(errorString, "OM-EL-USB-RT");
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void numericUpDown_TimeInterval_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Rewrites the unit label to show the interval in hours or days. For 90, hours is
                // 1 and minutes is 90 - 60 = 30, giving 'minutes(i.e. 1:30 hours)'. Values under
                // 60 show plain 'minutes'.
                if (numericUpDown_TimeInterval.Value >= 60 && numericUpDown_TimeInterval.Value <= 1439)
                {
                    int hours = Convert.ToInt32(Math.Floor(numericUpDown_TimeInterval.Value / 60));
                    int minutes = Convert.ToInt32(numericUpDown_TimeInterval.Value - (hours * 60));
                    label_Unit.Text = String.Format("minutes(i.e. {0}:{1:00} hours)", hours, minutes);
                }
                else if (numericUpDown_TimeInterval.Value > 1439)
                {
                    // With the control's maximum at 1440, only 1440 reaches this branch. Then days
                    // is 1, rem_hour is 0, and the label reads 'minutes (i.e. 1:0day)'.
                    int days = Convert.ToInt32(Math.Floor(numericUpDown_TimeInterval.Value / 1440));
                    int rem_hour = Convert.ToInt32((Math.Floor(numericUpDown_TimeInterval.Value - (days * 1440)) / 60));
                    int minutes =
                        Convert.ToInt32(numericUpDown_TimeInterval.Value - ((days * 1440 + rem_hour*60)));
                    label_Unit.Text = String.Format("minutes (i.e. {0}:{1}day)", days, rem_hour);
                }
                else
                {
                    label_Unit.Text = "minutes";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Native lookup loaded from the relative path shown. The caller treats a true result as
        /// the host name having been written into the StringBuilder.
        /// </summary>
        [DllImport("..\\DnsLookup.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool GetMXDetail(StringBuilder strMailServer, string strDomainAddress);

        /// <summary>
        /// Sends a test mail to every listed recipient, using the mode chosen by
        /// chkUseInternalSMTPServer. The button is disabled while this runs and re-enabled in
        /// finally on every exit, including the early return for an empty list.
        /// </summary>
        private void buttonTestEmail_Click(object sender, EventArgs e)
        {
            try
            {
                buttonTestEmail.Enabled = false;
                if (listBox_MailId.Items.Count == 0)
                {
                    MessageBox.Show("Please enter Send mail to", "OM-EL-USB-RT");
                    return;
                }

                if (chkUseInternalSMTPServer.Checked == true)
                {
                    // Marking a test means later activations keep the current list instead of
                    // merging in registry values.
                    m_bTestEmail = true;
                    string Subject = "OM-EL-USB-RT Alert";
                    string toAdd = string.Empty;
                    string domainName = string.Empty;
                    bool bDomainFailure = false;

                    foreach (object objAddress in listBox_MailId.Items)
                    {
                        toAdd = objAddress.ToString();
                        // The domain is everything after the first '@'. With no '@', IndexOf
                        // returns -1 and the whole string is used as the domain.
                        int iAt = toAdd.IndexOf("@");
                        domainName = toAdd.Substring(iAt + 1);
                        string strFromAdd = "noreply@lascarelectronics.com";
                        string Body = "This is a Test Email \r\n\r\n";
                        Body += textBox_MsgBody.Text;

                        using (MailMessage emailMessage = new System.Net.Mail.MailMessage(strFromAdd, toAdd, Subject, Body))
                        {
                            emailMessage.IsBodyHtml = false;
                            SmtpClient smpt = new SmtpClient();

                            // Buffer with a capacity of 256 characters, which GetMXDetail fills
                            // with the host to send to.
                            StringBuilder oMailServer = new StringBuilder(256);
                            bool bRes = GetMXDetail(oMailServer, domainName);
                            if (bRes == true)
                            {
                                smpt.Host = oMailServer.ToString();
                                smpt.DeliveryMethod = SmtpDeliveryMethod.Network;
                                // A Send failure throws to the outer catch, so the remaining
                                // recipients are not tried and no summary box appears.
                                smpt.Send(emailMessage);
                            }
                            else
                            {
                                // A failed lookup is logged for that recipient and the loop goes
                                // on. One summary box is shown after all recipients have been
                                // processed.
                                bDomainFailure = true;
                                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                                strPath += "\\OM-EL-USB-RT\\Error.log";
                                FileStream objFilestream = File.Open(strPath, FileMode.Append);
                                StreamWriter objWriter = new StreamWriter(objFilestream);
                                objWriter.WriteLine("Error in sending test mail to recipient :" + toAdd + " Reason - Domain not found");
                                objWriter.Close();
                                objFilestream.Close();
                            }
                        }
                    }
                    if (bDomainFailure == true)
                    {
                        MessageBox.Show("Error in sending test mail.View error.log file for details.",
                                        "OM-EL-USB-RT");
                    }
                    else
                    {
                        MessageBox.Show("Alert test mail sent successfully.", "OM-EL-USB-RT");
                    }
                }
                else
                {
                    // Configured-server branch. All recipients go in one message instead of one
                    // per address.
                    m_bTestEmail = true;
                    
                    string Subject = "OM-EL-USB-RT Alert";
                    string toAdd = string.Empty;

                    foreach (object strAdd in listBox_MailId.Items)
                    {
                        toAdd += strAdd.ToString() + ",";
                    }
                    #region SMTP check 
                    string strExSMTP = textBoxFrom.Text;
                    string Body = "This is a Test Email \r\n\r\n";
                    Body += textBox_MsgBody.Text;

                        // These checks run after m_bTestEmail is set, so a failed check still
                        // stops the registry merge on later activations.
                        bool bRetVal = (errorShow(textBox_Server.Name) && errorShow(textBox_Port.Name) &&
                            errorShow(textBox_userName.Name) && errorShow(textBoxPassword.Name) &&
                            errorShow(textBoxFrom.Name));

                    if (!bRetVal)
                        return;

                    using (Chilkat.Email objEmailPlugIn = new Chilkat.Email())
                    {
                        // Account details come straight from the text boxes, unencrypted and
                        // unsaved, so a test can use values that have not been stored yet.
                        MailMan smtpMail = new MailMan();
                        smtpMail.UnlockComponent("CHILKAT_UNLOCK_CODE");

                        smtpMail.SmtpUsername = textBox_userName.Text;
                        smtpMail.SmtpPassword = textBoxPassword.Text;
                        // Convert.ToInt16 stays in range because errorShow has already limited the
                        // port to 0 to 32000.
                        smtpMail.SmtpPort = Convert.ToInt16(textBox_Port.Text);
                        smtpMail.SmtpSsl = (checkBox_SSL.Checked ? true : false);
                        smtpMail.SmtpHost = textBox_Server.Text;

                        objEmailPlugIn.FromAddress = strExSMTP;
                        objEmailPlugIn.AddTo("", toAdd);
                        objEmailPlugIn.Subject = Subject;
                        objEmailPlugIn.Body = Body;

                        // On failure the library's LastErrorText is appended to Error.log after
                        // the message box.
                        bool success = smtpMail.SendEmail(objEmailPlugIn);
                        if (success)
                        {
                            MessageBox.Show("Alert test mail sent successfully.",
                                            "OM-EL-USB-RT");
                        }
                        else
                        {
                            MessageBox.Show("Error in sending test mail.", "Error");
                            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                            strPath += "\\OM-EL-USB-RT\\Error.log";
                            FileStream objFilestream = File.Open(strPath, FileMode.Append);
                            StreamWriter objWriter = new StreamWriter(objFilestream);
                            objWriter.WriteLine("Error in sending test mail: " + smtpMail.LastErrorText);
                            objWriter.Close();
                            objFilestream.Close();
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from SmtpClient.Send or the lookup, is logged here.
                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                strPath += "\\OM-EL-USB-RT\\Error.log";
                FileStream objFilestream = File.Open(strPath, FileMode.Append);
                StreamWriter objWriter = new StreamWriter(objFilestream);
                objWriter.WriteLine("Error in sending test mail: " + ex.Message);
                objWriter.Close();
                objFilestream.Close();
                buttonTestEmail.Enabled = true;
            }
            finally
            {
                buttonTestEmail.Enabled = true;
            }
            
        }

        /// <summary>
        /// Flips each control's Enabled value instead of setting it from Checked. The controls stay
        /// in step with the box only while they start in the matching state, which with the
        /// designer default of checked means enabled.
        /// </summary>
        private void chkBoxSendEmail_CheckedChanged(object sender, EventArgs e)
        {
            textBox_emailId.Enabled = !textBox_emailId.Enabled;
            button_Add.Enabled = !button_Add.Enabled;
            listBox_MailId.Enabled = !listBox_MailId.Enabled;
            numericUpDown_TimeInterval.Enabled = !numericUpDown_TimeInterval.Enabled;
            textBox_Server.Enabled = !textBox_Server.Enabled;
            textBox_Port.Enabled = !textBox_Port.Enabled;
            textBox_userName.Enabled = !textBox_userName.Enabled;
            textBoxPassword.Enabled = !textBoxPassword.Enabled;
            textBoxFrom.Enabled = !textBoxFrom.Enabled;
            buttonTestEmail.Enabled = !buttonTestEmail.Enabled;
            checkBox_SSL.Enabled = !checkBox_SSL.Enabled;
            chkUseInternalSMTPServer.Enabled = !chkUseInternalSMTPServer.Enabled;
        }

        private void chkUseInternalSMTPServer_CheckedChanged(object sender, EventArgs e)
        {
            // Direct delivery needs no server details. Checking the box disables the server group,
            // its fields and labels, and the SSL box, and unchecking it enables them again.
            bool bRet = !chkUseInternalSMTPServer.Checked;

            groupBox1.Enabled = bRet;
            textBox_Server.Enabled = bRet;
            textBox_Port.Enabled = bRet;
            textBox_userName.Enabled = bRet;
            textBoxPassword.Enabled = bRet;
            textBoxFrom.Enabled = bRet;

            label_SmtpServer.Enabled = bRet;
            label_Port.Enabled = bRet;
            label_UserName.Enabled = bRet;
            label_Password.Enabled = bRet;
            label1.Enabled = bRet;
            checkBox_SSL.Enabled = bRet;
            lblSMTPNote.Enabled = bRet;
        }

        //Removing the selected mail id from list with the Delete key
        private void listBox_MailId_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key removes the selected recipient. The change reaches the registry only
            // through Save.
            try
            {
                string strDeleteKey = "Delete";
                if (strDeleteKey.Equals(e.KeyCode.ToString()))
                {
                    listBox_MailId.Items.Remove(listBox_MailId.SelectedItem);
                }
                if (listBox_MailId.Items.Count == 0)
                {
                    listBox_MailId.Items.Clear();
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is released only on an explicit dispose. The
            // base class then disposes the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two tab pages and the two buttons, applies localized resources by control
        /// name, and attaches the handlers. The interval is limited to 1 to 1440 with 15 preset,
        /// and both the alert box and the direct-delivery box start checked before Load applies
        /// stored values. The Name values set here are the strings errorShow switches on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailConfigurator));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage_EmailSetting = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkUseInternalSMTPServer = new System.Windows.Forms.CheckBox();
            this.buttonTestEmail = new System.Windows.Forms.Button();
            this.chkBoxSendEmail = new System.Windows.Forms.CheckBox();
            this.label_Unit = new System.Windows.Forms.Label();
            this.numericUpDown_TimeInterval = new System.Windows.Forms.NumericUpDown();
            this.labelTimeInterval = new System.Windows.Forms.Label();
            this.label_errorShow = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblSMTPNote = new System.Windows.Forms.Label();
            this.checkBox_SSL = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFrom = new System.Windows.Forms.TextBox();
            this.label_Password = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label_UserName = new System.Windows.Forms.Label();
            this.textBox_userName = new System.Windows.Forms.TextBox();
            this.label_Port = new System.Windows.Forms.Label();
            this.textBox_Port = new System.Windows.Forms.TextBox();
            this.label_SmtpServer = new System.Windows.Forms.Label();
            this.textBox_Server = new System.Windows.Forms.TextBox();
            this.listBox_MailId = new System.Windows.Forms.ListBox();
            this.button_Add = new System.Windows.Forms.Button();
            this.textBox_emailId = new System.Windows.Forms.TextBox();
            this.Lable_SendMailTo = new System.Windows.Forms.Label();
            this.label_EmailId = new System.Windows.Forms.Label();
            this.tabPage_MessageSetting = new System.Windows.Forms.TabPage();
            this.label_MessgaeBody = new System.Windows.Forms.Label();
            this.textBox_MsgBody = new System.Windows.Forms.RichTextBox();
            this.button_Save = new System.Windows.Forms.Button();
            this.button_Canel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage_EmailSetting.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_TimeInterval)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tabPage_MessageSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage_EmailSetting);
            this.tabControl1.Controls.Add(this.tabPage_MessageSetting);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage_EmailSetting
            // 
            this.tabPage_EmailSetting.BackColor = System.Drawing.Color.Transparent;
            this.tabPage_EmailSetting.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.tabPage_EmailSetting, "tabPage_EmailSetting");
            this.tabPage_EmailSetting.Name = "tabPage_EmailSetting";
            this.tabPage_EmailSetting.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkUseInternalSMTPServer);
            this.groupBox2.Controls.Add(this.buttonTestEmail);
            this.groupBox2.Controls.Add(this.chkBoxSendEmail);
            this.groupBox2.Controls.Add(this.label_Unit);
            this.groupBox2.Controls.Add(this.numericUpDown_TimeInterval);
            this.groupBox2.Controls.Add(this.labelTimeInterval);
            this.groupBox2.Controls.Add(this.label_errorShow);
            this.groupBox2.Controls.Add(this.groupBox1);
            this.groupBox2.Controls.Add(this.listBox_MailId);
            this.groupBox2.Controls.Add(this.button_Add);
            this.groupBox2.Controls.Add(this.textBox_emailId);
            this.groupBox2.Controls.Add(this.Lable_SendMailTo);
            this.groupBox2.Controls.Add(this.label_EmailId);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // chkUseInternalSMTPServer
            // 
            resources.ApplyResources(this.chkUseInternalSMTPServer, "chkUseInternalSMTPServer");
            this.chkUseInternalSMTPServer.Checked = true;
            this.chkUseInternalSMTPServer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseInternalSMTPServer.Name = "chkUseInternalSMTPServer";
            this.chkUseInternalSMTPServer.UseVisualStyleBackColor = true;
            this.chkUseInternalSMTPServer.CheckedChanged += new System.EventHandler(this.chkUseInternalSMTPServer_CheckedChanged);
            // 
            // buttonTestEmail
            // 
            resources.ApplyResources(this.buttonTestEmail, "buttonTestEmail");
            this.buttonTestEmail.Name = "buttonTestEmail";
            this.buttonTestEmail.UseVisualStyleBackColor = true;
            this.buttonTestEmail.Click += new System.EventHandler(this.buttonTestEmail_Click);
            // 
            // chkBoxSendEmail
            // 
            resources.ApplyResources(this.chkBoxSendEmail, "chkBoxSendEmail");
            this.chkBoxSendEmail.BackColor = System.Drawing.Color.Transparent;
            this.chkBoxSendEmail.Checked = true;
            this.chkBoxSendEmail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxSendEmail.Name = "chkBoxSendEmail";
            this.chkBoxSendEmail.UseVisualStyleBackColor = false;
            this.chkBoxSendEmail.CheckedChanged += new System.EventHandler(this.chkBoxSendEmail_CheckedChanged);
            // 
            // label_Unit
            // 
            resources.ApplyResources(this.label_Unit, "label_Unit");
            this.label_Unit.Name = "label_Unit";
            // 
            // numericUpDown_TimeInterval
            // 
            resources.ApplyResources(this.numericUpDown_TimeInterval, "numericUpDown_TimeInterval");
            this.numericUpDown_TimeInterval.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this.numericUpDown_TimeInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_TimeInterval.Name = "numericUpDown_TimeInterval";
            this.numericUpDown_TimeInterval.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // labelTimeInterval
            // 
            resources.ApplyResources(this.labelTimeInterval, "labelTimeInterval");
            this.labelTimeInterval.Name = "labelTimeInterval";
            // 
            // label_errorShow
            // 
            resources.ApplyResources(this.label_errorShow, "label_errorShow");
            this.label_errorShow.ForeColor = System.Drawing.Color.Red;
            this.label_errorShow.Name = "label_errorShow";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.lblSMTPNote);
            this.groupBox1.Controls.Add(this.checkBox_SSL);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxFrom);
            this.groupBox1.Controls.Add(this.label_Password);
            this.groupBox1.Controls.Add(this.textBoxPassword);
            this.groupBox1.Controls.Add(this.label_UserName);
            this.groupBox1.Controls.Add(this.textBox_userName);
            this.groupBox1.Controls.Add(this.label_Port);
            this.groupBox1.Controls.Add(this.textBox_Port);
            this.groupBox1.Controls.Add(this.label_SmtpServer);
            this.groupBox1.Controls.Add(this.textBox_Server);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblSMTPNote
            // 
            resources.ApplyResources(this.lblSMTPNote, "lblSMTPNote");
            this.lblSMTPNote.Name = "lblSMTPNote";
            // 
            // checkBox_SSL
            // 
            resources.ApplyResources(this.checkBox_SSL, "checkBox_SSL");
            this.checkBox_SSL.Name = "checkBox_SSL";
            this.checkBox_SSL.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxFrom
            // 
            resources.ApplyResources(this.textBoxFrom, "textBoxFrom");
            this.textBoxFrom.Name = "textBoxFrom";
            // 
            // label_Password
            // 
            resources.ApplyResources(this.label_Password, "label_Password");
            this.label_Password.Name = "label_Password";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // label_UserName
            // 
            resources.ApplyResources(this.label_UserName, "label_UserName");
            this.label_UserName.Name = "label_UserName";
            // 
            // textBox_userName
            // 
            resources.ApplyResources(this.textBox_userName, "textBox_userName");
            this.textBox_userName.Name = "textBox_userName";
            // 
            // label_Port
            // 
            resources.ApplyResources(this.label_Port, "label_Port");
            this.label_Port.Name = "label_Port";
            // 
            // textBox_Port
            // 
            resources.ApplyResources(this.textBox_Port, "textBox_Port");
            this.textBox_Port.Name = "textBox_Port";
            // 
            // label_SmtpServer
            // 
            resources.ApplyResources(this.label_SmtpServer, "label_SmtpServer");
            this.label_SmtpServer.Name = "label_SmtpServer";
            // 
            // textBox_Server
            // 
            resources.ApplyResources(this.textBox_Server, "textBox_Server");
            this.textBox_Server.Name = "textBox_Server";
            // 
            // listBox_MailId
            // 
            this.listBox_MailId.FormattingEnabled = true;
            resources.ApplyResources(this.listBox_MailId, "listBox_MailId");
            this.listBox_MailId.Name = "listBox_MailId";
            this.listBox_MailId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_MailId_KeyDown);
            // 
            // button_Add
            // 
            resources.ApplyResources(this.button_Add, "button_Add");
            this.button_Add.Name = "button_Add";
            this.button_Add.UseVisualStyleBackColor = true;
            this.button_Add.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // textBox_emailId
            // 
            resources.ApplyResources(this.textBox_emailId, "textBox_emailId");
            this.textBox_emailId.Name = "textBox_emailId";
            // 
            // Lable_SendMailTo
            // 
            resources.ApplyResources(this.Lable_SendMailTo, "Lable_SendMailTo");
            this.Lable_SendMailTo.Name = "Lable_SendMailTo";
            // 
            // label_EmailId
            // 
            resources.ApplyResources(this.label_EmailId, "label_EmailId");
            this.label_EmailId.Name = "label_EmailId";
            // 
            // tabPage_MessageSetting
            // 
            this.tabPage_MessageSetting.BackColor = System.Drawing.Color.Transparent;
            this.tabPage_MessageSetting.Controls.Add(this.label_MessgaeBody);
            this.tabPage_MessageSetting.Controls.Add(this.textBox_MsgBody);
            resources.ApplyResources(this.tabPage_MessageSetting, "tabPage_MessageSetting");
            this.tabPage_MessageSetting.Name = "tabPage_MessageSetting";
            this.tabPage_MessageSetting.UseVisualStyleBackColor = true;
            // 
            // label_MessgaeBody
            // 
            resources.ApplyResources(this.label_MessgaeBody, "label_MessgaeBody");
            this.label_MessgaeBody.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label_MessgaeBody.Name = "label_MessgaeBody";
            // 
            // textBox_MsgBody
            // 
            this.textBox_MsgBody.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textBox_MsgBody, "textBox_MsgBody");
            this.textBox_MsgBody.Name = "textBox_MsgBody";
            // 
            // button_Save
            // 
            resources.ApplyResources(this.button_Save, "button_Save");
            this.button_Save.Name = "button_Save";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // button_Canel
            // 
            resources.ApplyResources(this.button_Canel, "button_Canel");
            this.button_Canel.Name = "button_Canel";
            this.button_Canel.UseVisualStyleBackColor = true;
            this.button_Canel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // EmailConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_Save);
            this.Controls.Add(this.button_Canel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailConfigurator";
            this.Activated += new System.EventHandler(this.EmailConfigurator_Activated);
            this.Load += new System.EventHandler(this.EmailConfigurator_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage_EmailSetting.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_TimeInterval)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage_MessageSetting.ResumeLayout(false);
            this.tabPage_MessageSetting.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
