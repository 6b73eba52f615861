using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ELUSBRTPluginManager
{
    /// <summary>
    /// A loaded plug-in.
    /// </summary>
    public class Plugin
    {
        private PluginBase m_Instance;
        private PluginConfiguratorAttribute m_Attribute;

        public Plugin(PluginBase instance, PluginConfiguratorAttribute attribute)
        {
            m_Instance = instance;
            m_Attribute = attribute;
        }

        public PluginBase Instance
        {
            get { return m_Instance; }
        }

        public Guid PluginGuid
        {
            get { return m_Attribute.Guid; }
        }

        /// <summary>
        /// A new settings dialog at each call, so that its Load handler reads the stored settings
        /// each time it is shown.
        /// </summary>
        public PluginConfiguratorBase Configurator
        {
            get { return (PluginConfiguratorBase)Activator.CreateInstance(m_Attribute.Configurator); }
        }
    }

    /// <summary>
    /// Loads the plug-ins from the Plugins folder beside the program and passes the program's
    /// calls on to each.
    /// </summary>
    public class PluginManager
    {
        private List<Plugin> m_Plugins = new List<Plugin>();

        public PluginManager()
        {
            string strPluginDir = Path.Combine(Application.StartupPath, "Plugins");
            if (!Directory.Exists(strPluginDir))
                return;

            foreach (string strFile in Directory.GetFiles(strPluginDir, "*.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(strFile).GetExportedTypes())
                    {
                        object[] attributes = type.GetCustomAttributes(typeof(PluginConfiguratorAttribute), false);
                        if (type.IsSubclassOf(typeof(PluginBase)) && !type.IsAbstract && attributes.Length > 0)
                        {
                            m_Plugins.Add(new Plugin((PluginBase)Activator.CreateInstance(type), (PluginConfiguratorAttribute)attributes[0]));
                        }
                    }
                }
                catch (Exception)
                {
                    // A file that is not a plug-in assembly is passed over.
                }
            }
        }

        public List<Plugin> Plugins
        {
            get { return m_Plugins; }
        }

        public void DeviceConnected()
        {
            foreach (Plugin plugin in m_Plugins)
                plugin.Instance.OnDeviceConnected();
        }

        public void DeviceDisconnected()
        {
            foreach (Plugin plugin in m_Plugins)
                plugin.Instance.OnDeviceDisconnected();
        }

        public void DeviceDataRecived(object sender, ELUSBDataEventArgs e)
        {
            foreach (Plugin plugin in m_Plugins)
                plugin.Instance.OnDeviceDataRecived(sender, e);
        }

        public void AlarmNotification(object sender, ELUSBNotificationEventArgs e)
        {
            foreach (Plugin plugin in m_Plugins)
                plugin.Instance.OnAlarmNotification(sender, e);
        }
    }
}
