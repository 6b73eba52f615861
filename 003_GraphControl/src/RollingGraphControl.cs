using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GraphControl
{
	/// <summary>
	/// Rolling chart control - graphs temperature, humidity and dew point readings.
	/// </summary>
	public class RollingGraphControl : System.Windows.Forms.UserControl
	{
		#region Constants
		private const int m_iOutofRangeVal = 55;
		#endregion

		#region Variables
		/// <summary>
		/// This counter is static, so it is shared by every instance of the control. Only the first
		/// call made on any instance adds a reading right away.
		/// </summary>
		private static int m_iCount = 0;
		// Delay between adding points to the plot area
		private int m_iDelay;

		// Centigrade:  Initialize to max and min increments of 10's.
		private int m_iCelsius_Max;
		private int m_iCelsius_Min;

		// Fahrenheit:  Initialize to the corresponding min and max in Fahrenheit.
		private int m_iFahrenheit_Min;

		// Starting point of drawing.
		private DateTime m_StartingTimeStamp;
		private int m_iPixelsPer1;
		private int m_iLineDifference;
		private Color m_ChartBackColor;

		// Determine if Centigrade or Fahrenheit is selected.
		private bool m_bCentigrade;

		// Fahrenheit min and max.
		private float m_fFahrenheitMin;
		private float m_fFahrenheitMax;

		// Panel divider (Max - Min).
		private float m_fPanelDividerF;

		// Drawing factor to multiply for the panel height - to achieve (0,0).
		private float m_fDrawingFactorF;

		// Values which are out of range are automatically given by this value - lesser than all other temperature values.
		private float m_fOutOfRangeCelsiusVal;
		private float m_fOutOfRangeFahrenVal;

		private Panel ChartPanel;
		private Panel LegendPanel;
		private GroupBox gbxPanelContainer;

		// Temperature, humidity and dew point values.
		private float[] m_TempratureValues;
		private float[] m_HumidityValues;
		private float[] m_CentigradeDewPoints;
		private float[] m_Fahrenheitvalues;
		private float[] m_FahrenheitDewPoints;
		private ArrayList m_CentigradeDewPtList;
		private ArrayList m_FahrenheitDewPtList;

		// Starting offset of the vertical grid lines.
		private int m_iCurrentYGridStart;

		private int m_iCurrentNumberOfValues;

		// Temperature minimum.
		private float m_fyTempLimMin;

		// Temperature maximum.
		private float m_fyTempLimMax;

		// Panel divider (to divide according to Celsius) - Total of max - min values.
		private float m_fPanelDivider;

		// Drawing factor (to get the correct position for drawn values).
		private float m_fDrawingFactor;

		// Pens for temperature, humidity and dew points.
		private Pen m_TempPen;
		private Pen m_HumidityPen;
		private Pen m_DewPointPen;

		// Unit division in pixels - Centigrade, Fahrenheit, Humidity and Time.
		private float m_fCentigradeUnit;
		private float m_fFahrenheitUnit;
		private float m_fHumidityUnit;
		private float m_fTimeUnit;

		// Legend labels.
		private Label lblTempLegend;
		private Label lblHumidityLegend;
		private Label lblDewPointLegend;

		#endregion
		#region Accessors

		/// <summary>
		/// Setter for minimum Celsius value.
		/// </summary>
		public float YTempLimMin
		{
			get
			{
				return m_fyTempLimMin;
			}
			set
			{
				m_fyTempLimMin = value;
			}
		}

		/// <summary>
		/// Setter for maximum Celsius value.
		/// </summary>
		public float YTempLimMax
		{
			get
			{
				return m_fyTempLimMax;
			}
			set
			{
				m_fyTempLimMax = value;
			}
		}

		/// <summary>
		/// Setter for time delay, between which readings are added.
		/// </summary>
		public int Delay
		{
			get
			{
				return m_iDelay;
			}
			set
			{
				m_iDelay = value;
			}
		}

		#endregion
		#region Methods and Events

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// RollingGraphControl Constructor.
		/// </summary>
		public RollingGraphControl()
		{
			try
			{
				InitializeComponent();

				LoadDefaultValues();
			
				// Initialize the chart.
				InitChart();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Default values are loaded for a certain parameters.
		/// </summary>
		private void LoadDefaultValues()
		{
			try
			{			
				// Blue humidity pen.
				m_HumidityPen = new Pen(Color.DeepSkyBlue);	
			
				// RED COLOR FOR THE TEMPERATURE LINE.
				m_TempPen = new Pen(Color.Red);			
	
				// Yellow Dew point pen.
				m_DewPointPen = new Pen(Color.Chartreuse);	
	
				// Default pixel for the plot drawn - vertical axis.
				m_iPixelsPer1 = 10;
								
				// Black chart's background color.
				m_ChartBackColor = Color.Black;
			
				// All parameters with respect to the axes drawn.
				m_iCurrentYGridStart = 0;
				m_iLineDifference = 1;
	
				// 120 readings are kept, which will then be considered for the scroll.
				// Initialize the temperature and humidity lists.
				m_TempratureValues = new float[120];
				m_HumidityValues = new float[120];
				m_CentigradeDewPoints = new float[120];
				m_Fahrenheitvalues = new float[120];
				m_FahrenheitDewPoints = new float[120];
			
				// Initialize the temperature and dew points to out of range values, so that they are not graphed early on.
				m_fOutOfRangeCelsiusVal = m_fyTempLimMin - m_iOutofRangeVal;
				m_fOutOfRangeFahrenVal = m_fFahrenheitMin - m_iOutofRangeVal;

				// Move out of range values in each of the respective arrays.
				for(int i = 0; i < m_TempratureValues.Length; i++)
					m_TempratureValues[i] = m_fOutOfRangeCelsiusVal;

				// Move negative out of range in humidity values as humidity lies between 0 and 100.
				for(int i = 0; i < m_HumidityValues.Length; i++)
					m_HumidityValues[i] = -1;
			
				for(int i = 0; i < m_CentigradeDewPoints.Length; i++)
				{
					m_CentigradeDewPoints[i] = m_fOutOfRangeCelsiusVal;
					// The dew point lists start with 120 entries so that AddValue can assign by
					// index without growing them.
					m_CentigradeDewPtList.Add(m_fOutOfRangeCelsiusVal);
				}
			
				for(int i = 0; i < m_Fahrenheitvalues.Length; i++)
					m_Fahrenheitvalues[i] = m_fOutOfRangeFahrenVal;
			
				for(int i = 0; i < m_FahrenheitDewPoints.Length; i++)
				{
					m_FahrenheitDewPoints[i] = m_fOutOfRangeFahrenVal;
					m_FahrenheitDewPtList.Add(m_fOutOfRangeFahrenVal);
				}
			
				// This keeps track of the current number of values - allows only the newest 120 samples to be displayed.
				m_iCurrentNumberOfValues = 0;
					
				// Fahrenbeit Max and Min.
				if((m_fFahrenheitMax > 0 && m_fFahrenheitMin >= 0) ||
					(m_fFahrenheitMax <= 0 && m_fFahrenheitMin < 0))
				{
					// Panel divider initially is the difference between Max - Min.
					m_fPanelDividerF = m_fFahrenheitMax - m_fFahrenheitMin;
					// Drawing factor initially is 1.
					m_fDrawingFactorF = 1;
				}

				// When the range straddles zero, the drawing factor is the share of the height
				// above zero. For 60 and -10 the divider is 70 and the factor is 60/70, about
				// 0.857.
				if(m_fFahrenheitMax > 0 && m_fFahrenheitMin < 0)
				{
					m_fPanelDividerF = m_fFahrenheitMax - m_fFahrenheitMin;
					m_fDrawingFactorF = m_fFahrenheitMax / m_fPanelDividerF;
				}

				// Centigrade Max and Min.
				if((m_fyTempLimMax > 0 && m_fyTempLimMin >= 0) ||
					(m_fyTempLimMax <= 0 && m_fyTempLimMin < 0))
				{
					// Panel divider initially is the difference between Max - Min.
					m_fPanelDivider = m_fyTempLimMax - m_fyTempLimMin;
					// Drawing factor initially is 1.
					m_fDrawingFactor = 1;
				}

				if(m_fyTempLimMax > 0 && m_fyTempLimMin < 0)
				{
					m_fPanelDivider = m_fyTempLimMax - m_fyTempLimMin;//total
					m_fDrawingFactor = m_fyTempLimMax / m_fPanelDivider;
				}
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Refreshes the chart.
		/// </summary>
		public void RefreshControl()
		{
			try
			{
				PostInitChart();				
				DrawChart();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Method to add temperature and humidity values in the control.
		/// </summary>
		/// <param name="temprature">Temperature</param>
		/// <param name="humidity">Humidity</param>
		/// <param name="centigrade">Index which indicates whether values are to be read in Centigrade</param>
		public void ShowRollingGraph(float temprature, float humidity, bool centigrade)
		{
			try
			{	
				m_bCentigrade = centigrade;

				// The count keeps growing, and only the value 1 is treated specially.
				m_iCount++; // m_count is incremented after each iteration

				// The first reading is plotted at once and starts the delay timer. Later calls add
				// a point only after at least m_iDelay seconds have passed, and other calls in
				// between are dropped.
				if(m_iCount == 1)
				{
					AddValue(temprature,humidity);  // function that adds the value to the control
					m_StartingTimeStamp = DateTime.Now;
				}
				
				//If a interval of 30 (m_iDelay)Sec has elapsed, add new points.
				if(m_iCount >1)
				{
					if (DateTime.Now.Subtract(m_StartingTimeStamp).TotalSeconds >= m_iDelay)
					{
						AddValue(temprature,humidity);  // function that adds the value to the control
						m_StartingTimeStamp = DateTime.Now; 
					}
				}
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Calculates the dew point based on Temperature and Humidity.
		/// </summary>
		/// <param name="fRealTemp">Centigrade temperature</param>
		/// <param name="fRealRH">Humidity</param>
		/// <returns>Dew Point in Centigrade</returns>
		private double CalcDewPoint(float fRealTemp, float fRealRH)
		{
		try
		{
			// log10 of zero is negative infinity, so zero humidity skips the formula and gives a
			// dew point of 0.
			if (fRealRH != 0)
			{
				// Using 7.5 as t is in centigrade and rh relative humidity
				double log10RH = 0.66077+(float)(7.5*fRealTemp/(237.3+fRealTemp))+(Math.Log10(fRealRH)-2);
                // This is a Magnus-type formula on log10 values. For 20 C and 50 % the
                // intermediate value is 0.66077 + 0.58298 - 0.30103 = 0.94272, which gives a dew
                // point of about 9.3 C.
                double Dewpoint = ((float)((0.66077 - log10RH)*237.3))/(log10RH - 8.16077);
				return Dewpoint;
			}
			return 0;
		}
		catch(Exception)
		{
			return 0; 
		}
		}

		/// <summary>
		/// Method to add temperature and humidity values in the control.
		/// </summary>
		/// <param name="fTemp">Temperature</param>
		/// <param name="fRH">Humidity</param>
		private void AddValue(float fTemp, float fRH)
		{
			try
			{
				float fCentigradeDp = 0;

				// Limit the values to (Max, min) per 10's (e.g. 60 - 10) and character should be 
				// less than 4 for temperature display.
				if(fTemp > m_iCelsius_Max)
					fTemp = (float)m_iCelsius_Max;

				// Clamping keeps the temperature within -10..60, so the range check below always
				// passes and the temperature array shifts on every call.
				if(fTemp < m_iCelsius_Min)
					fTemp = (float)m_iCelsius_Min;

				// If within range - before out of range in case of Fahrenheit.
				if(fTemp <= m_iCelsius_Max && fTemp >= m_iCelsius_Min)
				{
					// Shift everything to the left - remove first value.
					for(int i = 0; i < (m_TempratureValues.Length-1); i++)
						m_TempratureValues[i] = m_TempratureValues[i + 1];
				
					// Set the last value to the current value.
					m_TempratureValues[m_TempratureValues.Length-1] = fTemp;
				}

				// Humidity outside 0..100 is not stored, so that series does not shift for that
				// call. The dew point and Fahrenheit series still do.
				if(fRH <= 100 && fRH >= 0)
				{
					// Shift everything to the left - remove first value.
					for(int i = 0; i < (m_HumidityValues.Length-1); i++)
						m_HumidityValues[i] = m_HumidityValues[i + 1];
				
					// Set the last value to the current value.
					m_HumidityValues[m_HumidityValues.Length-1] = fRH;
				}

				// Dew point in Centigrade.
				if(fRH != 0)
					fCentigradeDp = (float)CalcDewPoint(fTemp,fRH);
		
				// Shift everything to the left - remove first value.
				for(int i = 0; i < (m_CentigradeDewPoints.Length-1); i++)
				{
					m_CentigradeDewPoints[i] = m_CentigradeDewPoints[i + 1];
					m_CentigradeDewPtList[i] = m_CentigradeDewPtList[i + 1];
				}
				
				// Centigrade dew point.
				m_CentigradeDewPoints[m_CentigradeDewPoints.Length-1] = fCentigradeDp;
				m_CentigradeDewPtList[m_CentigradeDewPoints.Length-1] = fCentigradeDp;

				// Convert the Centigrade to Fahrenheit.
				fCentigradeDp = (float)(1.8*fCentigradeDp)+32;
					
				// Shift everything to the left - remove first value.
				for(int i = 0; i < (m_FahrenheitDewPoints.Length-1); i++)
				{
					m_FahrenheitDewPoints[i] = m_FahrenheitDewPoints[i + 1];
					m_FahrenheitDewPtList[i] = m_FahrenheitDewPtList[i + 1];
				}
				
				// Fahrenheit dew point.
				m_FahrenheitDewPoints[m_FahrenheitDewPoints.Length-1] = fCentigradeDp;
				m_FahrenheitDewPtList[m_FahrenheitDewPoints.Length-1] = fCentigradeDp;
				
				// Convert the Centigrade to Fahrenheit.
				float fFahrTemp = (float)(1.8*fTemp)+32;

				// Shift everything to the left - remove first value.
				for(int i = 0; i < (m_Fahrenheitvalues.Length-1); i++)
					m_Fahrenheitvalues[i] = m_Fahrenheitvalues[i + 1];
				
				// Set the last value to the current value.
				m_Fahrenheitvalues[m_Fahrenheitvalues.Length-1] = fFahrTemp;
							
				// Increment the number of values.
				if(m_iCurrentNumberOfValues < m_TempratureValues.Length)
					m_iCurrentNumberOfValues++;
						
				// Increment or re-set the current grid starting value.
				if(m_iCurrentYGridStart < ((m_iPixelsPer1 * m_iLineDifference)- 1))
				{
					m_iCurrentYGridStart++;
				}
				else
				{
					m_iCurrentYGridStart = 0;
				}

				// Draw the chart.
				DrawChart();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Initialize the chart.
		/// </summary>
		public void InitChart()
		{
			try
			{
				m_iCurrentYGridStart = 0;

				// Initialize the chart.
				PostInitChart();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Initialize the chart.
		/// </summary>
		public void PostInitChart()
		{
			try
			{
				// Drawing uses a Graphics object from CreateGraphics, not the one from the paint
				// event, so it is created and disposed on every call.
				Graphics g = ChartPanel.CreateGraphics();

				// If height and width is available, draw the chart.
				if(ChartPanel.Height != 0 && ChartPanel.Width != 0)
				{
					// Clear
					g.Clear(m_ChartBackColor);

					// Draw the grid.
					DrawGrid();
				}

				// Dispose out of Graphics after every iteration.
				g.Dispose();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Draw the grid.
		/// </summary>
		private void DrawGrid()
		{
			try
			{
				Graphics g = ChartPanel.CreateGraphics();

				// Separate pen for the green lines.
				Pen GreenPen = new Pen(Color.Green);

				// Lines going up.
				for(int iY = ChartPanel.Size.Height/2 + (m_iPixelsPer1 * m_iLineDifference); iY < ChartPanel.Size.Height; iY += m_iPixelsPer1 * m_iLineDifference)
				{
					g.DrawLine(GreenPen, 0, iY, ChartPanel.Size.Width, iY);
				}

				// Lines going down.
				for (int iY = ChartPanel.Size.Height/2 - (m_iPixelsPer1 * m_iLineDifference); iY > 0; iY -= m_iPixelsPer1 * m_iLineDifference)
				{
					g.DrawLine(GreenPen, 0, iY, ChartPanel.Size.Width, iY);
				}
	
				// Vertical lines - time
				for (int iX = ChartPanel.Size.Width - m_iCurrentYGridStart; iX > 0; iX -= m_iPixelsPer1 * m_iLineDifference)
				{
					g.DrawLine(GreenPen, iX , 0 , iX , ChartPanel.Size.Height);
				}

				// Horizontal axis in the middle.
				g.DrawLine(GreenPen , 0 , ChartPanel.Size.Height/2 , ChartPanel.Size.Width, ChartPanel.Size.Height/2);

				g.Dispose();
				GreenPen.Dispose();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Change focus event.
		/// </summary>
		/// <param name="e">Event Args</param>
		protected override void OnGotFocus(EventArgs e)
		{
			try
			{
				base.OnGotFocus (e);
	
				DrawChart();
			}
			catch(Exception) {}
		}
	
		/// <summary>
		/// Draw the Chart.
		/// </summary>
		private void DrawChart()
		{
			try
			{
				// Post initialize the chart.
				PostInitChart();
				
				Graphics g = ChartPanel.CreateGraphics();
				Pen RedPen = new Pen(Color.Red);
				Pen BluePen = new Pen(Color.DeepSkyBlue);
				Pen YellowPen = new Pen(Color.Chartreuse);

				if(m_bCentigrade)
				{
					// Sort a copy of the daypoint values, so the list keeps its time order, to get their
					// minimum. Entries still at the fill value sort first and are passed over.
					ArrayList sortedDewPts = new ArrayList(m_CentigradeDewPtList);
					sortedDewPts.Sort();
					int iFirstReading = sortedDewPts.LastIndexOf(m_fOutOfRangeCelsiusVal) + 1;

					if(iFirstReading < sortedDewPts.Count)
					{
						float fMinDayPoint = (float)Convert.ToDouble(sortedDewPts[iFirstReading].ToString());
					
						// If the minimum of the daypoint obtained is maller than the dayTemplMin, change this. 
						if(fMinDayPoint < m_iCelsius_Min)
							m_fyTempLimMin =  (int)fMinDayPoint - 1;
					}

					// Celsius Max and Min.
					if((m_fyTempLimMax > 0 && m_fyTempLimMin >= 0) ||
						(m_fyTempLimMax <= 0 && m_fyTempLimMin < 0))
					{
						// Panel divider initially is the difference between Max - Min.
						m_fPanelDivider = m_fyTempLimMax - m_fyTempLimMin;
			
						// Drawing factor initially is 1.
						m_fDrawingFactor = 1;
					}

					if(m_fyTempLimMax > 0 && m_fyTempLimMin < 0)
					{
						m_fPanelDivider = m_fyTempLimMax - m_fyTempLimMin;
						m_fDrawingFactor = m_fyTempLimMax / m_fPanelDivider;
					}
	
					// Set the units according to new max and min values.
					m_fCentigradeUnit = (float) ChartPanel.Height /m_fPanelDivider ;
				}
				else
				{
					// Sort a copy of the daypoint values, as above, passing over the fill values.
					ArrayList sortedDewPts = new ArrayList(m_FahrenheitDewPtList);
					sortedDewPts.Sort();
					int iFirstReading = sortedDewPts.LastIndexOf(m_fOutOfRangeFahrenVal) + 1;

					if(iFirstReading < sortedDewPts.Count)
					{
						float fMinDayPoint = (float)Convert.ToDouble(sortedDewPts[iFirstReading].ToString());

						// If the minimum of the daypoint obtained is maller than the dayTemplMin, change this. 
						if(fMinDayPoint < m_iFahrenheit_Min)
							m_fFahrenheitMin = fMinDayPoint - 1;
					}

					// Fahrenbeit Max and Min.
					if((m_fFahrenheitMax > 0 && m_fFahrenheitMin >= 0) ||
						(m_fFahrenheitMax <= 0 && m_fFahrenheitMin < 0))
					{
						// Panel divider initially is the difference between Max - Min.
						m_fPanelDividerF = m_fFahrenheitMax - m_fFahrenheitMin;
			
						// Drawing factor initially is 1.
						m_fDrawingFactorF = 1;
					}

					if(m_fFahrenheitMax > 0 && m_fFahrenheitMin < 0)
					{
						m_fPanelDividerF = m_fFahrenheitMax - m_fFahrenheitMin;
						m_fDrawingFactorF = m_fFahrenheitMax / m_fPanelDividerF;
					}
	
					// Set the units according to new max and min values.
					m_fFahrenheitUnit = (float) ChartPanel.Height/m_fPanelDividerF;
				}
				
				// Set the units according to new max and min values.
				m_fTimeUnit = (float) ChartPanel.Width / (float) m_TempratureValues.Length;
				m_fHumidityUnit = (float) ChartPanel.Height / ((float) (100));
							
				// Dew Point pen setting.
				for(int i=0; i<(m_TempratureValues.Length - 1) ; i++)
				{
					if(m_bCentigrade)
					{
						// Dew point entries still at the fill value (-65, or -41 in Fahrenheit)
						// are skipped, so the empty history is not drawn. The +1 margin allows for
						// float rounding.
						if(m_CentigradeDewPoints[i] > (m_fOutOfRangeCelsiusVal + 1))
						{
							// If within range, draw the points - with respect to the drawing factor.
							if((m_fyTempLimMax > 0 && m_fyTempLimMin >= 0) ||
								(m_fyTempLimMax <= 0 && m_fyTempLimMin < 0))
							{
								g.DrawLine(RedPen , (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - (m_TempratureValues[i] - m_fyTempLimMin) * m_fCentigradeUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - (m_TempratureValues[(i + 1)] - m_fyTempLimMin )* m_fCentigradeUnit);
								g.DrawLine(YellowPen, (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - (m_CentigradeDewPoints[i] - m_fyTempLimMin) * m_fCentigradeUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - (m_CentigradeDewPoints[(i + 1)] - m_fyTempLimMin) * m_fCentigradeUnit);
							}
							else
							{
								// In the mixed-sign case, y = height × factor - value × unit. With
								// 150 pixels, a factor of 60/70 and about 2.14 pixels per degree,
								// 0 C falls at about 128.6, 60 C at 0 and -10 C at 150.
								g.DrawLine(RedPen , (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - m_TempratureValues[i] * m_fCentigradeUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - m_TempratureValues[(i + 1)] * m_fCentigradeUnit);
								g.DrawLine(YellowPen, (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - m_CentigradeDewPoints[i] * m_fCentigradeUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactor - m_CentigradeDewPoints[(i + 1)] * m_fCentigradeUnit);
							}
						}
					}
					else
					{
						if(m_FahrenheitDewPoints[i] > (m_fOutOfRangeFahrenVal + 1))
							// If within range, draw the points - with respect to the drawing factor.
							if((m_fFahrenheitMax > 0 && m_fFahrenheitMin >= 0) ||
								(m_fFahrenheitMax <= 0 && m_fFahrenheitMin < 0))
							{
								// Both Fahrenheit limits (140 and 14) are positive by default, so
								// the factor is 1 and y = height - (value - 14) × unit, with unit
								// = 150 / 126.
								g.DrawLine(RedPen , (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - (m_Fahrenheitvalues[i] - m_fFahrenheitMin) * m_fFahrenheitUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - (m_Fahrenheitvalues[(i + 1)] - m_fFahrenheitMin )* m_fFahrenheitUnit);
								g.DrawLine(YellowPen, (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - (m_FahrenheitDewPoints[i] - m_fFahrenheitMin) * m_fFahrenheitUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - (m_FahrenheitDewPoints[(i + 1)] - m_fFahrenheitMin) * m_fFahrenheitUnit);
							}
							else
							{
								g.DrawLine(RedPen , (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - m_Fahrenheitvalues[i] * m_fFahrenheitUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - m_Fahrenheitvalues[(i + 1)] * m_fFahrenheitUnit);
								g.DrawLine(YellowPen, (float) i * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - m_FahrenheitDewPoints[i] * m_fFahrenheitUnit , (float) (i + 1) * m_fTimeUnit , ChartPanel.Height * m_fDrawingFactorF - m_FahrenheitDewPoints[(i + 1)] * m_fFahrenheitUnit);
							}
					}
					// Humidity pen setting.
					if(m_HumidityValues[i] >= 0)
						// Humidity always lies between 0 - 100 and hence need no drawing factor - space at the bottom of chart is uniform for the humidity drawing.
						g.DrawLine(BluePen , (float) i * m_fTimeUnit , (float) ChartPanel.Height - (m_HumidityValues[i] * m_fHumidityUnit) , (float) (i + 1) * m_fTimeUnit , (float) ChartPanel.Height - (m_HumidityValues[(i + 1)] * m_fHumidityUnit));
				}

				// Dispose off the pens and graph.
				RedPen.Dispose();
				BluePen.Dispose();
				YellowPen.Dispose();
				g.Dispose();
			}
			catch(Exception) {}
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				if( disposing )
				{
					if (components != null)
					{
						components.Dispose();
					}
					m_TempPen.Dispose();
					m_HumidityPen.Dispose();
					m_DewPointPen.Dispose();
				}

				base.Dispose( disposing );
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			try
			{
				ChartPanel = new Panel();
				LegendPanel = new Panel();
				LegendPanel.Paint +=  new PaintEventHandler(LegendPanel_Paint);
				ChartPanel.Paint += new PaintEventHandler(ChartPanel_Paint);
				gbxPanelContainer = new GroupBox();
				this.SuspendLayout();

				// Chart area limits for Centigrade.
				// m_iCelsius_Max must override m_fyTempLimMax - done in functions.
				m_iCelsius_Max = 60;
				m_iCelsius_Min = -10;
				m_fyTempLimMax = 60;
				m_fyTempLimMin = -10;

				lblTempLegend = new Label();
				lblHumidityLegend = new Label();
				lblDewPointLegend = new Label();

				m_CentigradeDewPtList = new ArrayList();
				m_FahrenheitDewPtList = new ArrayList();

				// Chart area limits for Fahrenheit.
				// m_fFahrenheitMax is always greater than m_fFahrenheitMin - m_fFahrenheitMin is 1 less than the minimum temperature.
				// calculated, which is 32F less than 0C.
				m_fFahrenheitMax = 1.8f * m_fyTempLimMax + 32;
				m_fFahrenheitMin = 1.8f * m_fyTempLimMin + 32;
				m_iFahrenheit_Min = int.Parse(m_fFahrenheitMin.ToString());

				// Label for the Legend. 
				lblTempLegend.Location = new Point(60, 0);
				lblTempLegend.Text = "Temperature";
				lblTempLegend.Size = new Size(70, 13);

				lblHumidityLegend.Location = new Point(185, 0);
				lblHumidityLegend.Text = "Humidity";
				lblHumidityLegend.Size = new Size(65, 13);

				lblDewPointLegend.Location = new Point(310, 0);
				lblDewPointLegend.Text = "Dew Point";
				lblDewPointLegend.Size = new Size(65, 13);

				// Legend Panel.
				LegendPanel.Location = new Point(10, 175);
				LegendPanel.Size = new Size(450, 15);

				// Groupbox container for the panels.
				gbxPanelContainer.Location = new Point(0, 0);
				gbxPanelContainer.Text = "Current Readings";
				gbxPanelContainer.Size = new Size(470, 200);

				// Chart area - panel with drawn values.
				ChartPanel.Location = new Point(10, 13);
				ChartPanel.Name = "ChartPanel";
				ChartPanel.Size = new Size(450, 150);
				ChartPanel.TabIndex = 0;

				this.Controls.Add(gbxPanelContainer);
				gbxPanelContainer.Controls.Add(ChartPanel);
				gbxPanelContainer.Controls.Add(LegendPanel);

				// Sort out the controls to the legend panel.
				LegendPanel.Controls.Add(lblTempLegend);
				LegendPanel.Controls.Add(lblHumidityLegend);
				LegendPanel.Controls.Add(lblDewPointLegend);

				Name = "ChartControlForm";
				ResumeLayout(false);
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Legend Panel - with temperature, humidity, dew point values.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LegendPanel_Paint(object sender, PaintEventArgs e)
		{
			try
			{					
				// The legend line colours match the pens used for the plotted series. Each line
				// sits to the left of its label.
				Graphics g = LegendPanel.CreateGraphics();

				// Legend labels.
				g.DrawLine(m_TempPen, 4, 5, 52, 5);
				g.DrawLine(m_HumidityPen, 130, 5, 175, 5);
				g.DrawLine(m_DewPointPen, 250, 5, 300, 5);

				g.Dispose();	
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Chart panel area.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChartPanel_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				// Every repaint redraws the whole chart from the stored arrays, so nothing drawn
				// earlier has to persist.
				DrawChart();
			}
			catch(Exception) {}
		}

		private void ChartPanel_GotFocus(object sender, EventArgs e)
		{
			try
			{
				DrawChart();
			}
			catch(Exception) {}
		}

		#endregion

	}
}
