using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ELUSBRT
{
    /// <summary>
    /// About dialog: the program's name and version, and OK.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Label labelProduct = new Label();
            labelProduct.Name = "labelProduct";
            labelProduct.Text = "OM-EL-USB-RT - Real time Temperature\\Humidity monitor";
            labelProduct.Location = new Point(12, 15);
            labelProduct.Size = new Size(330, 20);

            Label labelVersion = new Label();
            labelVersion.Name = "labelVersion";
            labelVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            labelVersion.Location = new Point(12, 40);
            labelVersion.Size = new Size(330, 20);

            Button buttonOK = new Button();
            buttonOK.Name = "buttonOK";
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(267, 70);

            Controls.AddRange(new Control[] { labelProduct, labelVersion, buttonOK });
            AcceptButton = buttonOK;
            ClientSize = new Size(354, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About OM-EL-USB-RT";
        }
    }
}
