/*
 * Sends an alert email with the given body, reading every setting fresh from the plugin's registry
 * key on each call. SendMail checks the enable flag, then gathers the recipients, decrypted
 * credentials, server, port, SSL flag, extra message and sender. The IsInternalSmtp value picks
 * one of two delivery paths. "0" relays one message through the configured server with the Chilkat
 * MailMan; any other value looks up each recipient domain's MX host through the native GetMXDetail
 * call and delivers straight to it with System.Net.Mail. Failures are appended to Error.log under
 * the local application data folder and reported as false.
 */
using System;
using System.Text;
using System.Net.Mail;
using ELUSBRTPluginManager;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Chilkat;
using System.IO;
using System.Security.Cryptography;

namespace EmailPlugin
{
     class AlertMail
    {

         /// <summary>
         /// Native lookup loaded from a DLL one folder above the working directory. It writes the
         /// mail exchanger host for the domain into the caller's buffer and returns true when one
         /// was found, so the caller must size the StringBuilder before passing it.
         /// </summary>
         [DllImport("..\\DnsLookup.dll", CharSet = CharSet.Auto, SetLastError = true)]
         private static extern bool GetMXDetail(StringBuilder strMailServer, string strDomainAddress);
         
         public AlertMail()
        {

        }

        /// <summary>
        /// Returns true after a successful relay send, or once the direct path has gone through
        /// every recipient without an exception. It returns false when email is disabled and on
        /// every caught failure. The outer catch covers registry reads and casts, so a malformed
        /// setting gives false with no log entry.
        /// </summary>
        public bool SendMail(string strMessageBody)
        {
            try
            {
                string toaddress = "", smtpserver = "", smtpport = "", username = "" ,password = "", from = "";
                bool enablessl = true;
                bool sendmail = true;
                RegistrySettings registry = new RegistrySettings();

                object objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Enable Email");

                // A missing value leaves sending on, and any stored value other than "1" turns it
                // off.
                if (objstore != null)
                    sendmail = objstore.ToString().Equals("1") ? true : false;
                                       
                if (sendmail)
                {
                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "EmailId");

                    if (objstore != null)
                        toaddress = (string)objstore;

                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Userdata");
                    // The value is an array: index 0 holds the encrypted user name and index 1 the
                    // encrypted password, and each is decrypted on its own. A value that is not an
                    // array throws, and the outer catch returns false.
                    if (objstore != null)
                    {
                        username = SecurePassword.DecryptString(((object[])objstore)[0].ToString());
                        password = SecurePassword.DecryptString(((object[])objstore)[1].ToString());
                    }
                    
                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ServerPort");
                    // The value is an array of server host, port text and SSL flag, and only "1"
                    // turns SSL on. If the value is missing, the port stays empty and fails
                    // conversion on the relay path.
                    if (objstore != null)
                    {

                        smtpserver = ((object[])objstore)[0].ToString();
                        smtpport = ((object[])objstore)[1].ToString();
                        enablessl = ((object[])objstore)[2].ToString().Equals("1") ? true : false;
                    }
                    
                    string AdditionalMessage;
                    
                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Message");
                    if (objstore != null)
                    {
                        AdditionalMessage = objstore.ToString();
                        // For example, body "A" and extra text "B" give "A", a space, a newline, a
                        // space, then "B".
                        strMessageBody = String.Format("{0} {1} {2}", strMessageBody, Environment.NewLine, AdditionalMessage);
                    }

                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "From");
                    if (objstore != null)
                        from = objstore.ToString();
                    
                    string SmtpSelection = String.Empty;
                    objstore = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "IsInternalSmtp");
                    if (objstore != null)
                    {
                        SmtpSelection = objstore.ToString();
                    }
                    
                    string subject = "OM-EL-USB-RT Alert";
                    try
                    {
                        // Only the exact text "0" selects the relay, so a missing or empty value
                        // falls through to direct MX delivery.
                        if (SmtpSelection == "0")
                        {
                            using (Email email = new Email())
                            {
                                
                                MailMan mailman = new MailMan();
                                mailman.UnlockComponent("CHILKAT_UNLOCK_CODE");                             
                                mailman.SmtpUsername = username;
                                mailman.SmtpPassword = password;
                                // Empty or non-numeric port text throws, and a port above 32767
                                // overflows Int16. Both cases land in the catch below, are logged
                                // and return false.
                                mailman.SmtpPort = Convert.ToInt16(smtpport);
                                mailman.SmtpSsl = enablessl;
                                mailman.SmtpHost = smtpserver;

                                email.FromAddress = from;
                                // All recipients in the comma-separated list go on one message. On
                                // the direct path each is sent to on its own.
                                email.AddMultipleTo(toaddress);
                                email.Subject = subject;
                                email.Body = strMessageBody;

                                bool success  = false;
                                success = mailman.SendEmail(email);
                                // MailMan reports failure through its return value rather than an
                                // exception, so the reason for the log is taken from
                                // LastErrorText.
                                if (success != true)
                                {

                                    string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                                    filename += "\\OM-EL-USB-RT\\Error.log";
                                    // FileMode.Append creates the log when it is absent, but the
                                    // folder must already exist. If the open throws here, the
                                    // catch below tries the same open, and the outermost catch
                                    // then returns false.
                                    FileStream file = File.Open(filename, FileMode.Append);
                                    StreamWriter writer = new StreamWriter(file);
                                    writer.WriteLine("Error in sending test mail: " + mailman.LastErrorText);
                                    writer.Close();
                                    file.Close();
                                    return false;
                                }
                                return true;
                            }
                        }
                        else
                        {
                            // Each comma-separated entry gets its own message and its own MX
                            // lookup, and entries are used exactly as written.
                            String[] strtoemail = toaddress.Split(',');

                            int tomaillen = strtoemail.Length;
                            String strdomain = String.Empty;
                            int idx = 0;

                            if (tomaillen > 0)
                            {
                                for (int i = 0; i < tomaillen; i++)
                                {
                                    // For "name@domain" the index points at '@' and the domain is
                                    // the text after it. An entry with no '@' gives -1, so the
                                    // whole entry is looked up as the domain.
                                    idx = strtoemail[i].IndexOf('@');
                                    strdomain = strtoemail[i].Substring(idx + 1);

                                    MailMessage mail = new MailMessage("noreply@alerts.example", strtoemail[i], subject, strMessageBody);
                                    mail.IsBodyHtml = false;

                                    SmtpClient smtpc = new SmtpClient();

                                    // The native code writes the host into this buffer, so it
                                    // needs its 256-character capacity before the call.
                                    StringBuilder MXrecord = new StringBuilder(256);
                                    bool success = GetMXDetail(MXrecord, strdomain);

                                    if (success == true)
                                    {
                                        smtpc.Host = MXrecord.ToString();
                                        smtpc.DeliveryMethod = SmtpDeliveryMethod.Network;
                                        // Send throws on failure, which leaves the loop for the
                                        // catch below. Later recipients then get no message and
                                        // SendMail returns false.
                                        smtpc.Send(mail);
                                    } 
                                    else   
                                    {
                                        // A failed lookup is only logged, and the loop moves on to
                                        // the next recipient without changing the true result.
                                        string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                                        filename += "\\OM-EL-USB-RT\\Error.log";
                                        FileStream file = File.Open(filename, FileMode.Append);
                                        StreamWriter writer = new StreamWriter(file);
                                        writer.WriteLine("Error in sending test mail to recipient :" + strtoemail[i] + " Reason - Domain not found");
                                        writer.Close();
                                        file.Close();
                                        
                                    }

                                }
                            }
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        filename += "\\OM-EL-USB-RT\\Error.log";
                        FileStream file = File.Open(filename, FileMode.Append);
                        StreamWriter writer = new StreamWriter(file);
                        writer.WriteLine("Error in Sending Mail: " + ex.Message);
                        writer.Close();
                        file.Close();
                        return false;
                    }
                }                                               
                // Reached only when sending is disabled, because every path inside the enabled
                // branch returns.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }    
}
