using System;
using System.Windows.Forms;

namespace ELUSBRTPluginManager
{
    /// <summary>
    /// Kind of a reading sent to the plug-ins. The program names the values DataType_*, the
    /// plug-ins High, Low and None: each pair is one value.
    /// </summary>
    public enum ELUSBDataType
    {
        DataType_Normal = 0,
        None = DataType_Normal,
        DataType_HighAlarm = 1,
        High = DataType_HighAlarm,
        DataType_LowAlarm = 2,
        Low = DataType_LowAlarm,
        Threshold = 3
    }

    /// <summary>
    /// One reading of the device.
    /// </summary>
    public class ELUSBDataEventArgs : EventArgs
    {
        public float Temperature;
        public float RH;
        public bool IsCelsius;
        public DateTime MeasurementDateTime;
    }

    /// <summary>
    /// A reading outside its alarm levels.
    /// </summary>
    public class ELUSBNotificationEventArgs : EventArgs
    {
        public float Temperature;
        public float RH;
        public float DewPoint;
        public bool IsCelcius;
        public DateTime MeasurementDateTime;
        public ELUSBDataType TemperatureType;
        public ELUSBDataType RHType;
        public ELUSBDataType DewPointType;
        public ELUSBDataType DewPointThresholdType;
        public float DewThresholdValue;
    }

    /// <summary>
    /// The daily activity log mail: its text and the log file it carries.
    /// </summary>
    public class ELUSBRTDailyActivityMailNotification : EventArgs
    {
        public string MessageBody;
        public string DailyActivityLogFile;
    }

    public delegate void AlarmNotificationEventHandler(object sender, ELUSBNotificationEventArgs e);
    public delegate void DailyActivityLogEventHandler(object sender, ELUSBRTDailyActivityMailNotification e);

    /// <summary>
    /// Base of every plug-in. The plug-in manager passes the program's calls on through the On*
    /// methods.
    /// </summary>
    public abstract class PluginBase
    {
        public event AlarmNotificationEventHandler EventAlarmNotification;
        public event DailyActivityLogEventHandler EventDailyActivityLog;

        public virtual void OnDeviceConnected() { }

        public virtual void OnDeviceDisconnected() { }

        public virtual void OnDeviceDataRecived(object sender, ELUSBDataEventArgs e) { }

        public virtual void OnAlarmNotification(object sender, ELUSBNotificationEventArgs e)
        {
            if (EventAlarmNotification != null)
                EventAlarmNotification(sender, e);
        }
    }

    /// <summary>
    /// Marks a plug-in class with its GUID, its name and its settings dialog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginConfiguratorAttribute : Attribute
    {
        public readonly Guid Guid;
        public readonly string Name;
        public readonly Type Configurator;

        public PluginConfiguratorAttribute(string guid, string name, Type configurator)
        {
            Guid = new Guid(guid);
            Name = name;
            Configurator = configurator;
        }
    }

    /// <summary>
    /// Base of a plug-in's settings dialog.
    /// </summary>
    public class PluginConfiguratorBase : Form
    {
    }
}
