// Stand-in for ELUSBRTLib.dll, the library of the USB temperature and humidity sensor, which is a
// device and is not rebuilt here (see README). It has only the members the program calls. The
// "device" is a text file of readings, one "temperature,humidity" line each (°C, %RH), named by
// the environment variable ELUSBRT_READINGS_FILE: the device is connected while that file exists
// and disconnected when it goes.
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ELUSBRTLib
{
    /// <summary>
    /// The stand-in's settings, from the environment.
    /// </summary>
    public static class DeviceSettings
    {
        /// <summary>
        /// The readings file (ELUSBRT_READINGS_FILE), or null.
        /// </summary>
        public static string ReadingsFile
        {
            get { return Environment.GetEnvironmentVariable("ELUSBRT_READINGS_FILE"); }
        }

        /// <summary>
        /// Milliseconds between two readings: one second, or ELUSBRT_SAMPLE_MS.
        /// </summary>
        public static int SampleInterval
        {
            get
            {
                int nInterval;
                return int.TryParse(Environment.GetEnvironmentVariable("ELUSBRT_SAMPLE_MS"), out nInterval) ? nInterval : 1000;
            }
        }
    }
}

namespace EL_USB_RT_USBLib
{
    /// <summary>
    /// The sensor. Connect and disconnect are raised on the thread of the window registered with
    /// RegisterWindowsHandle, as the device's window messages would be.
    /// </summary>
    public class USBHidComponent : Component
    {
        public event EventHandler OnELUSBRTDeviceConnected;
        public event EventHandler OnELUSBRTDeviceDisconnected;

        private System.Windows.Forms.Timer m_DeviceWatch;
        private bool m_bConnected;
        private int m_nLinesRead;

        public USBHidComponent(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Starts watching for the device, on the registering window's thread.
        /// </summary>
        public void RegisterWindowsHandle(IntPtr handle)
        {
            m_DeviceWatch = new System.Windows.Forms.Timer();
            m_DeviceWatch.Interval = 200;
            m_DeviceWatch.Tick += new EventHandler(DeviceWatch_Tick);
            m_DeviceWatch.Start();
        }

        public void UnRegisterWindowsHandle()
        {
            if (m_DeviceWatch != null)
                m_DeviceWatch.Dispose();
            m_DeviceWatch = null;
        }

        /// <summary>
        /// The device's window messages: the stand-in sends none, as its watch runs on the
        /// window's thread.
        /// </summary>
        public void ProcessMessages(ref Message m)
        {
        }

        private void DeviceWatch_Tick(object sender, EventArgs e)
        {
            string strFile = ELUSBRTLib.DeviceSettings.ReadingsFile;
            bool bConnected = strFile != null && File.Exists(strFile);
            if (bConnected == m_bConnected)
                return;
            m_bConnected = bConnected;
            m_nLinesRead = 0;
            EventHandler handler = bConnected ? OnELUSBRTDeviceConnected : OnELUSBRTDeviceDisconnected;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void StartReadingFromDevice()
        {
        }

        public void StopReadingFromDevice()
        {
        }

        /// <summary>
        /// Waits one sample interval, then gives the next reading not yet given, else the last one
        /// again. Without readings the values are left as they are.
        /// </summary>
        public void GetDataFromDevice(ref double temperature, ref byte humidity)
        {
            Thread.Sleep(ELUSBRTLib.DeviceSettings.SampleInterval);
            string[] lines;
            try
            {
                lines = File.ReadAllLines(ELUSBRTLib.DeviceSettings.ReadingsFile);
            }
            catch (Exception)
            {
                return;
            }
            int nCount = 0;
            foreach (string line in lines)
            {
                if (line.Trim().Length > 0)
                    lines[nCount++] = line;
            }
            if (nCount == 0)
                return;
            string[] fields = lines[Math.Min(m_nLinesRead, nCount - 1)].Split(',');
            temperature = double.Parse(fields[0], System.Globalization.CultureInfo.InvariantCulture);
            humidity = byte.Parse(fields[1].Trim());
            if (m_nLinesRead < nCount)
                m_nLinesRead++;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                UnRegisterWindowsHandle();
            base.Dispose(disposing);
        }
    }
}
