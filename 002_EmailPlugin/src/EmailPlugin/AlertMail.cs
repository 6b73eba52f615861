/*
 * Sends an alert or log-file email using settings read from the plug-in's registry key, and
 * returns true on success and false on failure. SendMail checks the enable flag first and does
 * nothing more when it is off. Otherwise it loads the recipients, encrypted credentials, server,
 * port, SSL flag, an extra message and the sender, then picks one of two delivery paths. When
 * IsInternalSmtp is "0" it sends one message through a Chilkat MailMan to the configured server.
 * Otherwise it looks up each recipient domain's mail server through the native GetMXDetail and
 * sends each recipient a separate System.Net.Mail message, appending failures to Error.log under
 * the local application data folder.
 */
using System.Net.Mail;
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Diagnostics;
using System.IO;
using System.Drawing.Imaging;
using System.IO.Ports;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Runtime.InteropServices.ComTypes;
using Chilkat;
using System.Security.Cryptography;
using ELUSBRTPluginManager;


namespace EmailPlugin
{
    class AlertMail
    {
        /// <summary>
        /// The library is found through a relative path when this is first called; if it can't be
        /// loaded the call throws, and the catch around the send logs that and returns false.
        /// </summary>
        [DllImport(@"..\DnsLookup.dll", EntryPoint = "GetMXDetail", CharSet = CharSet.Auto, SetLastError = true)]
       
        private static extern bool GetMXDetail(StringBuilder strMailServer, string strDomainAddress);

        /// <summary>
        /// Every value SendMail reads comes from this one registry key.
        /// </summary>
        private const string EmailPluginSettingsKey = "SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}";

        public AlertMail() { }
        /// <summary>
        /// A non-null fileAttachment is the path of a file to attach, and it also switches the
        /// subject to the daily log-file subject. Returns false when email is disabled, when
        /// sending fails or when an exception escapes.
        /// </summary>
        public bool SendMail(string strMessageBody,string fileAttachment)
        {
            try
            {

                string emailId = "";
                string serverName = "";
                string port = "";
                string from = "";
                string username = "";
                string password = "";
                string lblDriverState = "";
                bool sslEnableBool = true;
                // Email defaults to enabled, so a missing "Enable Email" value still sends; a
                // present value enables only when it is exactly "1".
                bool isEnableEmail = true;
                RegistrySettings rs = new RegistrySettings();
                object isEnableEmailObj = rs.GetRegistryValue(EmailPluginSettingsKey, "Enable Email");
                if (isEnableEmailObj != null)
                {
                    isEnableEmail = (isEnableEmailObj.ToString().Equals("1") ? true : false);
                }
                if (isEnableEmail)
                {
                    object value = rs.GetRegistryValue(EmailPluginSettingsKey, "EmailId");

                    if (value != null)
                    {
                        emailId = (string)value; //From Registry
                    }
                    value = rs.GetRegistryValue(EmailPluginSettingsKey, "Userdata");

                    if (value != null)
                    {
                        // Userdata holds an array whose first item is the encrypted user name and
                        // whose second is the encrypted password; both are decrypted before use.
                        username = SecurePassword.DecryptString(((object[])value)[0].ToString()); //From Registry
                        password = SecurePassword.DecryptString(((object[])value)[1].ToString()); //From Registry
                    }
                    value = rs.GetRegistryValue(EmailPluginSettingsKey, "ServerPort");

                    if (value != null)
                    {

                        // ServerPort holds an array of host, port and SSL flag; SSL is on when the
                        // value is missing or its third item is "1".
                        serverName = ((object[])value)[0].ToString(); //From Registry
                        port = ((object[])value)[1].ToString(); //From Registry
                        sslEnableBool = (((object[])value)[2].ToString().Equals("1") ? true : false);
                    }
                    value = rs.GetRegistryValue(EmailPluginSettingsKey, "Message");

                    if (value != null)
                    {
                        // The stored message goes after the alert text with a line break between,
                        // e.g. "Temp high" and "Check probe" give "Temp high ", a newline, then "
                        // Check probe".
                        strMessageBody = string.Format("{0} {1} {2}", strMessageBody, Environment.NewLine, value.ToString());
                    }
                    value = rs.GetRegistryValue(EmailPluginSettingsKey, "From");
                    if (value != null)
                    {
                        from = value.ToString();
                    }
                    string _internalSMTP=string.Empty;
                    object value1 = rs.GetRegistryValue(EmailPluginSettingsKey, "IsInternalSmtp");

                    if (value1 != null)
                    {

                        _internalSMTP = value1.ToString();
                    }

                    string strAlertMailSubject = "TempElertUSB Alert";
                    try
                    {
                        // Only the exact value "0" chooses the configured server; a missing value
                        // leaves the empty string and falls through to direct MX delivery.
                        if (_internalSMTP == "0")
                        {
                            using (Email email = new Email())
                            {
                                MailMan mailman = new MailMan();
                                mailman.UnlockComponent("CHILKAT_UNLOCK_CODE");

                                mailman.SmtpUsername = username;
                                mailman.SmtpPassword = password;
                                // An empty or non-numeric port, or one outside the 16-bit signed
                                // range, throws here and ends in the catch below, which logs it
                                // and returns false.
                                mailman.SmtpPort = Convert.ToInt16(port);
                                mailman.SmtpSsl = sslEnableBool;
                                mailman.SmtpHost = serverName;
                                email.FromAddress = from;
                                email.AddMultipleTo(emailId);

                                email.Body = strMessageBody;


                                if (fileAttachment != null)
                                {
                                    // With an attachment the log-file subject replaces the alert
                                    // subject.
                                    email.AddFileAttachment(fileAttachment);
                                    (email).Subject = "EL-USB-RT Daily Activity Log File";
                                }
                                else
                                {
                                    email.Subject = strAlertMailSubject;

                                }
                                bool success = false;
                                success = mailman.SendEmail(email);

                                if (fileAttachment != null)
                                {
                                    // Attachments are dropped after the send whether or not it
                                    // succeeded.
                                    email.DropAttachments();
                                }
                                if (success)
                                {
                                    mailman.CloseSmtpConnection();
                                    return true;
                                }
                                else
                                {
                                    // On failure Chilkat's LastErrorText is appended to the log;
                                    // the connection is closed on both outcomes before returning.
                                    string lblDrvPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                                    #region Tracelog

                                    // File.Open with Append creates the file but not the folder,
                                    // which the plug-in creates when it loads.
                                    lblDrvPath = lblDrvPath + "\\EL-USB-RT\\Error.log";
                                    FileStream logFs1 = File.Open(lblDrvPath, FileMode.Append);
                                    StreamWriter log1 = new StreamWriter(logFs1);
                                    log1.WriteLine("Error in sending test mail: " + mailman.LastErrorText);
                                    log1.Close();
                                    logFs1.Close();
                                    #endregion
                                    mailman.CloseSmtpConnection();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Recipients form a comma-separated list; each entry is used exactly
                            // as split, so spaces around commas stay part of the address.
                            string[] addresses = emailId.Split(new char[] { ',' });
                            int length = addresses.Length;
                            string domainName = string.Empty;
                            int index = 0;
                            if (length != 0)
                            {
                                for (int i = 0; i < length; i++)
                                {
                                    index = addresses[i].IndexOf('@');
                                    domainName = addresses[i].Substring(index + 1);


                                    // Each recipient gets its own message with a fixed sender; the
                                    // configured From address, credentials, port and SSL flag are
                                    // not used on this path.
                                    MailMessage message = new MailMessage("noreply@mailer.example", addresses[i], strAlertMailSubject, strMessageBody);
                                    message.IsBodyHtml = false;

                                    SmtpClient smtpClient = new SmtpClient();

                                    // A 256-character buffer that GetMXDetail fills with the mail
                                    // server name for the domain.
                                    StringBuilder strServerName = new StringBuilder(256);
                                    if (fileAttachment != null)
                                    {
                                        // A new Attachment opens the file for each recipient, so
                                        // it is disposed after every attempt to release the file
                                        // before the next one.
                                        System.Net.Mail.Attachment att = new System.Net.Mail.Attachment(fileAttachment);
                                        message.Attachments.Add(att);
                                        (message).Subject = "EL-USB-RT Daily Activity Log File";
                                    }
                                    bool result = GetMXDetail(strServerName, domainName);

                                    if (result)
                                    {
                                        // Delivery goes straight to the mail server returned by
                                        // the lookup, on SmtpClient's default port and without
                                        // authentication.
                                        smtpClient.Host = strServerName.ToString();
                                        smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                                        // An exception here stops the remaining recipients and
                                        // makes the method return false. The attachment's file is
                                        // released either way.
                                        try
                                        {
                                            smtpClient.Send(message);
                                        }
                                        finally
                                        {
                                            if (fileAttachment != null)
                                            {
                                                message.Attachments.Dispose();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A failed lookup skips only this recipient: it is logged
                                        // and the loop moves on to the next address.
                                        string lblDrvPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                                        #region Tracelog

                                        lblDrvPath = lblDrvPath + "\\EL-USB-RT\\Error.log";
                                        FileStream logFs = File.Open(lblDrvPath, FileMode.Append);
                                        StreamWriter log = new StreamWriter(logFs);
                                        log.WriteLine("Error in sending test mail to recipient :" + addresses[i] + " Reason - Domain not found");
                                        log.Close();
                                        logFs.Close();
                                        #endregion
                                        if (fileAttachment != null)
                                        {
                                            message.Attachments.Dispose();
                                        }

                                    }
                                }

                            }
                            // Reached once every recipient has been tried, so true is returned
                            // even when some lookups failed and those recipients received nothing.
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures from either path, such as a failed send or a library
                        // that can't be loaded; if the log file itself can't be opened, that
                        // exception goes on to the outer catch.
                        string lblDrvPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                        #region Tracelog

                        lblDrvPath = lblDrvPath + "\\EL-USB-RT\\Error.log";
                        FileStream logFs = File.Open(lblDrvPath, FileMode.Append);
                        StreamWriter log = new StreamWriter(logFs);
                        log.WriteLine("Error in Sending Mail: " + ex.Message);
                        log.Close();
                        logFs.Close();
                        #endregion
                        return false;
                    }
                }
                // Email is disabled, so nothing was sent.
                return false;
                
            }
            catch (Exception)
            {
                // Any other exception, such as a registry value not shaped as the array casts
                // expect, ends here without being logged.
                return false;
            }
        }
    }
}
