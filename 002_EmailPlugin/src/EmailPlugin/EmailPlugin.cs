/*
 * Turns alarm and daily-activity notifications from the host application into e-mails. The
 * constructor loads the last-send times and the interval from the registry, then subscribes
 * AlarmNotification and DailyActivityLogMailSend to the base class events. For each alarm, every
 * reading type that is high, low or at the dew threshold is checked against its own last-send
 * time. The sections that pass are joined into one message and handed to AlertMail.SendMail on a
 * background call. Last-send times live in static fields and are written back to the registry, so
 * the throttle spans every instance and carries over between runs.
 */
#region Using Directives.
using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.Resources;
using ELUSBRTPluginManager;
using Microsoft.Win32;
using ELUSBRTMessageBox;
#endregion


namespace EmailPlugin
{
    /// <summary>
    /// Registers the plugin's identifier, display name and configurator type; the same identifier
    /// string names the registry subkey that every setting below is read from and written to.
    /// </summary>
    [PluginConfiguratorAttribute("{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "Email Plugin", typeof(EmailConfigurator))]
    public class EmailPlugin : PluginBase
    {
        #region Enums and Delegate

        //Function to Call SendMail asynchronously.
        private delegate bool SendMailDelegate(string strMessage, string dailyActivityFile);
        #endregion

        #region Member Variables.

        /// <summary>
        /// Each field holds the DateTime of the last mail sent for one alarm kind, or null until
        /// one is known. They are static, so every instance in the process shares them, and each
        /// kind is throttled on its own.
        /// </summary>
        private static Object lastEmailHighTemp;
        private static Object lastEmailLowTemp;
        private static Object lastEmailHighRh;
        private static Object lastEmailLowRh;
        private static Object lastEmailHighDew;
        private static Object lastEmailLowDew;
        private static Object lastEmailThresholdDew;
        /// <summary>
        /// Minimum number of whole minutes between two mails of the same alarm kind; GetSettings
        /// forces it to 15 when unset or not positive.
        /// </summary>
        private int Duration;
        private AlertMail alertMail;
        private RegistrySettings registry;
        private ResourceManager r_Manager;

        #endregion

        #region Main Function

        /// <summary>
        /// Construct the Email plugin.
        /// </summary>
        public EmailPlugin()
        {
            // Order matters here: the log folder is created first, AlertMail and the registry
            // helper exist before GetSettings reads through them, and the handlers are subscribed
            // last so the throttle state is loaded before the first alarm. Any exception is
            // swallowed, and then the handlers after the failing step are never attached.
            try
            {
                r_Manager = new ResourceManager(Type.GetType("EmailPlugin.EmailPlugin"));
                //The plugin's error logs go to EL-USB-RT\Error.log, whose folder the program does not create.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EL-USB-RT"));
                //Create the instance for AlertMail Class.
                alertMail = new AlertMail();

                //Create the instance for RegistySettings Class.
                registry = new RegistrySettings();

                //Get the alert Emails setting.
                GetSettings();

                //Connects the AlarmNotification with EventAlarmNotification.
                EventAlarmNotification += new AlarmNotificationEventHandler(AlarmNotification);

                EventDailyActivityLog += new ELUSBRTPluginManager.DailyActivityLogEventHandler(DailyActivityLogMailSend);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        ///  It calculates the time between last mail sent and current time.
        /// </summary>
        /// <param name="lastMailTime">Last sent mail time.</param>
        /// <param name="currentTime">current time.</param>
        /// <returns>Return the Duration time in integer format.</returns>
        private int calculateTimeSpan(object lastMailTime, DateTime currentTime)
        {
            // Rereads the interval and all seven send times before every check, so a TimeInterval
            // changed in the registry applies at the next alarm.
            GetSettings();
            try
            {
                // With no previous send, returning Duration makes the caller's test Duration <=
                // Duration true, so the first alarm of each kind always mails.
                if (lastMailTime == null)
                {
                    return Duration;
                }
                TimeSpan MinDateStemp = currentTime.Subtract(Convert.ToDateTime(lastMailTime));
                // Counts whole minutes and drops seconds. Example: last send 10:00:00, measurement
                // 11:20:45 gives 0*1440 + 1*60 + 20 = 80, so a Duration of 15 passes. A
                // measurement earlier than the last send gives a negative count, which never
                // passes.
                int timeSpan = (MinDateStemp.Days * 24 * 60) + (MinDateStemp.Hours * 60) + MinDateStemp.Minutes;
                return timeSpan;
            }
            catch (Exception ex)
            {
                // Zero on a bad stored value; once Duration is positive this blocks the mail
                // rather than sending it.
                return 0;
            }
        }

        /// <summary>
        /// It receives the notification from USB-RT application.
        /// </summary>
        /// <param name="sender">object sender.</param>
        /// <param name="e">ELUSBNotificationEventArgs e.</param>
        protected void AlarmNotification(object sender, ELUSBNotificationEventArgs e)
        {
            try
            {
                // Set by any section that passes its throttle; it is the only thing that decides
                // whether a mail goes out.
                bool isEnoughTimeElapsed = false; ;
                string strMessage = "";
                // Unit word placed in the temperature and dew point lines.
                string notificationFlag = e.IsCelcius ? "Celsius" : "Fahrenheit";


                float dispTemp = 0.0F;
                if (e.IsCelcius)
                {
                    dispTemp = e.Temperature;
                }
                else
                {
                    // The event values are taken as Celsius and converted only for Fahrenheit
                    // display, for example 25 becomes 25 * 9 / 5 + 32 = 77.
                    dispTemp = (e.Temperature * 9F / 5F) + 32;
                }


                float dispDew = 0.0F;
                if (e.IsCelcius)
                {
                    dispDew = e.DewPoint;
                }
                else
                {
                    dispDew = (e.DewPoint * 9F / 5F) + 32;
                }


                // Temperature is the first section, so it assigns the message while the later
                // sections append to it. The text shows DateTime.Now, but the throttle and stored
                // time use MeasurementDateTime.
                switch (e.TemperatureType)
                {
                    case ELUSBDataType.High:
                        if (Duration <= calculateTimeSpan(lastEmailHighTemp, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            strMessage = string.Format("Temperature reached {0} {1} at {2} {3}", dispTemp, notificationFlag,
                            DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailHighTemp = e.MeasurementDateTime;
                            // Stores the send time so GetSettings can restore it after a restart;
                            // each kind has its own value name.
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighTempSendTime", lastEmailHighTemp);
                        }
                        break;
                    case ELUSBDataType.Low:
                        if (Duration <= calculateTimeSpan(lastEmailLowTemp, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            strMessage = string.Format("Temperature reached {0} {1} at {2} {3}", dispTemp, notificationFlag,
                            DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailLowTemp = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowTempSendTime", lastEmailLowTemp);
                        }
                        break;
                    case ELUSBDataType.None:
                        break;
                }

                // Humidity is printed as received, with no unit conversion.
                switch (e.RHType)
                {
                    case ELUSBDataType.High:
                        if (Duration <= calculateTimeSpan(lastEmailHighRh, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;

                            strMessage = strMessage + string.Format("Humidity reached {0} %RH at {1} {2}", e.RH,
                           DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailHighRh = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighRHSendTime", lastEmailHighRh);
                        }
                        break;
                    case ELUSBDataType.Low:
                        if (Duration <= calculateTimeSpan(lastEmailLowRh, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            strMessage = strMessage + string.Format("Humidity reached {0} %RH at {1} {2}", e.RH,
                            DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailLowRh = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowRHSendTime", lastEmailLowRh);
                        }
                        break;
                    case ELUSBDataType.None:
                        break;
                }

                // Dew point uses the same converted-unit handling as temperature, with its own
                // high and low send times.
                switch (e.DewPointType)
                {
                    case ELUSBDataType.High:
                        if (Duration <= calculateTimeSpan(lastEmailHighDew, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            strMessage = strMessage + string.Format("DewPoint reached {0} {1} at {2} {3}", dispDew, notificationFlag,
                            DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailHighDew = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighDewSendTime", lastEmailHighDew);
                        }
                        break;
                    case ELUSBDataType.Low:
                        if (Duration <= calculateTimeSpan(lastEmailLowDew, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            strMessage = strMessage + string.Format("DewPoint reached {0} {1} at {2} {3}", dispDew, notificationFlag,
                            DateTime.Now.ToString(), Environment.NewLine);
                            lastEmailLowDew = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowDewSendTime", lastEmailLowDew);
                        }
                        break;
                    case ELUSBDataType.None:
                        break;
                }

                // Only the Threshold kind produces a line here; None, Low and High are ignored for
                // this field.
                switch (e.DewPointThresholdType)
                {
                    case ELUSBDataType.None:
                        break;
                    case ELUSBDataType.Low:
                        break;
                    case ELUSBDataType.High:
                        break;
                    case ELUSBDataType.Threshold:
                        if (Duration <= calculateTimeSpan(lastEmailThresholdDew, e.MeasurementDateTime))
                        {
                            isEnoughTimeElapsed = true;
                            if (e.IsCelcius)
                            {
                                // The threshold value is printed unconverted beside the unit
                                // label, while the temperature and dew point shown with it are the
                                // display values computed above.
                                strMessage = strMessage + string.Format("Dew Point {0}°C threshold reached at {1}, current temperature {2}°C, dew point {3}°C {4}", e.DewThresholdValue,
                                DateTime.Now.ToString(), dispTemp, dispDew, Environment.NewLine);

                            }
                            else
                            {

                                strMessage = strMessage + string.Format("Dew Point {0}°F threshold reached at {1}, current temperature {2}°F, dew point {3}°F {4}", e.DewThresholdValue,
                                DateTime.Now.ToString(), dispTemp, dispDew, Environment.NewLine);
                            }
                            lastEmailThresholdDew = e.MeasurementDateTime;
                            registry.SetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ThresholdDewSendTime", lastEmailThresholdDew);
                        }
                        break;
                    default:
                        break;
                }

                // One mail holds every section that passed its throttle; sections still inside
                // their interval are left out, and nothing is sent when none passed.
                if (isEnoughTimeElapsed)
                {
                    //It sends the mail asynchronously.
                    SendMailDelegate SendMailAsync = new SendMailDelegate(alertMail.SendMail);
                    // BeginInvoke runs SendMail on a thread-pool thread with no attachment path.
                    // EndInvoke is never called, so SendMail's bool result is not read here.
                    SendMailAsync.BeginInvoke(strMessage, null, null, null);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Forwards the daily activity body and log file path to SendMail on a background call,
        /// with no throttle applied.
        /// </summary>
        protected void DailyActivityLogMailSend(object sender, ELUSBRTDailyActivityMailNotification e)
        {
            try
            {
                SendMailDelegate SendMailAsync = new SendMailDelegate(alertMail.SendMail);
                SendMailAsync.BeginInvoke(e.MessageBody, e.DailyActivityLogFile, null, null);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// It read Email plugin setting from the registery.
        /// </summary>
        private void GetSettings()
        {
            // Reads the seven last-send times, then the interval, all from the same subkey.
            try
            {
                //If last mail time is null email will be send else email will be send only after after certain time elapsed.
                object lastMailTime = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighTempSendTime");
                object lastMailTime1 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowTempSendTime");
                object lastMailTime2 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighRHSendTime");
                object lastMailTime3 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowRHSendTime");
                object lastMailTime4 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "HighDewSendTime");
                object lastMailTime5 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "LowDewSendTime");
                object lastMailTime6 = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "ThresholdDewSendTime");

                // A missing value leaves the static field as it was, so a time already held in
                // memory survives a missing registry entry.
                if (lastMailTime != null)
                {
                    lastEmailHighTemp = Convert.ToDateTime(lastMailTime);
                }
                if (lastMailTime1 != null)
                {
                    lastEmailLowTemp = Convert.ToDateTime(lastMailTime1);
                }
                if (lastMailTime2 != null)
                {
                    lastEmailHighRh = Convert.ToDateTime(lastMailTime2);
                }
                if (lastMailTime3 != null)
                {
                    lastEmailLowRh = Convert.ToDateTime(lastMailTime3);
                }
                if (lastMailTime4 != null)
                {
                    lastEmailHighDew = Convert.ToDateTime(lastMailTime4);
                }
                if (lastMailTime5 != null)
                {
                    lastEmailLowDew = Convert.ToDateTime(lastMailTime5);
                }
                if (lastMailTime6 != null)
                {
                    lastEmailThresholdDew = Convert.ToDateTime(lastMailTime6);
                }

                // TimeInterval is taken as minutes, matching the minute count from
                // calculateTimeSpan.
                object obj = registry.GetRegistryValue(@"SOFTWARE\Lansano Electronics Ltd.\EL-USB-RT\Plugin Setting\" + "{525FE74B-5172-4788-ADAA-EEE8FFD8A30D}", "TimeInterval");

                if (obj != null)
                {
                    Duration = Convert.ToInt32(obj);
                }

                // Covers both a first run, where Duration starts at 0, and a stored zero or
                // negative value.
                if (Duration <= 0)
                {
                    Duration = 15; // 15 Min.
                }
            }
            catch (Exception ex)
            { }
        }

        #endregion
    }
}
