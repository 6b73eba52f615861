/*
 * Turns alarm notifications into throttled alert emails. The constructor loads settings and
 * subscribes AlarmNotification to the base class's alarm event. Each notification checks high and
 * low temperature and high and low humidity against the last send time for that condition, builds
 * one message body and hands it to AlertMail.SendMail on a background thread. Last send times sit
 * in static fields shared by every instance and are also written to the registry, where
 * GetSettings reloads them with the interval, so throttling carries over across restarts.
 */
using System;
using ELUSBRTPluginManager;
using Microsoft.Win32;
using System.Resources;
using Chilkat;

namespace EmailPlugin
{
    /// <summary>
    /// Registers the plugin under the same GUID that names its registry settings key, together with
    /// a display name and the configurator type.
    /// </summary>
    [PluginConfiguratorAttribute("{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Email Plugin", typeof(EmailConfigurator))]
    public class EmailPlugin : PluginBase
    {
        /// <summary>
        /// Boxed time of the last alert for each condition, or null when none has been sent. Null
        /// makes calculateTimeSpan return the full interval, so the first alert always goes out.
        /// </summary>
        static object lastEmailHighTemp, lastEmailLowTemp, lastEmailHighRh, lastEmailLowRh;
        /// <summary>
        /// Minimum minutes between alerts for one condition. GetSettings replaces zero or a
        /// negative value with 15, which also covers a missing setting on first load.
        /// </summary>
        int Duration;
        AlertMail alertMail;
        RegistrySettings registry;
        ResourceManager r_Manager;
        /// <summary>
        /// Matches SendMail's signature so that it can be started with BeginInvoke.
        /// </summary>
        private delegate Boolean SendMailDelegate(string strMessage);

        public EmailPlugin()
        {
            try
            {
                r_Manager = new ResourceManager(Type.GetType("EmailPlugin.EmailPlugin"));
                alertMail = new AlertMail();
                registry = new RegistrySettings();
                // Stored send times load before the subscription, so the first alarm after a
                // restart is throttled against the previous run's sends. If any step here throws,
                // the later steps are skipped, the subscription among them.
                GetSettings();

                base.EventAlarmNotification += new AlarmNotificationEventHandler(AlarmNotification);
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns whole minutes since lastMailTime and re-reads settings first. Callers read
        /// Duration and the last time before this call refreshes them, so a changed interval takes
        /// effect from the next comparison.
        /// </summary>
        private int calculateTimeSpan(object lastMailTime, DateTime currentTime)
        {
            GetSettings(); // to get the updated duration time
            try
            {
                if (lastMailTime == null)
                {
                    return Duration;
                }
                // Takes both times as they are, from the same clock, and truncates
                // to whole minutes, so 14 minutes 59 seconds gives 14. A stored time that cannot
                // be converted gives 0, which holds off the alert until the interval is at most 0,
                // and GetSettings never lets that happen.
                TimeSpan Tsp = currentTime.Subtract(Convert.ToDateTime(lastMailTime));

                int val = (int)Tsp.TotalMinutes;
                return val;

            }
            catch (Exception)
            {
                return 0;
            }
        }
        
        protected void AlarmNotification(object sender, ELUSBNotificationEventArgs e)
        {
            try
            {

                bool sendmail_flag = false;
                string strMessageBody = "";
                string unit = "" ;

                unit = e.IsCelcius ? "Celsius" : "Fahrenheit";

                float tempValue = 0.0f;

                if (e.IsCelcius)
                {
                    tempValue = e.Temperature;

                }
                else
                {
                    // Converts a Celsius reading to Fahrenheit, so 25 gives 77; the incoming
                    // Temperature is treated as Celsius either way.
                    tempValue = (((e.Temperature * 9) / 5) + 32);
                }


               
                switch (e.TemperatureType)
                {
                    case ELUSBDataType.HighIsNear:
                        // With Duration 15, a last send at 10:00 and a measurement at 10:14:59
                        // give 14, so nothing is sent; at 10:15 the span is 15 and the alert goes
                        // out.
                        if (Duration <= calculateTimeSpan(lastEmailHighTemp, e.MeasurementDateTime))
                        {
                            sendmail_flag = true;
                            // The body shows the local clock at handling time, while throttling
                            // uses the measurement time.
                            strMessageBody = string.Format("Temperature reached {0} {1} at {2} {3}", tempValue, unit, DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailHighTemp = e.MeasurementDateTime;
                            // The stored time lets GetSettings, and any later run, keep the same
                            // throttle.
                            registry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighTempSendTime", lastEmailHighTemp);

                        }
                        break;
                    case ELUSBDataType.LowIsNear:
                        if (Duration <= calculateTimeSpan(lastEmailLowTemp, e.MeasurementDateTime))
                        {
                            sendmail_flag = true;
                            strMessageBody = string.Format("Temperature reached {0} {1} at {2} {3}", tempValue, unit, DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailLowTemp = e.MeasurementDateTime;
                            registry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowTempSendTime", lastEmailLowTemp);
                        }
                        break;
                    case ELUSBDataType.None:
                        break;
                }


                // Humidity text is appended, so one email can report both a temperature alert and
                // a humidity alert.
                switch (e.RHType)
                {
                    case ELUSBDataType.HighIsNear:
                        if (Duration <= calculateTimeSpan(lastEmailHighRh, e.MeasurementDateTime))
                        {
                            sendmail_flag = true;
                            strMessageBody += string.Format("Humidity reached {0} %RH at {1} {2}", e.RH, DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailHighRh = e.MeasurementDateTime;
                            registry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighRHSendTime", lastEmailHighRh);

                        }
                        break;
                    case ELUSBDataType.LowIsNear:
                        if (Duration <= calculateTimeSpan(lastEmailLowRh, e.MeasurementDateTime))
                        {
                            sendmail_flag = true;
                            strMessageBody += string.Format("Humidity reached {0} %RH at {1} {2}", e.RH, DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailLowRh = e.MeasurementDateTime;
                            registry.SetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowRHSendTime", lastEmailLowRh);
                        }
                        break;
                    case ELUSBDataType.None:
                        break;
                }
                if (sendmail_flag)
                {
                    SendMailDelegate sendMailDel = new SendMailDelegate(alertMail.SendMail);
                    // Runs SendMail on a thread-pool thread and returns at once. Its result is
                    // never collected, so failures show only in the error log.
                    sendMailDel.BeginInvoke(strMessageBody, null, null);
                }

            }
            catch (Exception)
            {
            }
        
        }

        /// <summary>
        /// Reloads the four last send times and the interval from the registry. A missing value
        /// keeps the current field, and a conversion error skips the remaining reads without any
        /// report.
        /// </summary>
        private void GetSettings()
        {
            try
            {
                object HighTempTimeOut = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighTempSendTime");
                object LowTempTimeOut = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowTempSendTime");
                object HighRhTimeOut = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighRHSendTime");
                object LowRhTimeOut = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowRHSendTime");

                if (HighTempTimeOut != null)
                {
                    lastEmailHighTemp = Convert.ToDateTime(HighTempTimeOut);
                }
                if (LowTempTimeOut != null)
                {
                    lastEmailLowTemp = Convert.ToDateTime(LowTempTimeOut);
                }
                if (HighRhTimeOut != null)
                {
                    lastEmailHighRh = Convert.ToDateTime(HighRhTimeOut);
                }

                if (LowRhTimeOut != null)
                {
                    lastEmailLowRh = Convert.ToDateTime(LowRhTimeOut);
                }

                object objDuration = registry.GetRegistryValue("SOFTWARE\\Lansano Electronics Ltd.\\OM-EL-USB-RT\\Plugin Setting\\{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "TimeInterval");
                if (objDuration != null)
                {
                    Duration = Convert.ToInt32(objDuration);
                }
                if (Duration <= 0)
                {
                    Duration = 15;

                }
            }
            catch (Exception)
            {
            }

        }

        
    }
}
