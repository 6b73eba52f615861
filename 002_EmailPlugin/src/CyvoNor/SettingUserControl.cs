#region Using Directives

using System;
using System.Windows.Forms;
using ELUSBRTEmailPlugin;

#endregion

namespace CyvoNor
{
    /// <summary>
    /// It's the User control for Email Plugin's settings.
    /// </summary>
    public partial class SettingUserControl : UserControl
    {

        # region Events and Delegate

        public delegate void OnEmailSettingSelected();
        /// <summary>
        /// It's event for Email setting selection.
        /// </summary>
        public event OnEmailSettingSelected EmailSettingSelectionEvent;

        public delegate void OnMessageSettingSelected();
        /// <summary>
        /// It's event for Message setting selection.
        /// </summary>
        public event OnMessageSettingSelected MessageSettingSelectionEvent;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SettingUserControl()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// It's MouseCLick event for Email setting.
        /// </summary>
        /// <param name="sender">object sender.</param>
        /// <param name="e">EventArgs e.</param>
        private void pnlEmail_MouseClick(object sender, MouseEventArgs e)
        {
            // The selected tab shows a blue image and the other a brown one, so both panels are
            // reset on every click.
            pnlEmail.BackgroundImage = ImageResource.emailSettingsTab_blue;
            pnlMessage.BackgroundImage = ImageResource.msgSettingsTab_brwn;
            // Raised after the images are swapped; a handler must be attached, because the event
            // is called directly and would throw with none.
            EmailSettingSelectionEvent();
        }

        /// <summary>
        /// It's MouseCLick event for Message setting.
        /// </summary>
        /// <param name="sender">object sender.</param>
        /// <param name="e">EventArgs e.</param>
        private void pnlMessage_MouseClick(object sender, MouseEventArgs e)
        {
            // The same blue-selected, brown-unselected rule, using a different pair of image
            // resources for this tab.
            pnlEmail.BackgroundImage = ImageResource.tab_brownEmailSetting1;
            pnlMessage.BackgroundImage = ImageResource.tab_blue_msgSettings;
            // A handler must be attached before the user can click, for the same reason as the
            // email tab.
            MessageSettingSelectionEvent();
        }

        #endregion
    }
}
