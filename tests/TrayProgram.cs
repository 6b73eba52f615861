using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using TrayForm = global::ELUSBRT.ELUSBRT;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// Runs the tray program as a user starts it (Program.Main) and acts as its user from inside its
    /// message loop: the sensor is the readings file of the ELUSBRTLib stand-in.
    /// </summary>
    static class TrayProgram
    {
        static readonly Type Program = typeof(TrayForm).Assembly.GetType("ELUSBRT.Program");
        public static readonly string AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OM-EL-USB-RT");
        public static readonly string Current = Path.Combine(AppData, "OM-EL-USB-RT_Current_Session.txt");
        public static readonly string Readings = Path.Combine(Path.GetTempPath(), "elusbrt-readings.txt");

        /// <summary>
        /// No settings, no session files, no sensor.
        /// </summary>
        public static void Reset()
        {
            EmailPluginTests.Reset();
            if (Directory.Exists(AppData))
                Directory.Delete(AppData, true);
            File.Delete(Readings);
            Environment.SetEnvironmentVariable("ELUSBRT_READINGS_FILE", Readings);
        }

        /// <summary>
        /// Program.Main, with user acting once the tray form is up. A failing user exits the program.
        /// </summary>
        public static void Run(Action<TrayForm> user)
        {
            Exception failure = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                TrayForm tray = Application.OpenForms.OfType<TrayForm>().FirstOrDefault();
                if (tray == null)
                    return;
                timer.Stop();
                try
                {
                    user(tray);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != tray).ToList())
                        form.Close();
                    Graph(tray).NoBackup = true;
                    Click(tray, "exitItem");
                }
            };
            timer.Start();
            // The program's exit handler shows a message box once the tray form has closed.
            System.Windows.Forms.Timer exitBox = new System.Windows.Forms.Timer();
            exitBox.Interval = 100;
            exitBox.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm"
                    && Field<string>(f, "msgbox_text") == "Application_ApplicationExit").ToList())
                    box.Close();
            };
            exitBox.Start();
            try
            {
                Main();
            }
            finally
            {
                timer.Dispose();
                exitBox.Dispose();
                // The process would end here: the single-instance mutex and the exit handler go.
                Mutex mutex = (Mutex)Program.GetField("singleInstance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                if (mutex != null)
                    mutex.ReleaseMutex();
                Program.GetField("singleInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                Application.ApplicationExit -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler),
                    Program.GetMethod("Application_ApplicationExit", BindingFlags.Static | BindingFlags.NonPublic));
            }
            if (failure != null)
                throw new Exception("The user's steps failed", failure);
        }

        public static void Main()
        {
            Program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static global::ELUSBRT.GraphContainer Graph(TrayForm tray)
        {
            return Field<global::ELUSBRT.GraphContainer>(tray, "objGraphPage");
        }

        /// <summary>
        /// A tray menu item.
        /// </summary>
        public static void Click(TrayForm tray, string item)
        {
            Field<MenuItem>(tray, item).PerformClick();
        }

        /// <summary>
        /// Keeps the program running until the condition holds, or fails after 15 seconds.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime deadline = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("Waited for: " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Plugs the sensor in: its first 20 readings are thrown away by the program, then it
        /// reads these.
        /// </summary>
        public static void Connect(params string[] readings)
        {
            File.WriteAllLines(Readings, Enumerable.Repeat(readings[0], 20).Concat(readings).ToArray());
        }

        public static void AddReading(string reading)
        {
            File.AppendAllText(Readings, reading + Environment.NewLine);
        }

        /// <summary>
        /// Unplugs the sensor and answers the program's question whether to save the session.
        /// </summary>
        public static void Disconnect(TrayForm tray)
        {
            Dialogs.Answer(() =>
            {
                File.Delete(Readings);
                WaitUntil(() => Field<bool>(tray, "m_bDeviceRemoved"), "disconnect");
            }, "MessageBoxForm", (Action<Form>)NoToSaving);
        }

        public static void NoToSaving(Form box)
        {
            Assert.Equal("Do you want to save data for current session?", Field<string>(box, "msgbox_text"));
            box.Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
        }

        /// <summary>
        /// The data rows of a session file (without its header).
        /// </summary>
        public static List<string> Rows(string file)
        {
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
        }

        /// <summary>
        /// The current session's rows; none while there is no current session file (the program may
        /// delete it between a check and the read).
        /// </summary>
        public static List<string> Rows()
        {
            try
            {
                return Rows(Current);
            }
            catch (IOException ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                return new List<string>();
            }
        }
    }
}
