namespace EmailPlugin
{
      partial class ImportSMTPSettings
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

            #region Windows Form Designer generated code

            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSMTPSettings));
                  this.groupBox1 = new System.Windows.Forms.Panel();
                  this.lblSetting = new System.Windows.Forms.Label();
                  this.comboBoxProfileIdentity = new System.Windows.Forms.ComboBox();
                  this.label1 = new System.Windows.Forms.Label();
                  this.chkBoxSSL = new System.Windows.Forms.CheckBox();
                  this.txtBoxFromAddress = new System.Windows.Forms.TextBox();
                  this.lblFromAddress = new System.Windows.Forms.Label();
                  this.txtBoxPortNo = new System.Windows.Forms.TextBox();
                  this.lblPortNo = new System.Windows.Forms.Label();
                  this.comboBoxServerName = new System.Windows.Forms.ComboBox();
                  this.lblServerName = new System.Windows.Forms.Label();
                  this.comboBoxEmailClient = new System.Windows.Forms.ComboBox();
                  this.lblEmailClient = new System.Windows.Forms.Label();
                  this.btnImport = new System.Windows.Forms.Button();
                  this.btnCancel = new System.Windows.Forms.Button();
                  this.groupBox1.SuspendLayout();
                  this.SuspendLayout();
                  // 
                  // groupBox1
                  // 
                  this.groupBox1.BackColor = System.Drawing.Color.Transparent;
                  this.groupBox1.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.imp_tealBG;
                  this.groupBox1.Controls.Add(this.lblSetting);
                  this.groupBox1.Controls.Add(this.comboBoxProfileIdentity);
                  this.groupBox1.Controls.Add(this.label1);
                  this.groupBox1.Controls.Add(this.chkBoxSSL);
                  this.groupBox1.Controls.Add(this.txtBoxFromAddress);
                  this.groupBox1.Controls.Add(this.lblFromAddress);
                  this.groupBox1.Controls.Add(this.txtBoxPortNo);
                  this.groupBox1.Controls.Add(this.lblPortNo);
                  this.groupBox1.Controls.Add(this.comboBoxServerName);
                  this.groupBox1.Controls.Add(this.lblServerName);
                  this.groupBox1.Controls.Add(this.comboBoxEmailClient);
                  this.groupBox1.Controls.Add(this.lblEmailClient);
                  resources.ApplyResources(this.groupBox1, "groupBox1");
                  this.groupBox1.Name = "groupBox1";
                  // 
                  // lblSetting
                  // 
                  this.lblSetting.Image = global::ELUSBRTEmailPlugin.ImageResource.txtSMTP;
                  resources.ApplyResources(this.lblSetting, "lblSetting");
                  this.lblSetting.Name = "lblSetting";
                  // 
                  // comboBoxProfileIdentity
                  // 
                  resources.ApplyResources(this.comboBoxProfileIdentity, "comboBoxProfileIdentity");
                  this.comboBoxProfileIdentity.FormattingEnabled = true;
                  this.comboBoxProfileIdentity.Items.AddRange(new object[] {
            resources.GetString("comboBoxProfileIdentity.Items")});
                  this.comboBoxProfileIdentity.Name = "comboBoxProfileIdentity";
                  this.comboBoxProfileIdentity.SelectedIndexChanged += new System.EventHandler(this.comboBoxProfileIdentity_SelectedIndexChanged);
                  // 
                  // label1
                  // 
                  resources.ApplyResources(this.label1, "label1");
                  this.label1.Name = "label1";
                  // 
                  // chkBoxSSL
                  // 
                  resources.ApplyResources(this.chkBoxSSL, "chkBoxSSL");
                  this.chkBoxSSL.Name = "chkBoxSSL";
                  this.chkBoxSSL.UseVisualStyleBackColor = true;
                  // 
                  // txtBoxFromAddress
                  // 
                  resources.ApplyResources(this.txtBoxFromAddress, "txtBoxFromAddress");
                  this.txtBoxFromAddress.Name = "txtBoxFromAddress";
                  // 
                  // lblFromAddress
                  // 
                  resources.ApplyResources(this.lblFromAddress, "lblFromAddress");
                  this.lblFromAddress.Name = "lblFromAddress";
                  // 
                  // txtBoxPortNo
                  // 
                  resources.ApplyResources(this.txtBoxPortNo, "txtBoxPortNo");
                  this.txtBoxPortNo.Name = "txtBoxPortNo";
                  // 
                  // lblPortNo
                  // 
                  resources.ApplyResources(this.lblPortNo, "lblPortNo");
                  this.lblPortNo.Name = "lblPortNo";
                  // 
                  // comboBoxServerName
                  // 
                  resources.ApplyResources(this.comboBoxServerName, "comboBoxServerName");
                  this.comboBoxServerName.FormattingEnabled = true;
                  this.comboBoxServerName.Name = "comboBoxServerName";
                  this.comboBoxServerName.SelectedIndexChanged += new System.EventHandler(this.comboBoxServerName_SelectedIndexChanged);
                  // 
                  // lblServerName
                  // 
                  resources.ApplyResources(this.lblServerName, "lblServerName");
                  this.lblServerName.Name = "lblServerName";
                  // 
                  // comboBoxEmailClient
                  // 
                  this.comboBoxEmailClient.FormattingEnabled = true;
                  this.comboBoxEmailClient.Items.AddRange(new object[] {
            resources.GetString("comboBoxEmailClient.Items"),
            resources.GetString("comboBoxEmailClient.Items1"),
            resources.GetString("comboBoxEmailClient.Items2")});
                  resources.ApplyResources(this.comboBoxEmailClient, "comboBoxEmailClient");
                  this.comboBoxEmailClient.Name = "comboBoxEmailClient";
                  this.comboBoxEmailClient.SelectedIndexChanged += new System.EventHandler(this.comboBoxEmailClient_SelectedIndexChanged);
                  // 
                  // lblEmailClient
                  // 
                  resources.ApplyResources(this.lblEmailClient, "lblEmailClient");
                  this.lblEmailClient.Name = "lblEmailClient";
                  // 
                  // btnImport
                  // 
                  this.btnImport.BackColor = System.Drawing.Color.Transparent;
                  this.btnImport.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btnImport;
                  this.btnImport.FlatAppearance.BorderSize = 0;
                  this.btnImport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
                  this.btnImport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
                  resources.ApplyResources(this.btnImport, "btnImport");
                  this.btnImport.Name = "btnImport";
                  this.btnImport.UseVisualStyleBackColor = false;
                  this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
                  // 
                  // btnCancel
                  // 
                  this.btnCancel.BackColor = System.Drawing.Color.Transparent;
                  this.btnCancel.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.btnCancel;
                  this.btnCancel.FlatAppearance.BorderSize = 0;
                  this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
                  this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
                  resources.ApplyResources(this.btnCancel, "btnCancel");
                  this.btnCancel.Name = "btnCancel";
                  this.btnCancel.UseVisualStyleBackColor = false;
                  this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
                  // 
                  // $this
                  // 
                  resources.ApplyResources(this, "$this");
                  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                  this.BackgroundImage = global::ELUSBRTEmailPlugin.ImageResource.bg;
                  this.Controls.Add(this.btnCancel);
                  this.Controls.Add(this.btnImport);
                  this.Controls.Add(this.groupBox1);
                  this.DoubleBuffered = true;
                  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                  this.MaximizeBox = false;
                  this.MinimizeBox = false;
                  this.Name = "ImportSMTPSettings";
                  this.Load += new System.EventHandler(this.ImportSMTPSettings_Load);
                  this.groupBox1.ResumeLayout(false);
                  this.groupBox1.PerformLayout();
                  this.ResumeLayout(false);

            }

            #endregion

            private System.Windows.Forms.Panel groupBox1;
            private System.Windows.Forms.Label lblServerName;
            private System.Windows.Forms.ComboBox comboBoxEmailClient;
            private System.Windows.Forms.Label lblEmailClient;
            private System.Windows.Forms.TextBox txtBoxPortNo;
            private System.Windows.Forms.Label lblPortNo;
            private System.Windows.Forms.ComboBox comboBoxServerName;
            private System.Windows.Forms.CheckBox chkBoxSSL;
            private System.Windows.Forms.TextBox txtBoxFromAddress;
            private System.Windows.Forms.Label lblFromAddress;
            private System.Windows.Forms.Button btnImport;
            private System.Windows.Forms.Button btnCancel;
            private System.Windows.Forms.ComboBox comboBoxProfileIdentity;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.Label lblSetting;
      }
}
