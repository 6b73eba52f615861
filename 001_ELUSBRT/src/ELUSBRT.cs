/*
 * Runs as a hidden form whose tray icon controls the monitoring of a USB temperature and humidity
 * sensor. When the USB component reports a connection, a worker thread reads samples and passes
 * each one to the graph container and its plugin manager. The thread writes CSV rows to a
 * current-session file in the local application data folder and raises alarm notifications and
 * beeps. A run of unchanged readings shares one row that is overwritten in place. The session file
 * restarts after 168 hours or at row 31999, and older files rotate through two backups.
 * Disconnect, disable, exit and the session-end query each stop the thread, write a last row,
 * close the file and may offer to save a copy.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Threading;
using System.Drawing;

namespace ELUSBRT
{
	/// <summary>
	/// The sample fields, the row counter and the file stream are written by ThreadProcess and read
	/// by handlers on the UI thread. The stop handlers end the worker with Abort and Join before
	/// they touch the stream.
	/// </summary>
	public class ELUSBRT : System.Windows.Forms.Form
	{
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem enableMonitorItem;
		private System.Windows.Forms.MenuItem disableMonitorItem;
		private System.Windows.Forms.MenuItem exitItem;
		private System.Windows.Forms.MenuItem dashItem;
		private System.Windows.Forms.MenuItem dashItem2;
		private System.Windows.Forms.MenuItem dashItem3;
		private System.Windows.Forms.MenuItem dashItem4;
		private System.Windows.Forms.MenuItem saveDataItem;
		private System.Windows.Forms.MenuItem graphDataItem;
		private System.Windows.Forms.MenuItem excelGraphItem;
		private System.Windows.Forms.MenuItem settingsItem;
		private System.Windows.Forms.MenuItem savedDataToExcelItem;
		private System.Windows.Forms.MenuItem currentDataToExcelItem;
		private System.Windows.Forms.MenuItem aboutBoxItem;
		/// <summary>
		/// Runs ThreadProcess. It is created on device connection or by Enable Monitoring, and it
		/// is ended with Abort followed by Join.
		/// </summary>
		private System.Threading.Thread ProcessThread;
		/// <summary>
		/// The writer wraps fileStreamCurrentData. Rows go through the writer and are flushed,
		/// while overwrites seek the stream itself, so both fields must refer to the same open
		/// file.
		/// </summary>
		public System.IO.StreamWriter fileCurrentData;
		public System.IO.FileStream fileStreamCurrentData;
		/// <summary>
		/// True while no device is connected, starting true until OnDeviceConnected clears it.
		/// Together with m_bMonitoringDisabled it decides whether the tooltip shows readings and
		/// whether exit or shutdown writes a last row and asks to save.
		/// </summary>
		private bool m_bDeviceRemoved;
		private bool m_bMonitoringDisabled;
		/// <summary>
		/// Lets only the first save dialog start in the documents subfolder.
		/// </summary>
		private bool m_bSetInitialDirectory;
		/// <summary>
		/// Set when a repeated reading took a number and then gave it back. The next changed
		/// reading, or the last row on stop, first adds that number back.
		/// </summary>
		private bool m_bSerialNoModified;
		/// <summary>
		/// Number of the last row written to the session file. 0 means no data row yet, so the next
		/// recorded reading becomes row 1.
		/// </summary>
		private int m_nSerialNo;
		/// <summary>
		/// Session age limit in hours (7 × 24), checked by DoSessionOverProcess.
		/// </summary>
		private int m_n7DaysHours;
		/// <summary>
		/// Latest and previous readings. -300 for temperature and 200 for humidity mean no reading,
		/// and nothing is written while either of these values is present.
		/// </summary>
		private double m_dbTemperature;
		private double m_dbPreviousTemperature;
		private byte m_byteHumidity;
		private byte m_bytePreviousHumidity;
		/// <summary>
		/// Time of the last alarm beep, boxed so that null can mean no beep yet, which makes the
		/// first alarm beep at once.
		/// </summary>
		private Object m_objLastBeepTime;
		/// <summary>
		/// Minimum number of seconds between alarm beeps.
		/// </summary>
		private int m_nNextBeepTime;
		private long m_lOverWriteOffset;
		/// <summary>
		/// Stream position just after the last row that had new values. A repeated reading is
		/// written here, so each new repeat replaces the one before it.
		/// </summary>
		private long m_lOverWriteCurrentDataOffset;
		private DateTime m_dtPrevoiusDateTime;
		/// <summary>
		/// Time of the last row actually written, used to pace recording in WriteDataToFile.
		/// </summary>
		private DateTime m_dtPreviousWriteTime;
		/// <summary>
		/// Creation time of the current session file, which drives the 168-hour restart.
		/// </summary>
		private DateTime m_dtFileTime;
		private DateTime m_dtDataTime;
		/// <summary>
		/// Paths of the current session file and its two rotated backups, assigned at the start of
		/// ThreadProcess.
		/// </summary>
		private string m_strDataFileName;
		private string m_strPreviousDataFileName;
		private string m_strPrevPreviousDataFileName;
		/// <summary>
		/// Created inside InitializeComponent, so its events can only be subscribed after that
		/// call.
		/// </summary>
		EL_USB_RT_USBLib.USBHidComponent USBComponent;
		/// <summary>
		/// Supplies the unit choice, the alarm thresholds, the plugin manager and the file lock
		/// event used by the worker.
		/// </summary>
		GraphContainer objGraphPage;
		/// <summary>
		/// One notification object reused for every alarm. CheckForAlarmCondition sets its alarm
		/// types before the worker loop reads them.
		/// </summary>
		ELUSBRTPluginManager.ELUSBNotificationEventArgs elusbrtNotification;
		/// <summary>
		/// Native export that builds a chart from a session file. The flag requests Fahrenheit, so
		/// callers pass the inverse of IsCelcius.
		/// </summary>
		[DllImport("ELUSBRTExportToExcel.dll", SetLastError = true)]
		internal static extern void GenerateChart([MarshalAs(UnmanagedType.LPTStr)]string fileName, bool bGenChartWithFahrenheit);
		/// <summary>
		/// Win32 Beep takes a frequency in hertz and a duration in milliseconds.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "Beep")]
		private static extern bool Beep(int freq, int dur);
		/// <summary>
		/// The graph window is built before anything else so it exists before any handler runs.
		/// Show followed by Hide creates its window handle without leaving it on screen.
		/// </summary>
		public ELUSBRT()
		{
			try
			{
				objGraphPage = new GraphContainer();
				objGraphPage.Show();
				objGraphPage.Hide();
				elusbrtNotification = new ELUSBRTPluginManager.ELUSBNotificationEventArgs();
				m_dtPrevoiusDateTime = DateTime.Now;
				m_dtDataTime = DateTime.Now;
				m_dtPreviousWriteTime = DateTime.Now;
				m_objLastBeepTime = null;
				m_nNextBeepTime = 5;
				m_lOverWriteOffset = 0;
				m_n7DaysHours = 168;
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				// No device is assumed until the USB component raises its connected event.
				m_bDeviceRemoved = true;
				m_bSetInitialDirectory = true;
				m_bSerialNoModified = false;
				m_nSerialNo = 0;
				// Sentinel values meaning no reading yet, tested by WriteDataToFile and
				// CheckForAlarmCondition.
				m_dbTemperature = -300;
				m_byteHumidity = 200;
				m_dbPreviousTemperature = -300;
				m_bytePreviousHumidity = 200;
				string strAppDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
				strAppDirectory += @"\OM-EL-USB-RT";

				if(!Directory.Exists(strAppDirectory))
				{
					Directory.CreateDirectory(strAppDirectory);
				}

				// Any error log left from an earlier run is removed at each start.
				string strErrorLogFileName = strAppDirectory + @"\Error.log";
				if(File.Exists(strErrorLogFileName))
				{
					File.Delete(strErrorLogFileName);
				}

				// This must follow InitializeComponent, because USBComponent is null before it.
				// Subscribing earlier would throw into the empty catch and leave the form without
				// device events.
				USBComponent.OnELUSBRTDeviceConnected += new EventHandler(OnDeviceConnected);
				USBComponent.OnELUSBRTDeviceDisconnected += new EventHandler(OnDeviceDisconnected);
				this.FormClosing += new FormClosingEventHandler(OnFormClosingEvent);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Only clears Cancel, so this handler never blocks a close.
		/// </summary>
		void OnFormClosingEvent(object sernder, FormClosingEventArgs e)
		{
			e.Cancel = false;
		}
		/// <summary>
		/// Handles the session-end query itself. Every other message goes first to the USB
		/// component and then to the base form.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			try
			{
				// Setting the result to 1 allows the session to end. The cleanup below runs before
				// returning, and this message is not passed on.
				const int WM_QUERYENDSESSION = 0x0011;
				if (m.Msg == WM_QUERYENDSESSION)
				{	
					m.Result = (IntPtr)1;
					if(ProcessThread != null)
					{
						ProcessThread.Abort();
						ProcessThread.Join();
					}
					// A last row is written only while a device is connected. WriteCurrentData
					// reads the alarm settings from objGraphPage, so that object must exist.
					if(objGraphPage != null && !m_bDeviceRemoved)
					{
						if(m_bSerialNoModified)
							m_nSerialNo++;
						m_bSerialNoModified = false;
						WriteCurrentData(0);	
					}
					
					if(fileCurrentData != null)
						fileCurrentData.Close();
					if(fileStreamCurrentData != null)
						fileStreamCurrentData.Close();

					m_nSerialNo = 0;
					// The temporary session graph file is removed whenever monitoring stops this
					// way.
					string	strTempFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) 
						                                                  + @"\OM-EL-USB-RT\SessionGraphData.txt";
					if(File.Exists(strTempFile))
					{
						File.Delete(strTempFile);
					}

					// The save prompt appears only when monitoring was running on a connected
					// device and the graph settings do not set NoBackup.
					if(!m_bDeviceRemoved && !m_bMonitoringDisabled)
					{
						if(objGraphPage != null)
						{
							if(!objGraphPage.NoBackup)
							{
								DialogResult r = MessageBox.Show("Do you want to save data for current session?","OM-EL-USB-RT", MessageBoxButtons.YesNo);	
								if(r == DialogResult.Yes)
								{
									SaveData();
								}
							}
						}
					}
					return;
				}
				USBComponent.ProcessMessages(ref m);
				base.WndProc(ref m);
			}
			catch(Exception ex)
			{
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			try
			{
				base.OnHandleCreated(e);
				// Registration needs a real window handle, and one exists only from this point.
				USBComponent.RegisterWindowsHandle(this.Handle);
			}
			catch(Exception ex)
			{
			}
		}

		private void ELUSBRT_Load(object sender, System.EventArgs e)
		{
			try
			{
				// CheckDotNetVersion returns 2, 3 or -1, and only -1 stops start-up.
				double d = CheckDotNetVersion();
				if(d == -1)
				{
					MessageBox.Show("OM-EL-USB-RT needs .Net vesion 2.0", "OM-EL-USB-RT");
					this.Close();
				}
				// Hides the host form so that only the tray icon is seen.
				this.Visible = false;
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Reads setup keys under HKLM and returns 2 when the v2.0.50727 key has Install = 1.
		/// Otherwise it returns 3 when the v3.0 Setup key has InstallSuccess = 1, and -1 in every
		/// other case. A key that exists without its value makes the int unboxing throw, and the
		/// catch turns that into -1.
		/// </summary>
		private double CheckDotNetVersion()
		{
			try
			{
			 
                RegistryKey rk = Registry.LocalMachine; 
                string strSubKey =@"Software\Microsoft\NET Framework Setup\NDP\v2.0.50727"; 
                string strValue = "Install"; 
                System.Int32 strFrameworkType = 0;
                RegistryKey rkSubkey = rk.OpenSubKey(strSubKey);
                if (rkSubkey!=null)
                {
                   strFrameworkType = (System.Int32)rkSubkey.GetValue(strValue);
                   rkSubkey.Close();
                   if ( strFrameworkType == 1)
                   {
                       return 2;
                   }
                    rk.Close();
                }


                 strSubKey = @"Software\Microsoft\NET Framework Setup\NDP\v3.0\Setup";  
                 strValue = "InstallSuccess";
                 rkSubkey = rk.OpenSubKey(strSubKey);
                if (rkSubkey != null)
                {
                    strFrameworkType = (System.Int32)rkSubkey.GetValue(strValue);
                    rkSubkey.Close();
                    if (strFrameworkType == 1)
                    {
                        return 3;
                    }
                    rk.Close();
                }
                    return -1;
			}
			catch(Exception ex)
			{
				return -1;
			}
		}
		/// <summary>
		/// Rebuilds the tray tooltip from the latest reading each time the mouse moves over the
		/// icon. Example: 21.46 °C rounds to 21.5 in Celsius mode. In Fahrenheit mode 9 × 21.46 / 5
		/// + 32 = 70.628, shown as 70.6.
		/// </summary>
		private void notifyIcon_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// With no device, or with monitoring stopped, the sample fields may be stale, so a
				// fixed title is shown instead.
				if(m_bDeviceRemoved || m_bMonitoringDisabled)
				{
					notifyIcon.Text = "OM-EL-USB-RT - Real time Temperature\\Humidity monitor";
				}
				else
				{
					string strToolTip = "OM-EL-USB-RT" +"\n";
					if (objGraphPage.IsCelcius)
					{
						//Round of to 1 digit after decimal point
						double dbTemp = System.Math.Round(m_dbTemperature,1);
						strToolTip +=  dbTemp.ToString();
						strToolTip += " " + "°C" + " " + "\n";
					}
					else
					{
						double dbTemp = System.Math.Round((((9 * m_dbTemperature) / 5) + 32),1);
						strToolTip +=  dbTemp.ToString();
						strToolTip += " " + "°F" + " " + "\n";
					}
					strToolTip +=  m_byteHumidity.ToString();
					strToolTip += " " + "%RH";
					notifyIcon.Text = strToolTip;
				}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Starts reading from the device before starting the worker, whose loop pulls samples from
		/// it, then sets the menu state to match.
		/// </summary>
		private void enablemonitor_Click(object Sender, System.EventArgs e)
		{
			try
			{
				USBComponent.StartReadingFromDevice();
				ProcessThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProcess));	
				ProcessThread.Start();
				enableMonitorItem.Enabled = false;
				disableMonitorItem.Enabled = true;
				m_bMonitoringDisabled = false;
				notifyIcon.ShowBalloonTip(1, "OM-EL-USB-RT", "Data monitoring enabled", System.Windows.Forms.ToolTipIcon.Info);	
			
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Stops the worker, writes a last row, closes the file and deletes the temporary graph
		/// file, then offers to save. Unlike exit and shutdown, the prompt here does not depend on
		/// m_bDeviceRemoved.
		/// </summary>
		private void disablemonitor_Click(object Sender, System.EventArgs e)
		{
			try
			{			
				if(ProcessThread != null)
				{
					ProcessThread.Abort();
					ProcessThread.Join();
				}

				// Reading is stopped only after the thread has ended, so no read is left in
				// progress against a stopped device.
				USBComponent.StopReadingFromDevice();

				if(objGraphPage != null)
				{
					// One final row is written before the files close. The number taken back
					// by a rewritten row is restored first. m_nSerialNo is reset to 0 just after.
					if(m_bSerialNoModified)
						m_nSerialNo++;
					m_bSerialNoModified = false;
					WriteCurrentData(0);
				}
				if(fileCurrentData != null)
					fileCurrentData.Close();
				if(fileStreamCurrentData != null)
					fileStreamCurrentData.Close();

				// Reset so the next session numbers its rows from 1.
				m_nSerialNo = 0;
				string strTempFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) 
					+ @"\OM-EL-USB-RT\SessionGraphData.txt";

				if(File.Exists(strTempFile))
				{
					File.Delete(strTempFile);
				}

				enableMonitorItem.Enabled = true;
				disableMonitorItem.Enabled = false;
				m_bMonitoringDisabled = true;
				if(objGraphPage != null)
				{
					if(!objGraphPage.NoBackup)
					{
						DialogResult r = MessageBox.Show("Do you want to save data for current session?","OM-EL-USB-RT", MessageBoxButtons.YesNo);	
						if(r == DialogResult.Yes)
						{
							SaveData();
						}
					}
				}

				notifyIcon.ShowBalloonTip(1, "OM-EL-USB-RT", "Data monitoring disabled", System.Windows.Forms.ToolTipIcon.Info);	
			}
			catch(Exception ex)
			{
			}
		}

		private void saveData_Click(object Sender, System.EventArgs e)
		{
			try
			{
				SaveData();
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Copies the current session file to a .txt file the user picks and records the copy under
		/// the Saved Files registry key. It also stores the folder as Saved Directory, which
		/// StartNewSession uses for its automatic copies.
		/// </summary>
		private void SaveData()
		{
			try
			{
				//default directory
				string strAppDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				strAppDirectory += @"\OM-EL-USB-RT";
				if(!Directory.Exists(strAppDirectory))
				{
					Directory.CreateDirectory(strAppDirectory);
				}
			
				SaveFileDialog savefiledialog= new SaveFileDialog();
				savefiledialog.Title = "Save As...";
				
				//set default directory first time application loads.
				
				if(m_bSetInitialDirectory == true) 
				{	
					savefiledialog.InitialDirectory = strAppDirectory;
					m_bSetInitialDirectory = false;
				}
				savefiledialog.Filter = "ELUSBRT Download Files (*.txt)|*.txt";
				savefiledialog.FilterIndex = 1;
				savefiledialog.RestoreDirectory = true;
				// The default name holds no path. If the dialog is cancelled, nothing is copied
				// and the stored "Saved Directory" stays as it was.
				savefiledialog.FileName = "OM-EL-USB-RT_" + DateTime.Now.ToString("yyyy MMMM dd_HH mm ss") + ".txt";

				if(savefiledialog.ShowDialog() == DialogResult.OK)
				{
					// Overwriting is allowed because the save dialog has already confirmed the
					// name. The source can be read while the worker writes to it because the
					// stream was opened with FileShare.ReadWrite.
					File.Copy(m_strDataFileName,savefiledialog.FileName,true);
					WriteInRegisty(savefiledialog.FileName);
				}
				else
				{
					return;
				}

				//store saved directory in registry
				RegistryKey rk = Registry.CurrentUser;
				string strSubKey =@"Software\Lansano Electronics Ltd.\OM-EL-USB-RT\Settings"; 
				
				// Keeps everything before the last backslash. Example: C:\Data\run.txt gives
				// C:\Data. A name with no backslash stores an empty string, which StartNewSession
				// treats as unset.
				int j = savefiledialog.FileName.LastIndexOf(@"\");
				
				string strDirectory = "";

				if(j != -1)
				{
					strDirectory = savefiledialog.FileName.Substring(0,j);	
				}
				
				RegistryKey rkSubkey = rk.CreateSubKey(strSubKey);
				if (rkSubkey != null)
				{
					rkSubkey.SetValue("Saved Directory",strDirectory,RegistryValueKind.String); 
					rkSubkey.Close();
				}
				
				
			}	
			catch(Exception ex)
			{
			}
		}

		//Write saved file name in Registry
		private void WriteInRegisty(string strFileName)
		{
			try
			{
					RegistryKey rk = Registry.CurrentUser;
			
					string strSubKey =@"Software\Lansano Electronics Ltd.\OM-EL-USB-RT\Saved Files"; 
					// The value name is File_ followed by the time to the second. Two saves within
					// the same second therefore share one value, and the later path replaces the
					// earlier one.
					string strValue = "File_" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			
					RegistryKey rkSubkey = rk.CreateSubKey(strSubKey);
					if (rkSubkey != null)
					{
						rkSubkey.SetValue(strValue,strFileName,RegistryValueKind.String); 
						rkSubkey.Close();
					}
			}
			catch(Exception ex)
			{
			}
		}

		private void graphData_Click(object Sender, System.EventArgs e)
		{
			try
			{
				ShowGraph();		
			}
			catch(Exception ex)
			{
			}
		}

		//Display Real time graph
		private void ShowGraph()
		{
			try
			{
				if(objGraphPage == null)
				{
					objGraphPage = new GraphContainer();
				}
				// Switches to the rolling real-time view before showing the window, hiding the
				// session graph and its buttons.
				ActivateRollingGraph();
				objGraphPage.WindowState = FormWindowState.Normal;
				objGraphPage.tabControlSettings.SelectedTab = objGraphPage.tabPageRealTime;
				objGraphPage.Show();		
				objGraphPage.BringToFront();
				objGraphPage.Activate();
			}
			catch(Exception ex)
			{
			}
		}

		private void ActivateRollingGraph()
		{
			try
			{
				objGraphPage.rollingGraphControl1.Visible = true;
				objGraphPage.barGraphControl1.Visible = true;
				objGraphPage.sessionGraphControl.Visible = false;
				objGraphPage.ShowSessionGraph = false;
				objGraphPage.buttonUpdate.Visible = false;
				objGraphPage.buttonZoomOut.Visible = false;
				objGraphPage.buttonShowAlarms.Visible = false;
			}
			catch(Exception ex)
			{
			}
		}
	
		private void savedDataToExcel_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string strAppDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				strAppDirectory += @"\OM-EL-USB-RT";
				if(!Directory.Exists(strAppDirectory))
				{
					Directory.CreateDirectory(strAppDirectory);
				}
					
				if(!Directory.Exists(strAppDirectory))
				{
					Directory.CreateDirectory(strAppDirectory);
				}

				OpenFileDialog openfiledialog= new OpenFileDialog();
				openfiledialog.Title = "Open";
				openfiledialog.InitialDirectory = strAppDirectory;
				openfiledialog.Filter = "ELUSBRT Download Files (*.txt)|*.txt|All files (*.*)|*.*";
				openfiledialog.FilterIndex = 1;
				openfiledialog.RestoreDirectory = false;
				if(openfiledialog.ShowDialog() == DialogResult.OK)
				{
					// Exports a file the user picks, such as one written by SaveData or
					// StartNewSession, in the unit currently selected.
					ELUSBRT.GenerateChart(openfiledialog.FileName, !objGraphPage.IsCelcius);
				}
			}	
			catch(Exception ex)
			{
			}
		}

		private void currentDataToExcel_Click(object Sender, System.EventArgs e)
		{
			try
			{
				// Exports the live session file. The worker keeps it open, so it can still grow
				// while it is being read.
				ELUSBRT.GenerateChart(m_strDataFileName, !objGraphPage.IsCelcius);
				
			}	
			catch(Exception ex)
			{
			}
		}

		private void settingsItem_Click(object Sender, System.EventArgs e)
		{
			try
			{
				if(objGraphPage == null)
				{
					objGraphPage = new GraphContainer();
				}
				// Opens the same window as Graph Data, but on its settings tab.
				objGraphPage.tabControlSettings.SelectedTab = objGraphPage.tabPageSettings;
				objGraphPage.Show();		
				objGraphPage.BringToFront();
				objGraphPage.Activate();
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Runs the same stop sequence as the session-end query in WndProc, then closes this hidden
		/// form.
		/// </summary>
		private void exitItem_Click(object Sender, System.EventArgs e)
		{
			try
			{
				if(ProcessThread != null)
				{
					ProcessThread.Abort();
					ProcessThread.Join();
				}

				if(objGraphPage != null && !m_bDeviceRemoved)
				{
					if(m_bSerialNoModified)
						m_nSerialNo++;
					m_bSerialNoModified = false;
					WriteCurrentData(0);	
				}

				if(fileCurrentData != null)
					fileCurrentData.Close();
				if(fileStreamCurrentData != null)
					fileStreamCurrentData.Close();

				m_nSerialNo = 0;
				string	strTempFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) 
					+ @"\OM-EL-USB-RT\SessionGraphData.txt";
				if(File.Exists(strTempFile))
				{
					File.Delete(strTempFile);
				}


				if(!m_bDeviceRemoved && !m_bMonitoringDisabled)
				{
					if(objGraphPage != null)
					{
						if(!objGraphPage.NoBackup)
						{
							DialogResult r = MessageBox.Show("Do you want to save data for current session?","OM-EL-USB-RT", MessageBoxButtons.YesNo);	
							if(r == DialogResult.Yes)
							{
								SaveData();
							}
						}
					}
				}
				this.Close();
			}
			catch(Exception ex)
			{
			}
		}

		private void aboutBoxItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				AboutBox about = new AboutBox();
				about.ShowDialog();
			
			}
			catch(Exception ex)
			{
			}
		}
		
		//Thread Process
		private void ThreadProcess()
		{
			try
			{
				// These paths are set here, on the worker thread. SaveData and the current-data
				// export therefore have a path only after a session has started.
				string strAppDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
				strAppDirectory += @"\OM-EL-USB-RT";
				m_strDataFileName = strAppDirectory + @"\OM-EL-USB-RT_Current_Session.txt";
				m_strPreviousDataFileName = strAppDirectory + @"\OM-EL-USB-RT_Previous_Session.txt";
				m_strPrevPreviousDataFileName = strAppDirectory + @"\OM-EL-USB-RT_Previous_Previous_Session.txt";

			
				if(!Directory.Exists(strAppDirectory))
				{
					Directory.CreateDirectory(strAppDirectory);
				}
				// Rotates any file left by an earlier session into the backups before
				// FileMode.Create truncates that name.
				TakeBackup();
				objGraphPage.CurrentFileName = m_strDataFileName;
				// FileShare.ReadWrite lets SaveData and the chart export read the file while this
				// stream holds it open.
				fileStreamCurrentData = File.Open(m_strDataFileName,FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
				m_dtFileTime = DateTime.Now;
				fileCurrentData = new StreamWriter(fileStreamCurrentData);
				// The header columns follow the field order of WriteCurrentData: row number, time,
				// temperature, two temperature alarms, humidity, two humidity alarms and dew
				// point.
				string strTitle = "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)";
				fileCurrentData.WriteLine(strTitle);
				fileCurrentData.Flush();
				objGraphPage.SetDelayForGraph(1);

				double dbTemperature = -300;
				byte	byteHumidity = 200;
				// The values from these twenty reads are never used, because the loop reads again
				// before storing anything.
				for(int i=0;i<20;i++)
				{
					//discard garbage bytes
					USBComponent.GetDataFromDevice(ref dbTemperature, ref byteHumidity);
				}
			
				while(true)
				{			
					// The device fills the two locals by reference. They are then copied to the
					// shared fields that the tooltip and WriteCurrentData read.
					USBComponent.GetDataFromDevice(ref dbTemperature, ref byteHumidity);
					m_dbTemperature = dbTemperature;
					m_byteHumidity = byteHumidity;
					m_dtDataTime = DateTime.Now;
					ELUSBRTPluginManager.ELUSBDataEventArgs objEventArg = new ELUSBRTPluginManager.ELUSBDataEventArgs();	
					objEventArg.IsCelsius = objGraphPage.IsCelcius;
					objEventArg.MeasurementDateTime = m_dtDataTime;
					objEventArg.RH = m_byteHumidity;
					objEventArg.Temperature = (float)m_dbTemperature;
					// Plugins receive every sample, whether or not it ends up being written to the
					// file.
					objGraphPage.PM.DeviceDataRecived(null, objEventArg);
					// Blocks until the graph container's m_EvtFileLock is signalled, and only then
					// writes.
					objGraphPage.m_EvtFileLock.WaitOne();
					WriteDataToFile();
					
					if(objGraphPage != null)
					{
						objGraphPage.PlotBarGraph((float)m_dbTemperature, m_byteHumidity);
						objGraphPage.PlotRollingGraph((float)m_dbTemperature, m_byteHumidity);
					}
					// Alarm types are recomputed for every sample, so a reading that is back in
					// range ends the alarm on the next pass.
					CheckForAlarmCondition();
					// When both readings are normal, the loop skips the notification and the beep.
					if(elusbrtNotification.RHType == ELUSBRTPluginManager.ELUSBDataType.DataType_Normal &&
						elusbrtNotification.TemperatureType == ELUSBRTPluginManager.ELUSBDataType.DataType_Normal)
					{
						continue; //continue the while loop
					}
					elusbrtNotification.IsCelcius = objGraphPage.IsCelcius;
					elusbrtNotification.MeasurementDateTime = m_dtDataTime;
					elusbrtNotification.RH = (float)m_byteHumidity;
					elusbrtNotification.Temperature = (float)m_dbTemperature;
					objGraphPage.PM.AlarmNotification(null, elusbrtNotification);
					bool bIsNextBeepTimeReached;
					// Plugins are notified for every alarming sample, but the beep is limited to
					// one per m_nNextBeepTime seconds. The last beep time is updated even when
					// muted, so after unmuting the next beep still waits out the interval.
					bIsNextBeepTimeReached = IsNextBeepTimeReached();
					if(bIsNextBeepTimeReached)  //beep
					{
						if(!objGraphPage.MuteAlarm)
							ELUSBRT.Beep(500, 300);
						m_objLastBeepTime = System.DateTime.Now;
					}	
				}
			}
			catch(Exception ex)
			{
			}
		}
		
		//Write data in the current session file
		void WriteDataToFile()
		{
			// Example of the repeat rule: row 1 holds 20.5 °C at 10:00:00, and 20.5 °C comes again
			// at 10:00:01 and 10:00:02. Both repeats are written as row 2 at the offset after row
			// 1, and each time the counter drops back to 1. A change at 10:00:03 restores the
			// counter to 2 and appends row 3 after the overwritten row.
			if(m_dbTemperature != -300 && m_byteHumidity != 200)
			{
				// The 168-hour restart is checked first. It can reset m_nSerialNo to 0, which
				// sends this sample down the first-row path.
				DoSessionOverProcess();
				if(m_nSerialNo == 0)
				{	
					m_lOverWriteOffset = fileStreamCurrentData.Position;
					WriteCurrentData(0);
					m_dbPreviousTemperature = m_dbTemperature;
					m_bytePreviousHumidity = m_byteHumidity;
					m_dtPrevoiusDateTime = m_dtDataTime;
					// The offset just after row 1 is where a following repeated reading will be
					// written.
					m_lOverWriteCurrentDataOffset = fileStreamCurrentData.Position;
					return;
				}
	
				// Readings that fail this time check are dropped and leave the previous values
				// unchanged.
				if(m_dtDataTime.Subtract(m_dtPreviousWriteTime).Seconds >= 1)
				{
					// Same values as the last row: the row goes to the stored offset, replacing
					// any earlier repeat. The counter is then taken back so that later repeats
					// keep the same number.
					if(m_dbTemperature == m_dbPreviousTemperature 
						&& m_byteHumidity == m_bytePreviousHumidity)
					{
						WriteCurrentData(m_lOverWriteCurrentDataOffset);
						// Row 31999 starts a new session, whose row 1 keeps its number.
						if(m_nSerialNo != 1)
						{
							m_nSerialNo -- ;
							m_bSerialNoModified = true;
						}
					}
					else
					{
						// A changed reading first gives back the number used by the repeat row, so
						// the numbering continues after that row.
						if(m_bSerialNoModified)
						{
							m_nSerialNo ++;
							m_bSerialNoModified = false;
						}
						WriteCurrentData(0);
						// The end of this new row becomes the place for the next repeated reading.
						m_lOverWriteCurrentDataOffset = fileStreamCurrentData.Position;
					}
					m_dbPreviousTemperature = m_dbTemperature;
					m_bytePreviousHumidity = m_byteHumidity;
					m_dtPrevoiusDateTime = m_dtDataTime;
				}
			}
		}

		/// <summary>
		/// Runs when row 31999 is written. It closes the file, copies it under a timestamped name
		/// into the saved directory and records that copy in the registry. It then rotates the
		/// backups and starts a fresh file whose first row is the current reading.
		/// </summary>
		void StartNewSession()
		{
			try
			{
				if(fileCurrentData != null)
					fileCurrentData.Close();
				if(fileStreamCurrentData != null)
					fileStreamCurrentData.Close();

				//check saved directory in registry first	
				RegistryKey rk = Registry.CurrentUser;
				string strSubKey =@"Software\Lansano Electronics Ltd.\OM-EL-USB-RT\Settings"; 
				RegistryKey rkSubkey = rk.CreateSubKey(strSubKey);
				object objValue = null; 
				string strDirectory = "";
				if (rkSubkey != null)
				{
					objValue = rkSubkey.GetValue("Saved Directory"); 
					rkSubkey.Close();
					if(objValue != null)
						strDirectory = objValue.ToString();
				}
				// A stored directory that no longer exists, or no stored value at all, falls back
				// to the documents subfolder.
				if(!strDirectory.Equals("") && !Directory.Exists(strDirectory))
				{
					//default directory
					strDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
					strDirectory += @"\OM-EL-USB-RT";
				}
				
				if(strDirectory.Equals(""))
				{
					//default directory
					strDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
					strDirectory += @"\OM-EL-USB-RT";
				}
			
				if(!Directory.Exists(strDirectory))
				{
					Directory.CreateDirectory(strDirectory);
				}

				string strSavedFileName = strDirectory + "\\OM-EL-USB-RT_" + DateTime.Now.ToString("yyyy MMMM dd_HH mm ss") + ".txt";

				File.Copy(m_strDataFileName,strSavedFileName);
				
				strSubKey =@"Software\Lansano Electronics Ltd.\OM-EL-USB-RT\Saved Files"; 
				string strValue = "File_" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			
				rkSubkey = rk.CreateSubKey(strSubKey);
				if (rkSubkey != null)
				{
					rkSubkey.SetValue(strValue,strSavedFileName,RegistryValueKind.String); 
					rkSubkey.Close();
				}

				TakeBackup();
				fileStreamCurrentData = File.Open(m_strDataFileName,FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
				m_dtFileTime = DateTime.Now;

				fileCurrentData = new StreamWriter(fileStreamCurrentData);
				string strTitle = "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)";
				fileCurrentData.WriteLine(strTitle);
				fileCurrentData.Flush();

				m_nSerialNo = 0;
				m_bSerialNoModified = false;
				// This call cannot reach StartNewSession again, because it raises the counter to
				// 1, not 31999.
				WriteCurrentData(0);
				m_lOverWriteCurrentDataOffset = fileStreamCurrentData.Position;
				m_dbPreviousTemperature = m_dbTemperature;
				m_bytePreviousHumidity = m_byteHumidity;
				m_dtPrevoiusDateTime = m_dtDataTime;
			}
			catch(Exception ex)
			{
			}
		}
		/// <summary>
		/// Restarts the session file once it is at least m_n7DaysHours old. Whole days and the
		/// hours part are summed: 7 days 3 hours gives 171, which is at least 168. Unlike
		/// StartNewSession, no copy goes to the saved directory, so the old file survives only
		/// through TakeBackup.
		/// </summary>
		void DoSessionOverProcess()
		{
			try
			{
				TimeSpan ts = DateTime.Now.Subtract(m_dtFileTime);
				int nTotalHours = ts.Days*24 + ts.Hours;
				if(nTotalHours >= m_n7DaysHours)
				{
					if(fileStreamCurrentData != null)
						fileStreamCurrentData.Close();
					if(fileCurrentData != null)
						fileCurrentData.Close();

					TakeBackup();
					fileStreamCurrentData = File.Open(m_strDataFileName,FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
					m_dtFileTime = DateTime.Now;

					fileCurrentData = new StreamWriter(fileStreamCurrentData);
					string strTitle = "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)";
					fileCurrentData.WriteLine(strTitle);
					fileCurrentData.Flush();
					// A counter of 0 makes WriteDataToFile write this sample as row 1 of the new
					// file.
					m_nSerialNo = 0;
					m_bSerialNoModified = false;
				}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Copies Previous to Previous_Previous before copying Current to Previous, so each file
		/// moves down one level before being replaced and the oldest copy is lost. The current file
		/// is then deleted, ready for FileMode.Create.
		/// </summary>
		void TakeBackup()
		{
			try
			{
				if(File.Exists(m_strDataFileName))
				{
					if(File.Exists(m_strPreviousDataFileName))
					{
						File.Copy(m_strPreviousDataFileName,m_strPrevPreviousDataFileName,true);
						File.Copy(m_strDataFileName,m_strPreviousDataFileName,true);
						
					}
					else
					{
						File.Copy(m_strDataFileName,m_strPreviousDataFileName,true);
					}
					File.Delete(m_strDataFileName);
				}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Builds the seconds since the last beep from its hours, minutes and seconds parts.
		/// Example: 1 minute 3 seconds gives 63, which reaches the 5-second limit. No beep yet
		/// returns true, and any exception returns false.
		/// </summary>
		private bool IsNextBeepTimeReached()
		{
			try
			{
				if(m_objLastBeepTime == null)
					return true;
				// Compare the objects

				DateTime mdt = DateTime.Now;
				DateTime local = mdt.ToLocalTime();
				TimeSpan datedifference = local.Subtract((Convert.ToDateTime(m_objLastBeepTime)));
				int nSeconds = ((datedifference.Hours)*60*60) + ((datedifference.Minutes)*60) + datedifference.Seconds;
				if(m_nNextBeepTime <= nSeconds)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				return false;
			}
		}
		
		/// <summary>
		/// In Fahrenheit mode the reading is converted before comparing (25 °C becomes 77), because
		/// the thresholds are then held in °F. A reading equal to a threshold counts as an alarm,
		/// the high threshold is tested first, and a sentinel reading counts as normal.
		/// </summary>
		private void CheckForAlarmCondition()
		{
			try
			{
				double dbTempInCelcius = m_dbTemperature;
				if(m_dbTemperature != -300)
				{
					if(!objGraphPage.IsCelcius)
					{
						dbTempInCelcius = ((9 * m_dbTemperature) / 5) + 32;
					}
					if((dbTempInCelcius) >= (double)objGraphPage.HighTemperatureAlarmValue)
					{
						elusbrtNotification.TemperatureType = ELUSBRTPluginManager.ELUSBDataType.DataType_HighAlarm;
					}
					else if((dbTempInCelcius) <= (double)objGraphPage.LowTemperatureAlarmValue)
					{
						elusbrtNotification.TemperatureType = ELUSBRTPluginManager.ELUSBDataType.DataType_LowAlarm;
				
					}
					else
					{
						elusbrtNotification.TemperatureType = ELUSBRTPluginManager.ELUSBDataType.DataType_Normal;
					}
				}
				else
				{
					elusbrtNotification.TemperatureType = ELUSBRTPluginManager.ELUSBDataType.DataType_Normal;
				}

				//RH
				if(m_byteHumidity != 200)
				{
					if(m_byteHumidity >= objGraphPage.HighRHAlarmValue)
					{
						elusbrtNotification.RHType = ELUSBRTPluginManager.ELUSBDataType.DataType_HighAlarm;
					}
					else if(m_byteHumidity <= objGraphPage.LowRHAlarmValue)
					{
						elusbrtNotification.RHType = ELUSBRTPluginManager.ELUSBDataType.DataType_LowAlarm;
					}
					else
					{
						elusbrtNotification.RHType = ELUSBRTPluginManager.ELUSBDataType.DataType_Normal;
					}
				}
				else
				{
					elusbrtNotification.RHType = ELUSBRTPluginManager.ELUSBDataType.DataType_Normal;
				}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Formats a row from the previous reading without changing the counter. An alarm column is
		/// left blank when its value lies outside -10 to 60 for temperature or 0 to 100 for
		/// humidity.
		/// </summary>
		void WritePreviousData(long lOffsetPos)
		{
			try
			{
				string strData = "";
				double dewPoint = 0;		
				strData = m_nSerialNo.ToString() + ",";
				strData += m_dtPrevoiusDateTime.ToString("MM/dd/yyyy HH:mm:ss") + ",";
				strData += m_dbPreviousTemperature.ToString("00.0") + ",";
				if((objGraphPage.HighTemperatureAlarmValue < -10 || objGraphPage.HighTemperatureAlarmValue > 60))
				{
					strData +=  ",";
				}
				else
				{
					if(objGraphPage.IsCelcius)
					{
						strData += objGraphPage.HighTemperatureAlarmValue.ToString("00.0") + ",";
					}
					else
					{
						decimal dbTempInF = (((objGraphPage.HighTemperatureAlarmValue - 32) * (5))/9);
						strData +=  dbTempInF.ToString("00.0") + ",";
					}
				}
				if((objGraphPage.LowTemperatureAlarmValue < -10 || objGraphPage.LowTemperatureAlarmValue > 60))
				{
					strData +=  ",";
				}
				else
				{
					if(objGraphPage.IsCelcius)
					{
						strData += objGraphPage.LowTemperatureAlarmValue.ToString("00.0") + ",";
					}
					else
					{
						decimal dbTempInF = (((objGraphPage.LowTemperatureAlarmValue - 32) * (5))/9);
						strData +=  dbTempInF.ToString("00.0") + ",";
					}
				}
				strData += m_bytePreviousHumidity.ToString() + ",";
				if(objGraphPage.HighRHAlarmValue < 0 || objGraphPage.HighRHAlarmValue > 100)
				{
					strData +=  ",";
				}
				else
				{
					strData += objGraphPage.HighRHAlarmValue.ToString() + ",";
				}
				if(objGraphPage.LowRHAlarmValue < 0 || objGraphPage.LowRHAlarmValue > 100)
				{
					strData +=  ",";
				}
				else
				{
					strData += objGraphPage.LowRHAlarmValue.ToString() + ",";
				}
				if(m_byteHumidity != 0)
				{
					double dbFDP =  (0.66077 + (7.5 * m_dbTemperature / (237.3+m_dbTemperature)) + (System.Math.Log10(m_byteHumidity) - 2));
					dewPoint = ((0.66077-dbFDP) * 237.3) / (dbFDP-8.16077);
					dewPoint = System.Math.Round(dewPoint,1);
				}
				else
				{
					dewPoint = 0;
				}
				strData += dewPoint.ToString("000.0") ;
					if(fileCurrentData != null)
					{
						if(lOffsetPos != 0)
						{
							fileStreamCurrentData.Seek(lOffsetPos, SeekOrigin.Begin);
						}
						fileCurrentData.WriteLine(strData);
						fileCurrentData.Flush();
					}
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Writes one CSV row at lOffsetPos, or at the stream's current position when lOffsetPos is
		/// 0. Offsets passed in are positions after a written row, so 0 is free to mean append.
		/// </summary>
		void WriteCurrentData(long lOffsetPos)
		{
			try
			{
				string strData = "";
				double dewPoint = 0;
				// The counter is raised before formatting, so the row shows the new number.
				m_nSerialNo ++;
				strData = m_nSerialNo.ToString() + ",";
				strData += m_dtDataTime.ToString("MM/dd/yyyy HH:mm:ss") + ",";
				strData += m_dbTemperature.ToString("00.0") + ",";
				// Alarm values of 300, -300, 200 and -1 are treated as unset and leave their
				// columns empty.
				if(objGraphPage.HighTemperatureAlarmValue == 300)
				{
					strData +=  ",";
				}
				else
				{
					if(objGraphPage.IsCelcius)
					{
						strData += objGraphPage.HighTemperatureAlarmValue.ToString("00.0") + ",";
					}
					else
					{
						// In Fahrenheit mode the alarm is held in °F and converted to °C to match
						// the Celsius temperature column. Example: 86 gives (86 − 32) × 5 / 9 =
						// 30, written as 30.0.
						decimal dbTempInF = (((objGraphPage.HighTemperatureAlarmValue - 32) * (5))/9);
						strData +=  dbTempInF.ToString("00.0") + ",";
					}
				}
				if(objGraphPage.LowTemperatureAlarmValue == -300)
				{
					strData +=  ",";
				}
				else
				{
					if(objGraphPage.IsCelcius)
					{
						strData += objGraphPage.LowTemperatureAlarmValue.ToString("00.0") + ",";
					}
					else
					{
						decimal dbTempInF = (((objGraphPage.LowTemperatureAlarmValue - 32) * (5))/9);
						strData +=  dbTempInF.ToString("00.0") + ",";
					}
				}
				strData += m_byteHumidity.ToString() + ",";
				if(objGraphPage.HighRHAlarmValue == 200)
				{
					strData +=  ",";
				}
				else
				{
					strData += objGraphPage.HighRHAlarmValue.ToString() + ",";
				}
				if(objGraphPage.LowRHAlarmValue == -1)
				{
					strData +=  ",";
				}
				else
				{
					strData += objGraphPage.LowRHAlarmValue.ToString() + ",";
				}
				if(m_byteHumidity != 0)
				{
					// Example: 20 °C at 50 %RH gives FDP ≈ 0.9427, a dew point of about 9.27,
					// written as 009.3. Zero humidity skips the logarithm of 0 and writes 000.0.
					double dbFDP =  (0.66077 + (7.5 * m_dbTemperature / (237.3+m_dbTemperature)) + (System.Math.Log10(m_byteHumidity) - 2));
					dewPoint = ((0.66077-dbFDP) * 237.3) / (dbFDP-8.16077);
					dewPoint = System.Math.Round(dewPoint,1);
				}
				else
				{
					dewPoint = 0;
				}
				strData += dewPoint.ToString("000.0");
					if(fileCurrentData != null)
					{
						if(lOffsetPos != 0)
						{
							fileStreamCurrentData.Seek(lOffsetPos, SeekOrigin.Begin);
						}
						fileCurrentData.WriteLine(strData);
						fileCurrentData.Flush();
						// Updated only after an actual write, for the pacing check in
						// WriteDataToFile.
						m_dtPreviousWriteTime = m_dtDataTime;
					}
				// Checked after the write, so row 31999 is included in the file that
				// StartNewSession copies away.
				if(m_nSerialNo == 31999)  //start new session
				{
					StartNewSession();
				}
			}
			catch(Exception ex)
			{
			}
		}

		//Process USB connect message
		void OnDeviceConnected(object sender, EventArgs e)
		{
			// Enables the menu and starts a new worker. The worker rotates the backups and opens a
			// fresh file, so each connection begins its own session.
			try
			{
				enableMonitorItem.Enabled = false;
				disableMonitorItem.Enabled = true;
				saveDataItem.Enabled = true;
				currentDataToExcelItem.Enabled = true;
				// The graph and its plugins learn of the connection before sampling starts.
				objGraphPage.DeviceConnected = true;
				objGraphPage.PM.DeviceConnected();
				notifyIcon.ShowBalloonTip(2, "OM-EL-USB-RT", "Device connected", System.Windows.Forms.ToolTipIcon.Info);	
				m_bDeviceRemoved = false;
				m_bMonitoringDisabled = false;

				ProcessThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProcess));	
				ProcessThread.Priority = ThreadPriority.Normal;
				ProcessThread.Start();
			}
			catch(Exception ex)
			{
			}
		}

		//Process USB disconnect message
		void OnDeviceDisconnected(object send, EventArgs e)
		{
			try
			{
				// The thread is aborted, and has ended, before the final row is written and the file
				// is closed, so the thread and this handler do not write to the stream at the same time.
				if(ProcessThread != null)
				{
					ProcessThread.Abort();
					ProcessThread.Join();
				}
				if(objGraphPage != null)
				{
                    // Plugins are told of the disconnect before the last row is written.
                    objGraphPage.PM.DeviceDisconnected();
					objGraphPage.DeviceConnected = false;
					if(m_bSerialNoModified)
						m_nSerialNo ++;
					m_bSerialNoModified = false;
					WriteCurrentData(0);
				}
				if(fileCurrentData != null)
					fileCurrentData.Close();
				if(fileStreamCurrentData != null)
					fileStreamCurrentData.Close();

				m_nSerialNo = 0;
				string	strTempFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) 
					+ @"\OM-EL-USB-RT\SessionGraphData.txt";
				if(File.Exists(strTempFile))
				{
					File.Delete(strTempFile);
				}

				// With both flags set, the tooltip shows only the title, and exit or shutdown skip
				// the last row and the save prompt.
				m_bDeviceRemoved = true;
				m_bMonitoringDisabled = true;
				enableMonitorItem.Enabled = false;
				disableMonitorItem.Enabled = false;
				saveDataItem.Enabled = false;
				currentDataToExcelItem.Enabled = false;
				notifyIcon.ShowBalloonTip(2, "OM-EL-USB-RT", "Device disconnected", System.Windows.Forms.ToolTipIcon.Info);
				//Ask to save data
				if(!objGraphPage.NoBackup)
				{
					// The prompt appears after the device is gone, while the closed session file
					// is still on disk for SaveData to copy.
					DialogResult r = MessageBox.Show("Do you want to save data for current session?","OM-EL-USB-RT", MessageBoxButtons.YesNo);	
					if(r == DialogResult.Yes)
					{
						SaveData();
					}
				}
			}
			catch(Exception ex)
			{
			}
		}


		/// <summary>
		/// Restores the graph window on whichever tab it was last left, whereas Graph Data forces
		/// the rolling view.
		/// </summary>
		private void notifyIcon_DoubleClick(object Sender, System.EventArgs e)
		{
			objGraphPage.WindowState = FormWindowState.Normal;
			objGraphPage.Show();		
			objGraphPage.BringToFront();
			objGraphPage.Activate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					// The handle is unregistered only when the component container exists, and
					// InitializeComponent creates that container.
					USBComponent.UnRegisterWindowsHandle();
					notifyIcon.Dispose();
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			try
			{
				this.components = new System.ComponentModel.Container();
				this.contextMenu = new System.Windows.Forms.ContextMenu();
				this.enableMonitorItem = new System.Windows.Forms.MenuItem();
				this.disableMonitorItem = new System.Windows.Forms.MenuItem();
				this.saveDataItem = new System.Windows.Forms.MenuItem();
				this.dashItem = new System.Windows.Forms.MenuItem();
				this.graphDataItem = new System.Windows.Forms.MenuItem();
				this.excelGraphItem = new System.Windows.Forms.MenuItem();
				this.savedDataToExcelItem = new System.Windows.Forms.MenuItem();
				this.currentDataToExcelItem = new System.Windows.Forms.MenuItem();
				this.dashItem2 = new System.Windows.Forms.MenuItem();
				this.settingsItem = new System.Windows.Forms.MenuItem();
				this.dashItem3 = new System.Windows.Forms.MenuItem();
				this.exitItem = new System.Windows.Forms.MenuItem();
				this.dashItem4 = new System.Windows.Forms.MenuItem();
				this.aboutBoxItem = new System.Windows.Forms.MenuItem();
				this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
				this.USBComponent = new EL_USB_RT_USBLib.USBHidComponent(this.components);
				this.SuspendLayout();
				// 
				// contextMenu
				// 
				this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.enableMonitorItem,
																							 this.disableMonitorItem,
																							 this.saveDataItem,
																							 this.dashItem,
																							 this.graphDataItem,
																							 this.excelGraphItem,
																							 this.dashItem2,
																							 this.settingsItem,
																							 this.dashItem3,
																							 this.aboutBoxItem,
																							 this.dashItem4,
																							 this.exitItem});
				// 
				// enableMonitorItem
				// 
				this.enableMonitorItem.Enabled = false;
				this.enableMonitorItem.Index = 0;
				this.enableMonitorItem.Text = "Enable Monitoring";
				this.enableMonitorItem.Click += new System.EventHandler(this.enablemonitor_Click);
				// 
				// disableMonitorItem
				// 
				this.disableMonitorItem.Enabled = false;
				this.disableMonitorItem.Index = 1;
				this.disableMonitorItem.Text = "Disable Monitoring";
				this.disableMonitorItem.Click += new System.EventHandler(this.disablemonitor_Click);
				// 
				// saveDataItem
				// 
				this.saveDataItem.Enabled = false;
				this.saveDataItem.Index = 2;
				this.saveDataItem.Text = "Save Data";
				this.saveDataItem.Click += new System.EventHandler(this.saveData_Click);
				// 
				// dashItem
				// 
				this.dashItem.Index = 3;
				this.dashItem.Text = "-";
				// 
				// graphDataItem
				// 
				this.graphDataItem.Index = 4;
				this.graphDataItem.Text = "Graph Data";
				this.graphDataItem.Click += new System.EventHandler(this.graphData_Click);
				// 
				// excelGraphItem
				// 
				this.excelGraphItem.Index = 5;
				this.excelGraphItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.savedDataToExcelItem,
																								this.currentDataToExcelItem});
				this.excelGraphItem.Text = "Export Data to Excel";
				// 
				// savedDataToExcelItem
				// 
				this.savedDataToExcelItem.Index = 0;
				this.savedDataToExcelItem.Text = "Saved Data";
				this.savedDataToExcelItem.Click += new System.EventHandler(this.savedDataToExcel_Click);
				// 
				// currentDataToExcelItem
				// 
				this.currentDataToExcelItem.Enabled = false;
				this.currentDataToExcelItem.Index = 1;
				this.currentDataToExcelItem.Text = "Current Data";
				this.currentDataToExcelItem.Click += new System.EventHandler(this.currentDataToExcel_Click);
				// 
				// dashItem2
				// 
				this.dashItem2.Index = 6;
				this.dashItem2.Text = "-";
				// 
				// settingsItem
				// 
				this.settingsItem.Index = 7;
				this.settingsItem.Text = "Settings";
				this.settingsItem.Click += new System.EventHandler(this.settingsItem_Click);
				// 
				// dashItem3
				// 
				this.dashItem3.Index = 8;
				this.dashItem3.Text = "-";
				// 
				// aboutBoxItem
				// 
				this.aboutBoxItem.Index = 9;
				this.aboutBoxItem.Text = "About OM-EL-USB-RT";
				this.aboutBoxItem.Click += new System.EventHandler(this.aboutBoxItem_Click);
				// 
				// dashItem4
				// 
				this.dashItem4.Index = 10;
				this.dashItem4.Text = "-";
				// 
				// exitItem
				// 
				this.exitItem.Index = 11;
				this.exitItem.Text = "Exit";
				this.exitItem.Click += new System.EventHandler(this.exitItem_Click);
				// 
				// notifyIcon
				// 
				this.notifyIcon.ContextMenu = this.contextMenu;
				this.notifyIcon.Visible = true;
				this.notifyIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseMove);
				this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
				this.notifyIcon.Icon = new System.Drawing.Icon(this.GetType(), "EL-USB-RT.ico");
				// 
				// ELUSBRT
				// 
				this.ClientSize = new System.Drawing.Size(10, 10);
				this.ControlBox = false;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "OMELUSBRT";
				this.ShowIcon = false;
				this.ShowInTaskbar = false;
				this.Text = "ELUSBRTApp";
				this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				this.Load += new System.EventHandler(this.ELUSBRT_Load);
				this.ResumeLayout(false);

			}
			catch(Exception ex)
			{
			}
		}
		#endregion
	}
}
