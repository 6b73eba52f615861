using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GraphControl
{
	/// <summary>
	/// Session chart control - graphs a whole session file (temperature, humidity and dew point
	/// against time) with its alarm levels. Dragging across the plot zooms into that span of time.
	/// </summary>
	public class SessionGraphControl : System.Windows.Forms.UserControl
	{
		#region Variables
		// Columns of the session file: serial, time, temperature (°C), high alarm, low alarm,
		// humidity (%RH), high RH alarm, low RH alarm, dew point (°C).
		private const int m_iTemperature = 2;
		private const int m_iHighAlarm = 3;
		private const int m_iLowAlarm = 4;
		private const int m_iHumidity = 5;
		private const int m_iHighRHAlarm = 6;
		private const int m_iLowRHAlarm = 7;
		private const int m_iDewPoint = 8;

		/// <summary>
		/// One row of the session file. Values holds the file's columns by their index; an empty
		/// column (an alarm that is off) is NaN.
		/// </summary>
		private class Reading
		{
			public DateTime Time;
			public float[] Values = new float[m_iDewPoint + 1];
		}

		// Determine if Centigrade or Fahrenheit is selected.
		private bool m_bCentigrade;
		private string m_strFileName;
		private bool m_bShowAlarms;

		// Temperature minimum and maximum in Centigrade.
		private float m_fyTempLimMin = -10;
		private float m_fyTempLimMax = 60;

		// Temperature range of the plot, in the selected unit.
		private float m_fPlotMin;
		private float m_fPlotMax;

		// Rows of the file, in the order they were written.
		private ArrayList m_Readings = new ArrayList();

		// Span of time shown, and the spans shown before each zoom step.
		private DateTime m_ViewStart;
		private DateTime m_ViewEnd;
		private Stack m_ZoomHistory = new Stack();

		// Where a drag across the plot started (-1 when there is none) and where it is now.
		private int m_iDragStartX = -1;
		private int m_iDragX;

		private GroupBox gbxPanelContainer;
		private Panel ChartPanel;
		private Panel LegendPanel;
		private Label lblTempLegend;
		private Label lblHumidityLegend;
		private Label lblDewPointLegend;
		private Label lblTempMax;
		private Label lblTempMid;
		private Label lblTempMin;
		private Label lblHumidityMax;
		private Label lblHumidityMid;
		private Label lblHumidityMin;
		private Label lblStartTime;
		private Label lblMidTime;
		private Label lblEndTime;
		#endregion

		#region Accessors
		/// <summary>
		/// Whether temperatures are shown in Centigrade (else Fahrenheit).
		/// </summary>
		public bool Centigrade
		{
			get { return m_bCentigrade; }
			set { m_bCentigrade = value; }
		}

		/// <summary>
		/// Session file shown.
		/// </summary>
		public string FileName
		{
			get { return m_strFileName; }
			set { m_strFileName = value; }
		}

		/// <summary>
		/// Setter for minimum Celsius value.
		/// </summary>
		public float YTempLimMin
		{
			get { return m_fyTempLimMin; }
			set { m_fyTempLimMin = value; }
		}

		/// <summary>
		/// Setter for maximum Celsius value.
		/// </summary>
		public float YTempLimMax
		{
			get { return m_fyTempLimMax; }
			set { m_fyTempLimMax = value; }
		}

		/// <summary>
		/// Number of zoom steps taken; 0 when the whole file shows.
		/// </summary>
		public int ZoomCount
		{
			get { return m_ZoomHistory.Count; }
		}
		#endregion

		#region Methods and Events
		/// <summary>
		/// SessionGraphControl Constructor.
		/// </summary>
		public SessionGraphControl()
		{
			try
			{
				InitializeComponent();
				UpdateAxisLabels();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Reads the session file and plots all of it.
		/// </summary>
		/// <param name="fileName">Session file</param>
		/// <param name="isCelsius">Whether temperatures are shown in Centigrade</param>
		public void ShowSessionGraph(string fileName, bool isCelsius)
		{
			try
			{
				m_strFileName = fileName;
				m_bCentigrade = isCelsius;
				ReadFile();
				m_ZoomHistory.Clear();
				if(m_Readings.Count > 0)
				{
					m_ViewStart = ((Reading)m_Readings[0]).Time;
					m_ViewEnd = ((Reading)m_Readings[m_Readings.Count - 1]).Time;
				}
				UpdateAxisLabels();
				ChartPanel.Invalidate();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Draws (true) or clears (false) the alarm levels of the file.
		/// </summary>
		/// <returns>false when no alarm level is set in the file</returns>
		public bool ShowAlarms(bool show)
		{
			try
			{
				bool bConfigured = false;
				foreach(Reading reading in m_Readings)
				{
					foreach(int column in new int[] { m_iHighAlarm, m_iLowAlarm, m_iHighRHAlarm, m_iLowRHAlarm })
					{
						if(!float.IsNaN(reading.Values[column]))
							bConfigured = true;
					}
				}
				if(!bConfigured)
					return false;

				m_bShowAlarms = show;
				ChartPanel.Invalidate();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Goes back one zoom step.
		/// </summary>
		public void ZoomOut()
		{
			try
			{
				if(m_ZoomHistory.Count > 0)
				{
					DateTime[] span = (DateTime[])m_ZoomHistory.Pop();
					m_ViewStart = span[0];
					m_ViewEnd = span[1];
					UpdateAxisLabels();
					ChartPanel.Invalidate();
				}
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Reads the rows of the file, after its header line. Rows that cannot be read are left out.
		/// </summary>
		private void ReadFile()
		{
			m_Readings.Clear();
			if(m_strFileName == null || !File.Exists(m_strFileName))
				return;

			// The program keeps writing the file, so it is opened for shared reading.
			using(StreamReader reader = new StreamReader(new FileStream(m_strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				reader.ReadLine();
				string strLine;
				while((strLine = reader.ReadLine()) != null)
				{
					string[] fields = strLine.Split(',');
					if(fields.Length <= m_iDewPoint)
						continue;
					try
					{
						Reading reading = new Reading();
						reading.Time = DateTime.ParseExact(fields[1], "MM/dd/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
						for(int column = m_iTemperature; column <= m_iDewPoint; column++)
						{
							// An alarm column is empty where that alarm is off.
							reading.Values[column] = fields[column].Trim().Length == 0 ? float.NaN : float.Parse(fields[column]);
						}
						m_Readings.Add(reading);
					}
					catch(FormatException) {}
				}
			}
		}

		/// <summary>
		/// Temperature in the selected unit.
		/// </summary>
		private float InUnit(float fCentigrade)
		{
			return m_bCentigrade ? fCentigrade : (float)(1.8 * fCentigrade) + 32;
		}

		/// <summary>
		/// Sets the temperature range (the limits, widened to the file's values) and the axis labels.
		/// </summary>
		private void UpdateAxisLabels()
		{
			float fMin = m_fyTempLimMin;
			float fMax = m_fyTempLimMax;
			foreach(Reading reading in m_Readings)
			{
				foreach(int column in new int[] { m_iTemperature, m_iDewPoint })
				{
					if(!float.IsNaN(reading.Values[column]))
					{
						fMin = Math.Min(fMin, reading.Values[column]);
						fMax = Math.Max(fMax, reading.Values[column]);
					}
				}
			}
			m_fPlotMin = InUnit((float)Math.Floor(fMin));
			m_fPlotMax = InUnit((float)Math.Ceiling(fMax));

			string strUnit = m_bCentigrade ? "°C" : "°F";
			lblTempMax.Text = m_fPlotMax.ToString("0.#") + strUnit;
			lblTempMid.Text = ((m_fPlotMax + m_fPlotMin) / 2).ToString("0.#") + strUnit;
			lblTempMin.Text = m_fPlotMin.ToString("0.#") + strUnit;

			if(m_Readings.Count == 0)
			{
				lblStartTime.Text = lblMidTime.Text = lblEndTime.Text = "";
				return;
			}
			lblStartTime.Text = TimeLabel(m_ViewStart);
			lblMidTime.Text = TimeLabel(m_ViewStart.AddTicks((m_ViewEnd - m_ViewStart).Ticks / 2));
			lblEndTime.Text = TimeLabel(m_ViewEnd);
		}

		private static string TimeLabel(DateTime time)
		{
			return time.ToString("MM/dd/yyyy") + "\n" + time.ToString("HH:mm:ss");
		}

		/// <summary>
		/// Horizontal position of a time in the shown span.
		/// </summary>
		private float TimeToX(DateTime time)
		{
			double dSpan = (m_ViewEnd - m_ViewStart).TotalSeconds;
			if(dSpan <= 0)
				return ChartPanel.Width / 2;
			return (float)((time - m_ViewStart).TotalSeconds / dSpan * ChartPanel.Width);
		}

		private float TemperatureToY(float fCentigrade)
		{
			return (m_fPlotMax - InUnit(fCentigrade)) / (m_fPlotMax - m_fPlotMin) * ChartPanel.Height;
		}

		private float HumidityToY(float fHumidity)
		{
			return ChartPanel.Height - fHumidity * ChartPanel.Height / 100;
		}

		/// <summary>
		/// Draws one column of the file as a line, broken where the column is empty.
		/// </summary>
		private void DrawColumn(Graphics g, Pen pen, int column)
		{
			bool bHumidity = column >= m_iHumidity && column <= m_iLowRHAlarm;
			ArrayList points = new ArrayList();
			foreach(Reading reading in m_Readings)
			{
				float fValue = reading.Values[column];
				if(float.IsNaN(fValue))
				{
					DrawPoints(g, pen, points);
					points.Clear();
					continue;
				}
				points.Add(new PointF(TimeToX(reading.Time), bHumidity ? HumidityToY(fValue) : TemperatureToY(fValue)));
			}
			DrawPoints(g, pen, points);
		}

		private static void DrawPoints(Graphics g, Pen pen, ArrayList points)
		{
			if(points.Count == 1)
			{
				PointF point = (PointF)points[0];
				g.DrawLine(pen, point.X - 2, point.Y, point.X + 2, point.Y);
			}
			else if(points.Count > 1)
			{
				g.DrawLines(pen, (PointF[])points.ToArray(typeof(PointF)));
			}
		}

		/// <summary>
		/// Chart panel area: grid, the file's columns, the alarm levels and the span being dragged.
		/// </summary>
		private void ChartPanel_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				Graphics g = e.Graphics;
				g.Clear(Color.Black);

				// Green grid, ten parts each way.
				Pen GreenPen = new Pen(Color.Green);
				for(int i = 1; i < 10; i++)
				{
					g.DrawLine(GreenPen, 0, ChartPanel.Height * i / 10, ChartPanel.Width, ChartPanel.Height * i / 10);
					g.DrawLine(GreenPen, ChartPanel.Width * i / 10, 0, ChartPanel.Width * i / 10, ChartPanel.Height);
				}
				GreenPen.Dispose();

				Pen RedPen = new Pen(Color.Red);
				Pen BluePen = new Pen(Color.DeepSkyBlue);
				Pen YellowPen = new Pen(Color.Chartreuse);
				DrawColumn(g, RedPen, m_iTemperature);
				DrawColumn(g, BluePen, m_iHumidity);
				DrawColumn(g, YellowPen, m_iDewPoint);

				if(m_bShowAlarms)
				{
					// Alarm levels are dashed, in the colour of their reading.
					RedPen.DashStyle = DashStyle.Dash;
					BluePen.DashStyle = DashStyle.Dash;
					DrawColumn(g, RedPen, m_iHighAlarm);
					DrawColumn(g, RedPen, m_iLowAlarm);
					DrawColumn(g, BluePen, m_iHighRHAlarm);
					DrawColumn(g, BluePen, m_iLowRHAlarm);
				}
				RedPen.Dispose();
				BluePen.Dispose();
				YellowPen.Dispose();

				if(m_iDragStartX >= 0)
				{
					g.DrawRectangle(Pens.White, Math.Min(m_iDragStartX, m_iDragX), 0, Math.Abs(m_iDragX - m_iDragStartX), ChartPanel.Height - 1);
				}
			}
			catch(Exception) {}
		}

		private void ChartPanel_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left && m_Readings.Count > 1)
			{
				m_iDragStartX = m_iDragX = e.X;
			}
		}

		private void ChartPanel_MouseMove(object sender, MouseEventArgs e)
		{
			if(m_iDragStartX >= 0)
			{
				m_iDragX = Math.Max(0, Math.Min(ChartPanel.Width, e.X));
				ChartPanel.Invalidate();
			}
		}

		/// <summary>
		/// The end of a drag shows the span of time dragged across, one zoom step further in.
		/// </summary>
		private void ChartPanel_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				if(m_iDragStartX < 0)
					return;
				int iEndX = Math.Max(0, Math.Min(ChartPanel.Width, e.X));
				int iLeft = Math.Min(m_iDragStartX, iEndX);
				int iRight = Math.Max(m_iDragStartX, iEndX);
				m_iDragStartX = -1;

				if(iRight - iLeft >= 2)
				{
					long lTicks = (m_ViewEnd - m_ViewStart).Ticks;
					DateTime start = m_ViewStart.AddTicks(lTicks * iLeft / ChartPanel.Width);
					DateTime end = m_ViewStart.AddTicks(lTicks * iRight / ChartPanel.Width);
					if(end > start)
					{
						m_ZoomHistory.Push(new DateTime[] { m_ViewStart, m_ViewEnd });
						m_ViewStart = start;
						m_ViewEnd = end;
						UpdateAxisLabels();
					}
				}
				ChartPanel.Invalidate();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Legend Panel - with temperature, humidity, dew point colours.
		/// </summary>
		private void LegendPanel_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				Pen RedPen = new Pen(Color.Red);
				Pen BluePen = new Pen(Color.DeepSkyBlue);
				Pen YellowPen = new Pen(Color.Chartreuse);
				e.Graphics.DrawLine(RedPen, 4, 7, 52, 7);
				e.Graphics.DrawLine(BluePen, 150, 7, 198, 7);
				e.Graphics.DrawLine(YellowPen, 290, 7, 338, 7);
				RedPen.Dispose();
				BluePen.Dispose();
				YellowPen.Dispose();
			}
			catch(Exception) {}
		}
		#endregion

		#region Component Designer generated code
		private static Label NewLabel(string strName, int x, int y, int width, int height, ContentAlignment align)
		{
			Label label = new Label();
			label.Name = strName;
			label.Location = new Point(x, y);
			label.Size = new Size(width, height);
			label.TextAlign = align;
			return label;
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			gbxPanelContainer = new GroupBox();
			ChartPanel = new Panel();
			LegendPanel = new Panel();
			this.SuspendLayout();

			// Temperature scale on the left, humidity scale on the right, times along the bottom.
			lblTempMax = NewLabel("lblTempMax", 2, 9, 50, 15, ContentAlignment.MiddleRight);
			lblTempMid = NewLabel("lblTempMid", 2, 138, 50, 15, ContentAlignment.MiddleRight);
			lblTempMin = NewLabel("lblTempMin", 2, 267, 50, 15, ContentAlignment.MiddleRight);
			lblHumidityMax = NewLabel("lblHumidityMax", 477, 9, 40, 15, ContentAlignment.MiddleLeft);
			lblHumidityMid = NewLabel("lblHumidityMid", 477, 138, 40, 15, ContentAlignment.MiddleLeft);
			lblHumidityMin = NewLabel("lblHumidityMin", 477, 267, 40, 15, ContentAlignment.MiddleLeft);
			lblHumidityMax.Text = "100%";
			lblHumidityMid.Text = "50%";
			lblHumidityMin.Text = "0%";
			lblStartTime = NewLabel("lblStartTime", 20, 280, 75, 28, ContentAlignment.TopCenter);
			lblMidTime = NewLabel("lblMidTime", 228, 280, 75, 28, ContentAlignment.TopCenter);
			lblEndTime = NewLabel("lblEndTime", 437, 280, 75, 28, ContentAlignment.TopCenter);

			// Chart area - panel with drawn values.
			ChartPanel.Location = new Point(57, 16);
			ChartPanel.Name = "ChartPanel";
			ChartPanel.Size = new Size(417, 260);
			ChartPanel.BackColor = Color.Black;
			ChartPanel.Paint += new PaintEventHandler(ChartPanel_Paint);
			ChartPanel.MouseDown += new MouseEventHandler(ChartPanel_MouseDown);
			ChartPanel.MouseMove += new MouseEventHandler(ChartPanel_MouseMove);
			ChartPanel.MouseUp += new MouseEventHandler(ChartPanel_MouseUp);

			// Legend Panel.
			lblTempLegend = NewLabel("lblTempLegend", 56, 0, 80, 15, ContentAlignment.MiddleLeft);
			lblTempLegend.Text = "Temperature";
			lblHumidityLegend = NewLabel("lblHumidityLegend", 202, 0, 70, 15, ContentAlignment.MiddleLeft);
			lblHumidityLegend.Text = "Humidity";
			lblDewPointLegend = NewLabel("lblDewPointLegend", 342, 0, 70, 15, ContentAlignment.MiddleLeft);
			lblDewPointLegend.Text = "Dew Point";
			LegendPanel.Location = new Point(57, 318);
			LegendPanel.Size = new Size(417, 15);
			LegendPanel.Paint += new PaintEventHandler(LegendPanel_Paint);
			LegendPanel.Controls.Add(lblTempLegend);
			LegendPanel.Controls.Add(lblHumidityLegend);
			LegendPanel.Controls.Add(lblDewPointLegend);

			// Groupbox container for the panels.
			gbxPanelContainer.Location = new Point(0, 0);
			gbxPanelContainer.Text = "Session Graph";
			gbxPanelContainer.Size = new Size(520, 340);
			gbxPanelContainer.Controls.Add(ChartPanel);
			gbxPanelContainer.Controls.Add(LegendPanel);
			gbxPanelContainer.Controls.AddRange(new Control[] { lblTempMax, lblTempMid, lblTempMin,
				lblHumidityMax, lblHumidityMid, lblHumidityMin, lblStartTime, lblMidTime, lblEndTime });

			this.Controls.Add(gbxPanelContainer);
			Name = "SessionGraphControl";
			Size = new Size(520, 346);
			ResumeLayout(false);
		}
		#endregion
	}
}
