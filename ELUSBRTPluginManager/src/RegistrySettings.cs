using System;
using Microsoft.Win32;

namespace ELUSBRTPluginManager
{
    /// <summary>
    /// Reads and writes values under HKEY_CURRENT_USER.
    /// </summary>
    public class RegistrySettings
    {
        /// <summary>
        /// The value, or null where the key or the value is absent. A multi-string reads back as
        /// a string[].
        /// </summary>
        public object GetRegistryValue(string key, string name)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(key))
            {
                return registryKey == null ? null : registryKey.GetValue(name);
            }
        }

        /// <summary>
        /// Stores the value, creating the key where needed. A string[] is stored as a
        /// multi-string.
        /// </summary>
        public void SetRegistryValue(string key, string name, object value)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(key))
            {
                registryKey.SetValue(name, value);
            }
        }
    }
}
