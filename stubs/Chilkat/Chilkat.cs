// Stand-in for the Chilkat mail component, which no package registry serves (see README). It has
// only the members the email plug-in calls. Its licence check always refuses, as the program holds
// no key, so SendEmail always fails and LastErrorText says why.
using System;
using System.Collections.Generic;

namespace Chilkat
{
    /// <summary>
    /// A mail message.
    /// </summary>
    public class Email : IDisposable
    {
        public string FromAddress;
        public string Subject;
        public string Body;
        private List<string> m_To = new List<string>();
        private List<string> m_Attachments = new List<string>();

        /// <summary>
        /// Adds the addresses of a comma-separated list.
        /// </summary>
        public void AddMultipleTo(string addresses)
        {
            foreach (string address in addresses.Split(','))
            {
                if (address.Trim().Length > 0)
                    m_To.Add(address.Trim());
            }
        }

        public void AddFileAttachment(string path)
        {
            m_Attachments.Add(path);
        }

        public void DropAttachments()
        {
            m_Attachments.Clear();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Sends mail through an SMTP server once the component is unlocked, which it never is here.
    /// </summary>
    public class MailMan
    {
        public string SmtpHost;
        public int SmtpPort;
        public string SmtpUsername;
        public string SmtpPassword;
        public bool SmtpSsl;
        public string LastErrorText = "";

        /// <summary>
        /// The component's licence check: no unlock code is valid here.
        /// </summary>
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = "UnlockComponent: the unlock code is not valid.";
            return false;
        }

        public bool SendEmail(Email email)
        {
            LastErrorText = "SendEmail: the component is not unlocked (UnlockComponent refused its code), so no mail was sent.";
            return false;
        }

        public void CloseSmtpConnection()
        {
        }
    }
}
