/*
 * Edits and stores e-mail alert settings in the registry: recipients, message body, check
 * interval, and either outside SMTP server details or a choice to mail each recipient's own mail
 * server directly. Load reads the stored values into the controls, or shows the Wizard and closes
 * when no Wizard value is stored. Activated merges the stored recipients into the list once. Save
 * validates through errorShow, writes each value under one registry key and closes. The test
 * button sends a sample mail either by looking up each recipient domain's mail server through a
 * native DLL and using SmtpClient, or through Chilkat's MailMan with the typed server settings;
 * failures are appended to Error.log under local application data.
 */
using System;
using System.Net.Mail;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Net.Sockets;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using ELUSBRTPluginManager;
using Chilkat;

using ELUSBRTMessageBox;

namespace EmailPlugin
{
    /// <summary>
    /// Form used as the plug-in's configuration page; two panels share its area, and the settings
    /// control's events choose which one is visible.
    /// </summary>
    public class EmailConfigurator : PluginConfiguratorBase
    {
        /// <summary>
        /// Privte variables
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set true by the first activation's merge and also by any test-mail click; once true,
        /// Activated leaves the recipient list alone.
        /// </summary>
        private bool m_bTestEmail;
        private ResourceManager r_Manager;
        private CyvoNor.SettingUserControl settingUserControl1;
        private System.Windows.Forms.Panel pnlEmailSettings;
        private System.Windows.Forms.Panel pnlListBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.TextBox textBox_emailId;
        private System.Windows.Forms.ListBox listBox_MailId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numericUpDown_TimeInterval;
        private System.Windows.Forms.Label label_Unit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel pnlSmtpSettings;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBox_userName;
        private System.Windows.Forms.TextBox textBox_Port;
        private System.Windows.Forms.TextBox textBoxFrom;
        private System.Windows.Forms.Label label_SmtpServer;
        private System.Windows.Forms.Label lblSMTPNote;
        private System.Windows.Forms.Label label_Port;
        private System.Windows.Forms.Label label_UserName;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label_Password;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.CheckBox checkBox_SSL;
        private System.Windows.Forms.Button buttonTestEmail;
        private System.Windows.Forms.TextBox textBox_Server;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Panel pnlMessageSettings;
        private System.Windows.Forms.TextBox textBox_MsgBody;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkUseInternalSMTPServer;
        private LinkLabel btnShowWizard;
        private Button btnClear;
        /// <summary>
        /// Holds the most recent Wizard, created either by Load when no Wizard value is stored or
        /// by the link label; its properties are read back after ShowDialog returns.
        /// </summary>
        private Wizard wizard;

        /// <summary>
        /// Native lookup that takes a domain and fills the builder; callers treat a true return as
        /// meaning the builder now holds a host name to send to, and the builder's capacity is set
        /// by the caller.
        /// </summary>
        [DllImport("..\\DnsLookup.dll", EntryPoint = "GetMXDetail", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetMXDetail(System.Text.StringBuilder strMailServer, string strDomainAddress);


        /// <summary>
        /// Dispose all the used resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Texts, sizes and positions come from the form's resources through ApplyResources, and
        /// every event handler is wired here, so renaming a handler also means changing this
        /// method.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailConfigurator));
            this.pnlEmailSettings = new System.Windows.Forms.Panel();
            this.btnShowWizard = new System.Windows.Forms.LinkLabel();
            this.pnlSmtpSettings = new System.Windows.Forms.Panel();
            this.chkUseInternalSMTPServer = new System.Windows.Forms.CheckBox();
            this.buttonTestEmail = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.checkBox_SSL = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label_Password = new System.Windows.Forms.Label();
            this.label_UserName = new System.Windows.Forms.Label();
            this.lblSMTPNote = new System.Windows.Forms.Label();
            this.label_Port = new System.Windows.Forms.Label();
            this.label_SmtpServer = new System.Windows.Forms.Label();
            this.textBoxFrom = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBox_userName = new System.Windows.Forms.TextBox();
            this.textBox_Port = new System.Windows.Forms.TextBox();
            this.textBox_Server = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlListBox = new System.Windows.Forms.Panel();
            this.label_Unit = new System.Windows.Forms.Label();
            this.numericUpDown_TimeInterval = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.listBox_MailId = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.AddButton = new System.Windows.Forms.Button();
            this.textBox_emailId = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.pnlMessageSettings = new System.Windows.Forms.Panel();
            this.textBox_MsgBody = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.settingUserControl1 = new CyvoNor.SettingUserControl();
            this.pnlEmailSettings.SuspendLayout();
            this.pnlSmtpSettings.SuspendLayout();
            this.pnlListBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_TimeInterval)).BeginInit();
            this.pnlMessageSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlEmailSettings
            // 
            this.pnlEmailSettings.BackColor = System.Drawing.Color.Transparent;
            this.pnlEmailSettings.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.tealBg;
            this.pnlEmailSettings.Controls.Add(this.btnShowWizard);
            this.pnlEmailSettings.Controls.Add(this.pnlSmtpSettings);
            this.pnlEmailSettings.Controls.Add(this.label5);
            this.pnlEmailSettings.Controls.Add(this.pnlListBox);
            resources.ApplyResources(this.pnlEmailSettings, "pnlEmailSettings");
            this.pnlEmailSettings.Name = "pnlEmailSettings";
            // 
            // btnShowWizard
            // 
            resources.ApplyResources(this.btnShowWizard, "btnShowWizard");
            this.btnShowWizard.LinkColor = System.Drawing.Color.White;
            this.btnShowWizard.Name = "btnShowWizard";
            this.btnShowWizard.TabStop = true;
            this.btnShowWizard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnShowWizard_LinkClicked);
            // 
            // pnlSmtpSettings
            // 
            this.pnlSmtpSettings.BackColor = System.Drawing.Color.Transparent;
            this.pnlSmtpSettings.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.Large_Bluebox;
            this.pnlSmtpSettings.Controls.Add(this.chkUseInternalSMTPServer);
            this.pnlSmtpSettings.Controls.Add(this.buttonTestEmail);
            this.pnlSmtpSettings.Controls.Add(this.btnImport);
            this.pnlSmtpSettings.Controls.Add(this.checkBox_SSL);
            this.pnlSmtpSettings.Controls.Add(this.label11);
            this.pnlSmtpSettings.Controls.Add(this.label_Password);
            this.pnlSmtpSettings.Controls.Add(this.label_UserName);
            this.pnlSmtpSettings.Controls.Add(this.lblSMTPNote);
            this.pnlSmtpSettings.Controls.Add(this.label_Port);
            this.pnlSmtpSettings.Controls.Add(this.label_SmtpServer);
            this.pnlSmtpSettings.Controls.Add(this.textBoxFrom);
            this.pnlSmtpSettings.Controls.Add(this.textBoxPassword);
            this.pnlSmtpSettings.Controls.Add(this.textBox_userName);
            this.pnlSmtpSettings.Controls.Add(this.textBox_Port);
            this.pnlSmtpSettings.Controls.Add(this.textBox_Server);
            resources.ApplyResources(this.pnlSmtpSettings, "pnlSmtpSettings");
            this.pnlSmtpSettings.Name = "pnlSmtpSettings";
            // 
            // chkUseInternalSMTPServer
            // 
            resources.ApplyResources(this.chkUseInternalSMTPServer, "chkUseInternalSMTPServer");
            this.chkUseInternalSMTPServer.Name = "chkUseInternalSMTPServer";
            this.chkUseInternalSMTPServer.UseVisualStyleBackColor = true;
            this.chkUseInternalSMTPServer.CheckedChanged += new System.EventHandler(this.chkUseInternalSMTPServer_CheckedChanged);

            // 
            // buttonTestEmail
            // 
            this.buttonTestEmail.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btn_testEmail;
            this.buttonTestEmail.FlatAppearance.BorderSize = 0;
            this.buttonTestEmail.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.buttonTestEmail.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonTestEmail, "buttonTestEmail");
            this.buttonTestEmail.Name = "buttonTestEmail";
            this.buttonTestEmail.UseVisualStyleBackColor = true;
            this.buttonTestEmail.Click += new System.EventHandler(this.buttonTestEmail_Click);
            // 
            // btnImport
            // 
            this.btnImport.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btn_importSMTPsettings;
            this.btnImport.FlatAppearance.BorderSize = 0;
            this.btnImport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnImport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // checkBox_SSL
            // 
            resources.ApplyResources(this.checkBox_SSL, "checkBox_SSL");
            this.checkBox_SSL.BackColor = System.Drawing.Color.Transparent;
            this.checkBox_SSL.Name = "checkBox_SSL";
            this.checkBox_SSL.UseVisualStyleBackColor = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Name = "label11";
            // 
            // label_Password
            // 
            resources.ApplyResources(this.label_Password, "label_Password");
            this.label_Password.BackColor = System.Drawing.Color.Transparent;
            this.label_Password.Name = "label_Password";
            // 
            // label_UserName
            // 
            resources.ApplyResources(this.label_UserName, "label_UserName");
            this.label_UserName.BackColor = System.Drawing.Color.Transparent;
            this.label_UserName.Name = "label_UserName";
            // 
            // lblSMTPNote
            // 
            resources.ApplyResources(this.lblSMTPNote, "lblSMTPNote");
            this.lblSMTPNote.BackColor = System.Drawing.Color.Transparent;
            this.lblSMTPNote.Name = "lblSMTPNote";
            // 
            // label_Port
            // 
            resources.ApplyResources(this.label_Port, "label_Port");
            this.label_Port.BackColor = System.Drawing.Color.Transparent;
            this.label_Port.Name = "label_Port";
            // 
            // label_SmtpServer
            // 
            resources.ApplyResources(this.label_SmtpServer, "label_SmtpServer");
            this.label_SmtpServer.BackColor = System.Drawing.Color.Transparent;
            this.label_SmtpServer.Name = "label_SmtpServer";
            // 
            // textBoxFrom
            // 
            resources.ApplyResources(this.textBoxFrom, "textBoxFrom");
            this.textBoxFrom.Name = "textBoxFrom";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // textBox_userName
            // 
            resources.ApplyResources(this.textBox_userName, "textBox_userName");
            this.textBox_userName.Name = "textBox_userName";
            // 
            // textBox_Port
            // 
            resources.ApplyResources(this.textBox_Port, "textBox_Port");
            this.textBox_Port.Name = "textBox_Port";
            // 
            // textBox_Server
            // 
            resources.ApplyResources(this.textBox_Server, "textBox_Server");
            this.textBox_Server.Name = "textBox_Server";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Image = global::ELUSBRTEmailPlugin.ImageResource.txtSMTP;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pnlListBox
            // 
            this.pnlListBox.BackColor = System.Drawing.Color.Transparent;
            this.pnlListBox.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.smallBluebox;
            this.pnlListBox.Controls.Add(this.label_Unit);
            this.pnlListBox.Controls.Add(this.numericUpDown_TimeInterval);
            this.pnlListBox.Controls.Add(this.label3);
            this.pnlListBox.Controls.Add(this.DeleteButton);
            this.pnlListBox.Controls.Add(this.listBox_MailId);
            this.pnlListBox.Controls.Add(this.label2);
            this.pnlListBox.Controls.Add(this.AddButton);
            this.pnlListBox.Controls.Add(this.textBox_emailId);
            this.pnlListBox.Controls.Add(this.label1);
            resources.ApplyResources(this.pnlListBox, "pnlListBox");
            this.pnlListBox.Name = "pnlListBox";
            // 
            // label_Unit
            // 
            resources.ApplyResources(this.label_Unit, "label_Unit");
            this.label_Unit.BackColor = System.Drawing.Color.Transparent;
            this.label_Unit.Name = "label_Unit";
            // 
            // numericUpDown_TimeInterval
            // 
            resources.ApplyResources(this.numericUpDown_TimeInterval, "numericUpDown_TimeInterval");

            this.numericUpDown_TimeInterval.Name = "numericUpDown_TimeInterval";
            this.numericUpDown_TimeInterval.ValueChanged += new System.EventHandler(this.numericUpDown_TimeInterval_ValueChanged);
            this.numericUpDown_TimeInterval.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // DeleteButton
            // 
            this.DeleteButton.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btn_delete;
            this.DeleteButton.FlatAppearance.BorderSize = 0;
            this.DeleteButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.DeleteButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DeleteButton, "DeleteButton");
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // listBox_MailId
            // 
            this.listBox_MailId.FormattingEnabled = true;
            resources.ApplyResources(this.listBox_MailId, "listBox_MailId");
            this.listBox_MailId.Name = "listBox_MailId";
            this.listBox_MailId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_MailId_KeyDown);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // AddButton
            // 
            this.AddButton.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btn_add;
            this.AddButton.FlatAppearance.BorderSize = 0;
            this.AddButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.AddButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.AddButton, "AddButton");
            this.AddButton.Name = "AddButton";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // textBox_emailId
            // 
            resources.ApplyResources(this.textBox_emailId, "textBox_emailId");
            this.textBox_emailId.Name = "textBox_emailId";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btnsave1;
            this.SaveButton.FlatAppearance.BorderSize = 0;
            this.SaveButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.SaveButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.SaveButton, "SaveButton");

            this.SaveButton.Name = "SaveButton";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.CancelButton.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btnCancel;
            this.CancelButton.FlatAppearance.BorderSize = 0;
            this.CancelButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // pnlMessageSettings
            // 
            this.pnlMessageSettings.BackColor = System.Drawing.Color.Transparent;
            this.pnlMessageSettings.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.tealBg;
            this.pnlMessageSettings.Controls.Add(this.textBox_MsgBody);
            this.pnlMessageSettings.Controls.Add(this.label4);
            resources.ApplyResources(this.pnlMessageSettings, "pnlMessageSettings");
            this.pnlMessageSettings.Name = "pnlMessageSettings";
            // 
            // textBox_MsgBody
            // 
            resources.ApplyResources(this.textBox_MsgBody, "textBox_MsgBody");
            this.textBox_MsgBody.Name = "textBox_MsgBody";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // btnClear
            // 
            this.btnClear.BackColor = System.Drawing.Color.Transparent;
            this.btnClear.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btn_Clear;
            this.btnClear.FlatAppearance.BorderSize = 0;
            this.btnClear.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnClear.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.UseVisualStyleBackColor = false;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // settingUserControl1
            // 
            this.settingUserControl1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.settingUserControl1, "settingUserControl1");
            this.settingUserControl1.Name = "settingUserControl1";
            this.settingUserControl1.MessageSettingSelectionEvent += new CyvoNor.SettingUserControl.OnMessageSettingSelected(this.settingUserControl1_MessageSettingSelectionEvent);
            this.settingUserControl1.EmailSettingSelectionEvent += new CyvoNor.SettingUserControl.OnEmailSettingSelected(this.settingUserControl1_EmailSettingSelectionEvent);
            // 
            // EmailConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.page_bg;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.pnlEmailSettings);
            this.Controls.Add(this.pnlMessageSettings);
            this.Controls.Add(this.settingUserControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailConfigurator";
            this.Load += new System.EventHandler(this.EmailConfigurator_Load);
            this.Activated += new System.EventHandler(this.EmailConfigurator_Activated);
            this.pnlEmailSettings.ResumeLayout(false);
            this.pnlEmailSettings.PerformLayout();
            this.pnlSmtpSettings.ResumeLayout(false);
            this.pnlSmtpSettings.PerformLayout();
            this.pnlListBox.ResumeLayout(false);
            this.pnlListBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_TimeInterval)).EndInit();
            this.pnlMessageSettings.ResumeLayout(false);
            this.pnlMessageSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        ///  constructor
        /// </summary>
        public EmailConfigurator()
        {
            // Any exception while building the controls is swallowed, so construction itself never
            // throws from this block.
            try
            {
                // Starts false, so the first activation merges the stored recipients into the list.
                m_bTestEmail = false;


            // Creates every control and hooks every handler; it must run before anything touches
            // the controls.
            InitializeComponent();
              

                r_Manager = new ResourceManager(typeof(EmailConfigurator));
              
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Add button Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The untrimmed text is what gets listed; errorShow matches a trimmed copy of it.
                string strEmailId = textBox_emailId.Text;

                // On failure errorShow has already shown its message and focused the box, so
                // nothing happens here and the text stays for correction.
                if (errorShow(textBox_emailId.Name))
                {
                    if (!listBox_MailId.Items.Contains(strEmailId))
                    {
                        listBox_MailId.Items.Add(strEmailId);
                    }

                    //Clear the text field after Add
                    textBox_emailId.Clear();
                }

            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// On Save button event clicked, save the configured settings 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // One registry helper serves the whole save and is dropped in finally.
            RegistrySettings objRegistry = new RegistrySettings();

            try
            {
                string enableEmail = "1";
                object enableEmail1 = enableEmail as object;
                // Written before any check, so the enable flag is stored even when the save then
                // stops on an empty list or a failed field.
                objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Enable Email", enableEmail1);

                // An empty recipient list stops the save with a message and keeps the form open.
                if (listBox_MailId.Items.Count == 0)
                {
                    CustomMessageBox.ShowCustomMessgeBox("Please enter “Send mail to” address in the correct format.", "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                    textBox_emailId.Focus();
                    return;
                }
                string messageBody = textBox_MsgBody.Text;
                object messageBody1 = messageBody as object;
                // The body is stored before the SMTP branch is chosen, so it is kept even when the
                // outside-server checks below fail.
                objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Message", messageBody1);


                // Unticked means an outside server, so all five server boxes must pass; ticked
                // means only recipients, mode and interval are written.
                if (!chkUseInternalSMTPServer.Checked)
                {

                    // The && chain stops at the first failing box, so the user sees one message at
                    // a time, in the order server, port, user name, password, From.
                    if (errorShow(textBox_Server.Name)
                            && errorShow(textBox_Port.Name)
                            && errorShow(textBox_userName.Name)
                            && errorShow(textBoxPassword.Name)
                            && errorShow(textBoxFrom.Name))
                    {

                        string mailServer = textBox_Server.Text;
                        string mailPort = textBox_Port.Text;

                        // Both credentials go through SecurePassword.EncryptString, and Load
                        // reverses them with DecryptString, so the two calls must stay paired.
                        string mailAccountUserName = SecurePassword.EncryptString(textBox_userName.Text);
                        string mailAccountPassword = SecurePassword.EncryptString(textBoxPassword.Text); ;

                        //enumerate the items in the MailIdList
                        string strMailList = string.Empty;

                        foreach (object collItem in listBox_MailId.Items)
                        {
                            collItem.ToString().TrimEnd();
                            collItem.ToString().TrimStart();

                            // Empty items are skipped so the stored string has no empty pieces
                            // between commas.
                            if (collItem.ToString().Length > 0)
                            {
                                strMailList += collItem.ToString() + ",";
                            }
                        }
                        strMailList = strMailList.TrimEnd(',');

                        string emailId = strMailList;
                        object emailIddd = emailId as object;
                        objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "EmailId", emailIddd); ;

                        // The two branches differ only in the third ServerPort element, "1" with
                        // SSL and "0" without; Load ticks SSL when that element equals "1".
                        if (checkBox_SSL.Checked)
                        {

                            // Stored as a string array that Load reads back as object[] and
                            // indexes as 0 server, 1 port, 2 SSL flag.
                            string[] StrServerPort = new string[3] { mailServer, mailPort, "1" };
                            // Index 0 is the encrypted user name and index 1 the encrypted
                            // password, matching Load's reads.
                            string[] StrUserdata = new string[2] { mailAccountUserName, mailAccountPassword };

                            object StrServerPort1 = StrServerPort as object;
                            object StrUserdata1 = StrUserdata as object;

                            objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ServerPort", StrServerPort1);
                            objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Userdata", StrUserdata1);

                        }

                        else
                        {

                            string[] StrServerPort = new string[3] { mailServer, mailPort, "0" };
                            string[] StrUserdata = new string[2] { mailAccountUserName, mailAccountPassword };

                            object StrServerPort1 = StrServerPort as object;
                            object StrUserdata1 = StrUserdata as object;

                            objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ServerPort", StrServerPort1);
                            objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Userdata", StrUserdata1);

                        }

                        // Whole minutes as text, for example "15"; Load turns it back with
                        // Convert.ToDecimal.
                        string TimeInterval = numericUpDown_TimeInterval.Value.ToString();
                        object TimeInterval1 = TimeInterval as object;

                        objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "TimeInterval", TimeInterval1);

                        string fromAddress = textBoxFrom.Text;
                        object fromAddress1 = fromAddress as object;

                        objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "From", fromAddress1);

                        // Always "0" here, because this branch runs only while the box is
                        // unticked.
                        string useSmtp = chkUseInternalSMTPServer.Checked ? "1" : "0";
                        object useSmtp1 = useSmtp as object;
                        objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "IsInternalSmtp", useSmtp1);

                        // The controls are emptied before closing, so this form instance keeps
                        // none of the typed values.
                        ClearAllControls();
                        // Close is reached only after every value above is written; a failed check
                        // returns without closing.
                        this.Close();
                    }
                }

                else
                {
                   
                    //enumerate the items in the MailIdList
                    string strMailList;

                    strMailList = string.Empty;

                    foreach (object collItem in listBox_MailId.Items)
                    {
                        collItem.ToString().TrimEnd();
                        collItem.ToString().TrimStart();

                        if (collItem.ToString().Length > 0)
                        {
                            strMailList += collItem.ToString() + ",";
                        }
                    }
                    strMailList = strMailList.TrimEnd(',');

                    string emailId = strMailList;
                    object emailIddd = emailId as object;

                    string useSmtp = chkUseInternalSMTPServer.Checked ? "1" : "0";
                    object useSmtp1 = useSmtp as object;

                    string TimeInterval = numericUpDown_TimeInterval.Value.ToString();
                    object TimeInterval1 = TimeInterval as object;

                    // Only these three values change in this mode; stored server, port,
                    // credentials and From stay as they were.
                    objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "EmailId", emailIddd);
                    objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "IsInternalSmtp", useSmtp1);
                    objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "TimeInterval", TimeInterval1);


                    // Same ending as the other branch: empty the controls, then close.
                    ClearAllControls();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // FileMode.Append creates Error.log when it is missing; the plug-in creates the
                // EL-USB-RT folder under local application data when it loads.
                string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                FileStream fs = File.Open(LogPath, FileMode.Append);
                StreamWriter writeLog = new StreamWriter(fs);
                writeLog.WriteLine("Error in saving e-mail configurations: " + ex.Message);
                writeLog.Close();
                fs.Close();

            }
            finally
            {
                objRegistry = null;
            }
        }


        /// <summary>
        /// Cancel Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is written here, but IsInternalSmtp may already have been stored when the
            // SMTP box was toggled.
            try
            {
                ClearAllControls();
                this.Close();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Clear the Email configuration values
        /// </summary>
        private void ClearAllControls()
        {
            // Resets the list and text boxes only; the SSL box, the SMTP box and the interval keep
            // their values.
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
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// EmailConfigurator LoadEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmailConfigurator_Load(object sender, EventArgs e)
        {
            // Two separate helpers: objReg reads the Wizard value, and objRegistry is created only
            // when that value is "1".
            RegistrySettings objRegistry = null;
            RegistrySettings objReg = new RegistrySettings();

            // The Wizard value picks the path: missing runs first-time setup, "1" loads the stored
            // settings, and any other value loads nothing and leaves the designer defaults.
            object wizardSetting = objReg.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Wizard");
            if (wizardSetting == null)
            {
                // ShowDialog is modal, so Load waits for the Wizard to close and then closes this
                // form without loading anything.
                wizard = new Wizard();
                wizard.ShowDialog();
                Close();
            }
            else
            {
                if (wizardSetting.ToString() == "1")
                {
                    try
                    {
                        objRegistry = new RegistrySettings();
                        object enableEmail = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Enable Email");
                       
                        //Display the Mail id's in list
                        object EmailId = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "EmailId");
                        // A missing EmailId leaves the list empty.
                        if (EmailId != null)
                        {
                            string strEmailId = (string)EmailId;
                            string[] arrEmailId = strEmailId.Split(new char[] { ',' });
                            //Split and display email id's in listBox
                            foreach (string collItem in arrEmailId)
                            {
                                collItem.TrimEnd();
                                collItem.TrimStart();

                                // The Contains test also keeps Activated's later merge from
                                // doubling these entries.
                                if ((collItem.Length > 0) && (!listBox_MailId.Items.Contains(collItem)))
                                {
                                    listBox_MailId.Items.Add(collItem.ToString());
                                }
                            }
                        }
                        object ServerPort = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ServerPort");
                        // The cast to object[] matches the three-element array Save writes;
                        // element 2 equal to "1" ticks SSL.
                        if (ServerPort != null)
                        {

                            this.textBox_Server.Text = ((object[])ServerPort)[0].ToString();
                            this.textBox_Port.Text = ((object[])ServerPort)[1].ToString();

                            this.checkBox_SSL.Checked = ((object[])ServerPort)[2].ToString().Equals("1") ? true : false;

                        }

                        object intervalTime = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "TimeInterval");
                        if (intervalTime != null)
                        {
                            // Setting Value outside the control's Minimum and Maximum throws,
                            // which jumps to the catch and skips every value read after this one.
                            numericUpDown_TimeInterval.Value = (Decimal)Convert.ToDecimal(intervalTime);
                        }
                        object Userdata = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Userdata");
                        if (Userdata != null)
                        {
                            // DecryptString undoes Save's EncryptString; index 0 is the user name
                            // and index 1 the password.
                            this.textBox_userName.Text = SecurePassword.DecryptString(((object[])Userdata)[0].ToString());
                            this.textBoxPassword.Text = SecurePassword.DecryptString(((object[])Userdata)[1].ToString());

                        }

                        object Messagebox = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Message");

                        if (Messagebox != null)
                        {
                            this.textBox_MsgBody.Text = Messagebox.ToString();
                        }

                        object fromAdd = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "From");

                        if (fromAdd != null)
                        {
                            this.textBoxFrom.Text = fromAdd.ToString();
                        }

                        object internalSmtp = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "IsInternalSmtp");

                        // Any stored value other than "0" counts as ticked, and a missing value
                        // counts as unticked.
                        if (internalSmtp != null)
                        {
                            if (internalSmtp.ToString() == "0")
                            {
                                this.chkUseInternalSMTPServer.Checked = false;

                            }
                            else
                            {
                                this.chkUseInternalSMTPServer.Checked = true;

                            }
                        }
                        else
                        {
                            this.chkUseInternalSMTPServer.Checked = false;
                        }

                        this.Visible = true;
                    }
                    catch (Exception ex)
                    {
                        // A failure above stops the remaining reads, so later fields keep their
                        // designer values; only the exception message is logged.
                        string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                        FileStream fs = File.Open(LogPath, FileMode.Append);
                        StreamWriter writeLog = new StreamWriter(fs);
                        writeLog.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                        writeLog.Close();
                        fs.Close();
                    }

                    finally
                    {
                        objRegistry = null;
                    }
                }
            }
        }


        /// <summary>
        /// Read the user configured values while activating Email configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmailConfigurator_Activated(object sender, EventArgs e)
        {
            RegistrySettings objRegistry = null;

            try
            {

                // The stored recipients are merged in on the first activation only (and not at all
                // after a test mail), so later activations, when a message box or dialog closes,
                // leave the list as the user left it.
                if (m_bTestEmail == false)
                {

                    objRegistry = new RegistrySettings();
                    // Same split-and-merge as Load; entries Load already added are skipped by the
                    // Contains test, so each address appears once.
                    object EmailId = objRegistry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "EmailId");
                    if (EmailId != null)
                    {
                        string strEmailId = (string)EmailId;
                        string[] arrEmailId = strEmailId.Split(new char[] { ',' });
                        //Split and display email id's in listBox
                        foreach (string collItem in arrEmailId)
                        {
                            collItem.TrimEnd();
                            collItem.TrimStart();

                            if ((collItem.Length > 0) && (!listBox_MailId.Items.Contains(collItem)))
                            {
                                listBox_MailId.Items.Add(collItem.ToString());
                            }
                        }
                    }
                    // Set even when nothing was stored, so the registry is read here at most once
                    // per form instance unless an exception skips this line.
                    m_bTestEmail = true;
                }
            }
            catch (Exception ex)
            {
                string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                FileStream fs = File.Open(LogPath, FileMode.Append);
                StreamWriter writeLog = new StreamWriter(fs);
                writeLog.WriteLine("Error in activating e-mail configurator: " + ex.Message);
                writeLog.Close();
                fs.Close();
            }
            finally
            {
                objRegistry = null;
            }
        }


        /// <summary>
        /// Validate the named text box and show a message when its value is invalid
        /// </summary>
        /// <param name="strTextboxName"></param>
        private bool errorShow(string strTextboxName)
        {
            // str1 stays empty when the named box passes; any text in it means failure and becomes
            // the message shown.
            string str1;
            bool checkResult;

            try
            {
                str1 = "";
                string pattregex_email2;
                string pattregex_email;
                System.Text.RegularExpressions.Match e3;
                // Dispatch is by control Name; a name with no case, such as the password box's,
                // leaves str1 empty and passes.
                switch (strTextboxName)
                {
                    case "textBox_emailId":
                        pattregex_email = "^[A-Z0-9._-]+@[A-Z0-9._-]+\\.(?:[A-Z0-9-_]{1,10}|com|org|net|gov|mil|biz|info|mobi|name|aero|jobs|museum)$";
                        e3 = System.Text.RegularExpressions.Regex.Match(this.textBox_emailId.Text.Trim(), pattregex_email, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        if (!e3.Success)
                        {

                            str1 = "Please enter “Send mail to” address in the correct format.";
                            this.textBox_emailId.Focus();
                        }
                        break;
                    case "textBox_Server":
                        this.textBox_Server.Text.Trim();
                        if (this.textBox_Server.Text.Length == 0)
                        {

                            // An empty server box fails, shows this message and takes focus.
                            str1 = "Please enter outgoing mail server name.";
                            this.textBox_Server.Focus();
                        }
                        break;
                    case "textBox_Port":
                        this.textBox_Port.Text.Trim();
                        if (this.textBox_Port.Text.Length == 0)
                        {

                            str1 = "Please enter outgoing mail server port number (Standard port is 25).";
                            this.textBox_Port.Focus();
                        }
                        else
                        {

                            int nPort;
                            // TryParse rejects text such as "25a"; a parsed value outside 0 to
                            // 32000 is then refused, so "587" passes and "40000" fails. That cap
                            // keeps any accepted port within Int16, which the test mail's
                            // Convert.ToInt16 needs.
                            bool isNumber = int.TryParse(this.textBox_Port.Text, out nPort);

                            if (!isNumber)
                            {
                                str1 = "Outgoing server port number should be a numeric value only.";
                                this.textBox_Port.Focus();
                            }
                            else if (int.Parse(this.textBox_Port.Text) < 0 || int.Parse(this.textBox_Port.Text) > 32000)
                            {
                                str1 = "Invalid outgoing mail server port number (Standard port is 25).";
                                this.textBox_Port.Focus();
                            }
                        }

                        break;
                    case "textBox_userName":
                        this.textBox_userName.Text.Trim();
                        if (this.textBox_userName.Text.Length == 0)
                        {

                            str1 = "Please enter your mail account User name.";
                            this.textBox_userName.Focus();
                        }
                        break;

                    case "textBoxFrom":
                        this.textBoxFrom.Text.Trim();
                        if (this.textBoxFrom.Text.Length == 0)
                        {
                            // An empty From box gets the longer advice text; a filled one is then
                            // checked against the same pattern as recipient addresses.
                            str1 = "Please enter a mail ‘From address’.\r\nWe recommend that you enter the mail address for the account you are using here.\r\nThis will appear as the ‘from’ address when receiving the alert mail (if supported by SMTP server).";
                            this.textBoxFrom.Focus();
                        }
                        else
                        {
                            pattregex_email2 = "^[A-Z0-9._-]+@[A-Z0-9._-]+\\.(?:[A-Z0-9-_]{1,10}|com|org|net|gov|mil|biz|info|mobi|name|aero|jobs|museum)$";
                            e3 = System.Text.RegularExpressions.Regex.Match(this.textBoxFrom.Text.Trim(), pattregex_email2, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            if (!e3.Success)
                            {

                                str1 = "Please enter 'From Address' in the correct format.";
                                this.textBoxFrom.Focus();
                            }
                        }
                        break;
                }
                str1.Trim();
                if (str1.Length == 0)
                {

                    checkResult = true;
                }
                else
                {

                    // The message box is shown here, so callers show nothing more when this
                    // returns false.
                    CustomMessageBox.ShowCustomMessgeBox(str1, "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                    checkResult = false;
                }
            }
            catch (Exception)
            {
                // An exception counts as failure, with no message shown.
                checkResult = false;
            }

            return checkResult;
        }


        /// <summary>
        /// NumericUpDown Value changed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericUpDown_TimeInterval_ValueChanged(object sender, EventArgs e)
        {
            try
            {

                // Shows the interval in larger units. Example: 90 gives Floor(90/60) = 1 and 90 -
                // 60 = 30, so the label reads "minutes(i.e. 1:30 hours)"; 1439 is the last value
                // shown in hours.
                if (numericUpDown_TimeInterval.Value >= 60 && numericUpDown_TimeInterval.Value <= 1439) //Hours. 1439 - Total Minutes of 23 Hours & 59 Minutes
                {
                    int MinToHours = Convert.ToInt32(Math.Floor(numericUpDown_TimeInterval.Value / 60));
                    int MinToMins = Convert.ToInt32(numericUpDown_TimeInterval.Value - (MinToHours * 60));

                    label_Unit.Text = string.Format("minutes(i.e. {0}:{1:00} hours)", MinToHours, MinToMins);
                }
                else if (numericUpDown_TimeInterval.Value > 1439) //Days
                {
                    // Example: 1500 gives Floor(1500/1440) = 1 day and Floor((1500 - 1440)/60) = 1
                    // hour, so the label reads "minutes (i.e. 1:1day)"; only days and hours are
                    // shown.
                    int MinToDays = Convert.ToInt32(Math.Floor(numericUpDown_TimeInterval.Value / 1440)); //Days. 1440 - Total Minutes of Day
                    int MinToHours = Convert.ToInt32(Math.Floor((numericUpDown_TimeInterval.Value - (MinToDays * 1440)) / 60)); //Hours. Remainder Mins div by 60 mins
                    int MinToMins = Convert.ToInt32(numericUpDown_TimeInterval.Value - ((MinToDays * 1440) + (MinToHours * 60)));

                    label_Unit.Text = string.Format("minutes (i.e. {0}:{1}day)", MinToDays, MinToHours);
                }
                else
                {
                    // Values below 60 show just the unit.
                    label_Unit.Text = "minutes";
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Send test mail to recipient
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonTestEmail_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabled for the whole attempt; the finally at the end re-enables it on every
                // path, including the early returns.
                buttonTestEmail.Enabled = false;

                // Nothing is sent unless at least one recipient is listed.
                if (this.listBox_MailId.Items.Count == 0)
                {
                    CustomMessageBox.ShowCustomMessgeBox("Please enter Send mail to", "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                    return;
                }

                // Ticked means each recipient's domain is resolved to its mail server and mailed
                // directly; unticked means one message to all recipients through the typed server.
                if (chkUseInternalSMTPServer.Checked)
                {
                    // Set before sending, so later activations do not merge stored recipients back
                    // into the list being tested.
                    m_bTestEmail = true;
                    string subject = "TempElertUSB Alert";

                    string recipientEmailId = string.Empty;
                    string domainaddr = string.Empty;
                    // Becomes true when any recipient's domain lookup fails; send exceptions go to
                    // the outer catch instead.
                    bool status = false;

                    foreach (object collItem in this.listBox_MailId.Items)
                    {
                        recipientEmailId = collItem.ToString();
                        int strPos = recipientEmailId.IndexOf("@");
                        domainaddr = recipientEmailId.Substring(strPos + 1);
                        string untrustedFrom = "noreply@alerts.example";

                        string msgBody = "This is a Test Email \r\n\r\n";
                        msgBody += this.textBox_MsgBody.Text;
                        using (MailMessage mail = new MailMessage(untrustedFrom, recipientEmailId, subject, msgBody))
                        {
                            try
                            {

                                mail.IsBodyHtml = false;
                                SmtpClient client = new SmtpClient();



                                // 256-character buffer that the DLL writes the server name into.
                                System.Text.StringBuilder Server = new System.Text.StringBuilder(256);
                                
                                bool bRet = GetMXDetail(Server, domainaddr);
                                if (bRet == true)
                                {

                                    // Network delivery to the looked-up host; no credentials are
                                    // set on the client.
                                    client.Host = Server.ToString();
                                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    // An exception here leaves the loop, skips the remaining
                                    // recipients and is logged by the outer catch without a
                                    // message box.
                                    client.Send(mail);
                                }
                                else
                                {
                                    // The remaining recipients are still tried, and one summary
                                    // message is shown after the loop.
                                    status = true;
                                    string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                                    LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                                    FileStream fs = File.Open(LogPath, FileMode.Append);
                                    StreamWriter writeLog = new StreamWriter(fs);
                                    writeLog.WriteLine("Error in sending test mail to recipient :" + recipientEmailId + " Reason - Domain not found");
                                    writeLog.Close();
                                    fs.Close();
                                }


                            }
                            finally
                            {
                                if (mail != null)
                                {
                                    mail.Dispose();
                                }
                            }
                        }
                        
                            
                    }
                    // Success is reported only when every lookup succeeded and no send threw.
                    if (status)
                    {
                        CustomMessageBox.ShowCustomMessgeBox("Error in sending test mail.View error.log file for details.", "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                    }
                    else
                    {
                        CustomMessageBox.ShowCustomMessgeBox("Alert test mail sent successfully.", "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                    }
                }
                else
                {
                    m_bTestEmail = true;
                    string subject = "TempElertUSB Alert";

                    //enumerate the items in the MailIdList
                    System.Text.StringBuilder strMailId = new System.Text.StringBuilder();

                    foreach (object collItem in this.listBox_MailId.Items)
                    {
                        strMailId.Append(collItem.ToString() + ",");
                    }
                    string userName = strMailId.ToString().TrimEnd(',');
                    string fromAddress = this.textBoxFrom.Text;
                    string msgBody = "This is a Test Email \r\n\r\n";
                    msgBody += this.textBox_MsgBody.Text;


                    // Same five-box validation as Save; the first failure shows its message and
                    // ends the click, and finally re-enables the button.
                    bool bIsIsInternalSmtp = errorShow(textBox_Server.Name)
                                                && errorShow(textBox_Port.Name)
                                                && errorShow(textBox_userName.Name)
                                                && errorShow(textBoxPassword.Name)
                                                && errorShow(textBoxFrom.Name);
                    if (bIsIsInternalSmtp == false)
                    {
                        return;
                    }
                    using (Email email = new Email())
                    {
                        try
                        {

                            MailMan mailman = new MailMan();

                            mailman.UnlockComponent("YOUR_CHILKAT_UNLOCK_CODE");
                            // The credentials are sent as typed, not in the encrypted form Save
                            // stores.
                            mailman.SmtpUsername = this.textBox_userName.Text;
                            mailman.SmtpPassword = this.textBoxPassword.Text;
                            // errorShow caps the port at 32000, below Int16's 32767, so this
                            // conversion succeeds for any port that passed.
                            mailman.SmtpPort = Convert.ToInt16(this.textBox_Port.Text);
                            mailman.SmtpSsl = this.checkBox_SSL.Checked ? true : false;
                            mailman.SmtpHost = this.textBox_Server.Text;

                            email.FromAddress = fromAddress;
                            // AddMultipleTo takes the comma-separated string built above.
                            email.AddMultipleTo(userName);
                            email.Subject = subject;
                            email.Body = msgBody;

                            // SendEmail reports failure through its return value, and
                            // LastErrorText supplies the detail written to Error.log.
                            bool success = mailman.SendEmail(email);
                            if (success)
                            {
                                CustomMessageBox.ShowCustomMessgeBox("Alert test mail sent successfully.", "TempElertUSB", CustomMessageBox.CustomMessageBoxButtons.OK);
                            }
                            else
                            {
                                CustomMessageBox.ShowCustomMessgeBox("Error in sending test mail.", "Error", CustomMessageBox.CustomMessageBoxButtons.OK);
                                string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                                LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                                FileStream fs = File.Open(LogPath, FileMode.Append);
                                StreamWriter writeLog = new StreamWriter(fs);
                                writeLog.WriteLine("Error in sending test mail: " + mailman.LastErrorText);
                                writeLog.Close();
                                fs.Close();

                            }

                            // Reached on both outcomes; an exception thrown earlier skips it.
                            mailman.CloseSmtpConnection();
                        }
                        finally
                        {
                            if (email != null)
                            {
                                email.Dispose();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from either branch end here and are logged without a message box.
                string LogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                LogPath = LogPath + "\\EL-USB-RT\\Error.log";
                FileStream fs = File.Open(LogPath, FileMode.Append);
                StreamWriter writeLog = new StreamWriter(fs);
                writeLog.WriteLine("Error in sending test mail: " + ex.Message);
                writeLog.Close();
                fs.Close();
                this.buttonTestEmail.Enabled = true;
            }
            finally
            {
                this.buttonTestEmail.Enabled = true;
            }
        }

        /// <summary>
        /// Wired to CheckedChanged, so it also runs when the Load handler turns the box on from the
        /// stored setting, and the boxes then match it.
        /// </summary>
        private void chkUseInternalSMTPServer_CheckedChanged(object sender, EventArgs e)
        {
            // Writes IsInternalSmtp at once, so each toggle is stored even if the form is then
            // cancelled.
            RegistrySettings objRegistry = new RegistrySettings();

            string useSmtp = chkUseInternalSMTPServer.Checked ? "1" : "0";
            object useSmtp1 = useSmtp as object;
            objRegistry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "IsInternalSmtp", useSmtp1);

            // Server boxes, their labels, SSL and the import button are enabled only while the box
            // is unticked; the recipient list and message stay usable in both modes.
            this.textBox_Server.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.textBox_Port.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.textBox_userName.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.textBoxPassword.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.textBoxFrom.Enabled = !this.chkUseInternalSMTPServer.Checked;

            this.label_SmtpServer.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.label_Port.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.label_UserName.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.label_Password.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.label11.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.checkBox_SSL.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.lblSMTPNote.Enabled = !this.chkUseInternalSMTPServer.Checked;
            this.btnImport.Enabled = !this.chkUseInternalSMTPServer.Checked;

        }

        /// <summary>
        /// The import dialog returns one comma-separated string: server, From address, then
        /// optionally port and an SSL flag.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            ImportSMTPSettings ISS = new ImportSMTPSettings();
            ISS.ShowDialog();
            string output = ISS.ServerInfoRetrieve;

            if (output != null)
            {
                // Credentials are blanked whenever the dialog returns a value; the import string
                // holds none.
                this.textBox_userName.Text = "";
                this.textBoxPassword.Text = "";
                string[] arr = output.Split(',');
                if (arr.Length >= 2)
                {
                    this.textBox_Server.Text = arr[0];
                    this.textBoxFrom.Text = arr[1];

                    if (arr.Length >= 4)
                    {
                        this.textBox_Port.Text = arr[2];
                        // Only the exact text "True" ticks SSL.
                        if (arr[3] == "True")
                        {
                            this.checkBox_SSL.Checked = true;
                        }
                        else
                        {
                            this.checkBox_SSL.Checked = false;
                        }
                    }
                    else
                    {
                        // With only server and From, the port is set to 25 and SSL is cleared.
                        this.checkBox_SSL.Checked = false;
                        this.textBox_Port.Text = "25";
                    }
                }


            }
            // Returns focus to this form after the modal dialog.
            this.Focus();

        }

        private void listBox_MailId_KeyDown(object sender, KeyEventArgs e)
        {

            // Keys do nothing unless an item is selected.
            if (listBox_MailId.SelectedItem != null)
            {
                if (e.KeyCode.Equals(Keys.Back))
                {
                    // The text is copied before the item is removed, so editing it and pressing
                    // Add puts the address back.
                    this.textBox_emailId.Text = listBox_MailId.SelectedItem.ToString();
                    listBox_MailId.Items.Remove(listBox_MailId.SelectedItem);
                }

                if (e.KeyCode.Equals(Keys.Delete))
                {

                    // Delete removes the item without copying it anywhere.
                    listBox_MailId.Items.Remove(listBox_MailId.SelectedItem);
                }
            }


        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // A click with nothing selected does nothing.
            if (listBox_MailId.SelectedItem != null)
            {
                listBox_MailId.Items.Remove(listBox_MailId.SelectedItem);
            }
        }

        /// <summary>
        /// Only one of the two panels is visible at a time; the settings control raises the event
        /// that picks which.
        /// </summary>
        private void settingUserControl1_EmailSettingSelectionEvent()
        {
            this.pnlEmailSettings.Visible = true;
            this.pnlMessageSettings.Visible = false;
        }

        private void settingUserControl1_MessageSettingSelectionEvent()
        {
            this.pnlEmailSettings.Visible = false;
            this.pnlMessageSettings.Visible = true;
        }

        /// <summary>
        /// Unlike ClearAllControls, this keeps the form open and writes nothing; SSL, SMTP mode and
        /// interval keep their values.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            this.textBox_emailId.Text = "";
            this.textBox_MsgBody.Text = "";

            this.textBox_Port.Text = "";
            this.textBox_Server.Text = "";
            this.textBox_userName.Text = "";

            this.textBoxFrom.Text = "";
            this.textBoxPassword.Text = "";
            this.listBox_MailId.Items.Clear();
        }

        /// <summary>
        /// Prefills the Wizard with the current values; only the first recipient is passed.
        /// </summary>
        private void btnShowWizard_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            wizard = new Wizard();
            wizard.AccountName = this.textBox_userName.Text;
            wizard.Password = this.textBoxPassword.Text;
            wizard.ServerName = this.textBox_Server.Text;
            wizard.PortNumber = textBox_Port.Text;
            wizard.FromAddress = textBoxFrom.Text;
            wizard.SSL = this.checkBox_SSL.Checked;
            wizard.Message = this.textBox_MsgBody.Text;
            if (this.listBox_MailId.Items.Count > 0)
                wizard.MailTo = this.listBox_MailId.Items[0].ToString();

            wizard.ShowDialog();

            // A null result leaves the server boxes as they were.
            string SMTPSettings = wizard.GetSMTPSettings;
            if (SMTPSettings != null)
            {
                // Eight fields separated by '|': user name, password, server, port, SSL flag ("1"
                // ticks it), From, message, interval in minutes. Indexes 0 to 7 are read, so the
                // string must hold at least eight fields.
                string[] arr1 = SMTPSettings.Split(new char[] { '|' });
                this.textBox_userName.Text = arr1[0];
                this.textBoxPassword.Text = arr1[1];
                this.textBox_Server.Text = arr1[2];
                this.textBox_Port.Text = arr1[3];
                if (arr1[4] == "1")
                    this.checkBox_SSL.Checked = true;
                else
                    this.checkBox_SSL.Checked = false;
                this.textBoxFrom.Text = arr1[5];
                this.textBox_MsgBody.Text = arr1[6];
                // Converted to int and then to decimal; a value outside the control's range throws
                // from the Value setter.
                this.numericUpDown_TimeInterval.Value = (decimal)Convert.ToInt32(arr1[7]);
            }
            // A returned list replaces the current recipients entirely, with its items copied in
            // order.
            ListBox EmailSendTo = wizard.GetEmailSendTo;
            if (EmailSendTo != null)
            {
                this.listBox_MailId.Items.Clear();
                for (int count = 0; count < EmailSendTo.Items.Count; count++)
                {
                    this.listBox_MailId.Items.Add(EmailSendTo.Items[count]);
                }
            }
        }
    }
}
