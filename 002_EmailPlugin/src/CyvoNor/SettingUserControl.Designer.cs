namespace CyvoNor
{
    partial class SettingUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMessage = new System.Windows.Forms.Panel();
            this.pnlEmail = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlMessage
            // 
            this.pnlMessage.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.msgSettingsTab_brwn;
            this.pnlMessage.Location = new System.Drawing.Point(105, 0);
            this.pnlMessage.Name = "pnlMessage";
            this.pnlMessage.Size = new System.Drawing.Size(124, 26);
            this.pnlMessage.TabIndex = 1;
            this.pnlMessage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlMessage_MouseClick);
            // 
            // pnlEmail
            // 
            this.pnlEmail.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.emailSettingsTab_blue;
            this.pnlEmail.Location = new System.Drawing.Point(0, 0);
            this.pnlEmail.Name = "pnlEmail";
            this.pnlEmail.Size = new System.Drawing.Size(102, 26);
            this.pnlEmail.TabIndex = 0;
            this.pnlEmail.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlEmail_MouseClick);
            // 
            // SettingUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlMessage);
            this.Controls.Add(this.pnlEmail);
            this.DoubleBuffered = true;
            this.Name = "SettingUserControl";
            this.Size = new System.Drawing.Size(236, 26);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlEmail;
        public System.Windows.Forms.Panel pnlMessage;
    }
}
