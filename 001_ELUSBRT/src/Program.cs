/*
 * Starts the application only when six library files sit beside the executable, and lets just one
 * instance run at a time. A named mutex decides this: the first process to take it builds the main
 * window and runs the message loop. A later process finds the mutex held and brings the window
 * titled "OM-EL-USB-RT" forward instead. A shutdown handler is hooked up before the loop starts.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Win32APIs;

namespace ELUSBRT
{
    static class Program
    {
        /// <summary>
        /// Held in a static field so the named mutex stays referenced for the whole run of the
        /// message loop.
        /// </summary>
        private static Mutex singleInstance;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A missing file ends Main before the mutex is created, so no instance lock is taken.
            if (!CheckRequiredFiles())
                return;

            //support only one instance
            singleInstance = new Mutex(false, "OM-EL-USB-RT");
            // Waits only one millisecond; false means another process already owns the mutex.
            if (singleInstance.WaitOne(1, true))
            {
                // Builds the main window through the public parameterless constructor that
                // reflection finds.
                System.Reflection.ConstructorInfo cons = typeof(ELUSBRT).GetConstructor(System.Type.EmptyTypes);
                var form = (Form) cons.Invoke(null);

                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                Application.Run(form);
            }
            else
            {
                //show the existing instance
                WindowsHelper.ActivateWindow("OM-EL-USB-RT");
            }
        }

        /// <summary>
        /// Checks each file in a fixed order and stops at the first missing one, naming it in a
        /// message box and returning false; an exception also yields false but shows no message.
        /// </summary>
        private static bool CheckRequiredFiles()
        {
            try
            {
                string startupPath = Application.StartupPath;
                //email plugin
                string reqFile = startupPath + "\\Plugins\\ELUSBRTEmailPlugin.dll";
                // Only this plugin lives in the Plugins subfolder; the other five are checked
                // directly in the startup folder.
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : ELUSBRTEmailPlugin.dll", "OM-EL-USB-RT");
                    return false;
                }

                //export to excel plugin
                reqFile = startupPath + "\\ELUSBRTExportToExcel.dll";
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : ELUSBRTExportToExcel.dll", "OM-EL-USB-RT");
                    return false;
                }

                //CyvoNor.dll
                reqFile = startupPath + "\\CyvoNor.dll";
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : CyvoNor.dll", "OM-EL-USB-RT");
                    return false;
                }

                //ELUSBRTLib.dll
                reqFile = startupPath + "\\ELUSBRTLib.dll";
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : ELUSBRTLib.dll", "OM-EL-USB-RT");
                    return false;
                }

                //ELUSBRTPluginManager.dll
                reqFile = startupPath + "\\ELUSBRTPluginManager.dll";
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : ELUSBRTPluginManager.dll", "OM-EL-USB-RT");
                    return false;
                }

                //DnsLookup.dll
                reqFile = startupPath + "\\DnsLookup.dll";
                if (!File.Exists(reqFile))
                {
                    MessageBox.Show("Required file not found : DnsLookup.dll", "OM-EL-USB-RT");
                    return false;
                }

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shows a message box with the handler's own name when the application exits.
        /// </summary>
        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            MessageBox.Show("Application_ApplicationExit");
        }

    }

}
