/*
 * Shows a temperature and a relative-humidity reading as two vertical bars on a WinForms user
 * control, with a text readout beside each bar. Callers pass readings to ShowBargraph, which drops
 * readings that come before the Delay interval has passed. It then clamps the temperature and
 * scales it in Celsius or Fahrenheit to a bar height of up to 100 pixels, clears both bar panels
 * and redraws them. The scaled heights are stored in fields, so the Paint handler on either bar
 * panel can redraw both bars after Windows repaints them. Label text is set through methods that
 * pass the update to the UI thread when they are called from another thread.
 */
#region NameSpace
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
#endregion

namespace GraphControl
{
        /// <summary>
    /// This class will draw a bar graph for temperature and humidity
    /// </summary>
    public class BarGraphControl : UserControl
    {
        #region CONSTANTS
        /// <summary>
        /// Maximum and minimum temprature limit selected for graph plotting
        /// </summary>
        private const float m_fTempratureMax = 60.0f;
        private const float m_fTempratureMin = -10.0f;
        /// <summary>
        /// Also used as the baseline y pixel of both bars, which grow upward from y = 100 inside
        /// 110-pixel-tall panels.
        /// </summary>
        private const int m_iMaxHumidity = 100;
        /// <summary>
        /// These Fahrenheit limits are the Celsius limits converted: -10°C is 14°F and 60°C is
        /// 140°F.
        /// </summary>
        private const float m_fMaxTempF = 140.0f;
        private const float m_fminTempF = 14.0f;
        /// <summary>
        /// Scale factors map a reading to bar pixels so that the top limit reaches about 100: 60°C
        /// × 1.667 ≈ 100 and 140°F × 0.714 ≈ 100; humidity in percent is used as is.
        /// </summary>
        private const float m_fMultipleFactorC = 1.66666662693024f;
        private const float m_fMultipleFactorF = 0.714285731315613f;
        private const float m_fMultipleFactorH = 1f;

        #endregion

        #region PRIVATE VARIABLES
        private Pen m_redPen;
        private Pen m_deepSkyBluePen;
        /// <summary>
        /// Endpoints of the horizontal strokes that build each bar; X spans 15 to 35, centred in
        /// the 50-pixel-wide panels, and Y is rewritten on every draw.
        /// </summary>
        private Point m_StartPtforTemp;
        private Point m_EndPtforTemp;
        private Point m_StartPtforHumid;
        private Point m_EndPtforHumid;

        private Color blkColour = new Color();

        /******************************************
         * delay in drawing
         * ****************************************/
        private int m_iDelay;
        /// <summary>
        /// Minimum number of seconds between redraws in ShowBargraph; with zero or less, every call
        /// redraws.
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

        /// <summary>
        /// Static, so it counts calls across all instances; only the call that makes it 1 stamps
        /// the start time, and an instance whose stamp still holds the default DateTime passes the
        /// delay check on its first call.
        /// </summary>
        private static int m_iCount = 0;
        private DateTime m_StartingTimeStamp;

        /// <summary>
        /// Bar heights in pixels, already scaled, kept so that a repaint can redraw the bars
        /// without a new reading.
        /// </summary>
        private float m_fCurrentTemp;
        private float m_fCurrentHumidity;

        private System.Windows.Forms.GroupBox gbxTemp;
        private System.Windows.Forms.GroupBox gbxHumidity;
        /*****************************************************************************
         * Temprature limit for range coloring
         * **************************************************************************/
        private float m_fMaxTemprature;
        /// <summary>
        /// Lower bound of the scaled temperature range that is drawn as a bar; ShowBargraph sets
        /// it, together with the upper bound above it, for the chosen unit.
        /// </summary>
        private float m_fMinTemprature;
        private System.Windows.Forms.Panel ParentPanel;
        private System.Windows.Forms.Label lbltemprature;
        private System.Windows.Forms.Label lblHumidity;
        private System.Windows.Forms.Panel HumidityPanel;
        private System.Windows.Forms.Panel TempraturePanel;
        private static float m_fMaxHumidity = 100.0f;

        /// <summary>
        /// Lets the SetText methods call themselves again on the UI thread.
        /// </summary>
        public delegate void SetTextCallback(string text);
        #endregion
        
        /// <summary>
        /// Constructor will contain init methods for all graphical controls
        /// </summary>
        public BarGraphControl()
        {
            try
            {
                // The child controls must exist before LoadDefaultValues runs; exceptions from
                // either call are caught and not passed on to the caller.
                this.InitializeComponent();
                LoadDefaultValues();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method is used to initilize control members to user wanted values
        /// </summary>
        private void LoadDefaultValues()
        {
            try
            {
                blkColour = Color.FromKnownColor(KnownColor.Black);
                m_StartPtforTemp = new Point();
                m_EndPtforTemp = new Point();

                m_StartPtforHumid = new Point();
                m_EndPtforHumid = new Point();

                m_StartPtforTemp.X = 15;
                m_EndPtforTemp.X = 35;

                m_StartPtforHumid.X = 15;
                m_EndPtforHumid.X = 35;
                //Pen object intilization for red and blue color in bargraph
                m_redPen = new Pen(Color.Red);
                m_deepSkyBluePen = new Pen(Color.DeepSkyBlue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method paints temp and humidity bar graph continuously 
        /// </summary>
        /// <param name="temperature">Any positive/negative temperature(C) value</param>
        /// <param name="humidity">Any incremental humidity value</param>
        public void ShowBargraph(float temperature, float humidity, bool flag)
        {
            try
            {
                m_iCount++;
                if (m_iCount == 1)
                {
                    m_StartingTimeStamp = DateTime.Now;
                }
                // A reading that arrives before Delay seconds have passed since the last redraw is
                // dropped, not queued.
                if (DateTime.Now.Subtract(m_StartingTimeStamp).TotalSeconds >= m_iDelay)
                {
                    /***************************************************************
                     * Manage graph values for presentable output
                     * *************************************************************/
                    if (temperature > m_fTempratureMax)
                        temperature = m_fTempratureMax;
                    // After this clamp the later range checks always hold, so a reading outside
                    // -10..60°C is shown as the nearest limit.
                    if (temperature < m_fTempratureMin)
                        temperature = m_fTempratureMin;

                    string tempmode = "C";
                    float tempFahrenheit = 0f;

                    // A false flag selects Fahrenheit and a true flag selects Celsius; for
                    // example, 25°C becomes 77°F, which gives a bar of 77 × 0.714 ≈ 55 pixels.
                    if (!flag)
                    {
                        tempFahrenheit = (temperature * 9.0f / 5.0f) + 32;
                        tempmode = "F";
                        m_fCurrentTemp = tempFahrenheit * m_fMultipleFactorF;
                        // In Fahrenheit the scaled value is at least 14 × 0.714 ≈ 10, so only the
                        // positive, red branch of DrawTempGraph draws.
                        m_fMaxTemprature = 100f;
                        m_fMinTemprature = 10.0f;
                    }
                    else
                    {
                        // For example, 30°C gives a bar of 50 pixels, and -10°C gives about -16.7,
                        // which is the lower bound set on the next lines.
                        m_fCurrentTemp = (float)(temperature * m_fMultipleFactorC);
                        m_fMaxTemprature = 100f;
                        m_fMinTemprature = 0f - (100f / 6.0f);
                    }

                    // Humidity is rounded to a whole percent for the bar only; Convert.ToInt32
                    // rounds halves to even, so both 45.5 and 46.5 give 46, while the label still
                    // shows the unrounded value.
                    m_fCurrentHumidity = Convert.ToInt32((humidity * m_fMultipleFactorH));
                    // Both panels are cleared before either bar is redrawn, so a value that draws
                    // no bar leaves its panel black.
                    RefreshGraph();
                    if (!flag)
                    {

                        // After the clamp the Fahrenheit value lies between 14 and 140, so this
                        // branch is taken, and the label shows the value rounded to one decimal.
                        if ((tempFahrenheit >= m_fminTempF) && (tempFahrenheit <= m_fMaxTempF))
                        {
                            //setting tutorial text of temperature graph
                            tempFahrenheit = Convert.ToSingle(Math.Round((Double)tempFahrenheit, 1));
                            DrawTempGraph(m_fCurrentTemp);
                            SetTextTemperature(tempFahrenheit.ToString() + "°" + tempmode);

                        }
                        else
                        {
                            SetTextTemperature(0.ToString() + "°F");
                        }
                    }
                    else
                    {
                        //setting tutorial text for humidity temperature graph
                        if (temperature >= m_fTempratureMin && temperature <= m_fTempratureMax)
                        {
                            temperature = Convert.ToSingle(Math.Round((Double)temperature, 1));
                            DrawTempGraph(m_fCurrentTemp);
                            SetTextTemperature(temperature.ToString() + "°" + tempmode);
                        }
                        else
                        {
                            SetTextTemperature(0.ToString() + "°C");
                        }
                    }
                    // Humidity outside 0–100 shows "0 %RH" and no bar; exactly 0 also draws no
                    // bar, because DrawRHGraph needs a value above zero.
                    if (humidity >= 0f && humidity <= m_iMaxHumidity)
                    {
                        DrawRHGraph(m_fCurrentHumidity);
                        SetTextHumidity(humidity.ToString() + " %RH");
                    }
                    else
                    {
                        SetTextHumidity(0.ToString() + " %RH");
                    }
                    // The timer restarts only after a redraw, so Delay measures the gap between
                    // redraws, not the gap between calls.
                    m_StartingTimeStamp = DateTime.Now;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method set the tutorial text of temperature. This method is thread safe
        /// </summary>
        /// <param name="text"></param>
        private void SetTextTemperature(string text)
        {
            try
            {
                // Off the UI thread, Invoke runs this same method on the UI thread and blocks
                // until it returns; that second pass finds InvokeRequired false and sets the text.
                if (lbltemprature.InvokeRequired)
                {
                    SetTextCallback tempcall = new SetTextCallback(SetTextTemperature);
                    this.Invoke(tempcall, new object[] { text });
                }
                else
                {
                    lbltemprature.Text = text;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method set the tutorial text of humidity. This method is thread safe
        /// </summary>
        /// <param name="text"></param>
        private void SetTextHumidity(string text)
        {
            try
            {
                // This uses the same thread hand-off as SetTextTemperature.
                if (lblHumidity.InvokeRequired)
                {
                    SetTextCallback tempcall = new SetTextCallback(SetTextHumidity);
                    this.Invoke(tempcall, new object[] { text });
                }
                else
                {
                    lblHumidity.Text = text;
                }
            }

            catch (Exception)
            {
            }
        }

        /// This method refreshes temp or humidity graph when values change
        private void RefreshGraph()
        {
            try
            {

                // Clearing through CreateGraphics paints straight onto the panels, so the black
                // stays only until the next Paint event redraws the stored heights.
                Graphics graphics = TempraturePanel.CreateGraphics();
                graphics.Clear(Color.Black);
                graphics.Dispose();
                Graphics graphics2 = HumidityPanel.CreateGraphics();
                graphics2.Clear(Color.Black);
                graphics2.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method is will fire on every refresh, it will re draw the graph as perused input
        /// </summary>
        /// <param name="sender">Object who triggers this event</param>
        /// <param name="e">Paint event arguments</param>
        private void ParentPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Bars drawn through CreateGraphics are wiped whenever Windows repaints. The bars
                // are rebuilt here from the stored bar values, each time a bar panel has painted
                // its own black background.
                PaintWrapper();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method plots the end graph both temp and humidity
        /// </summary>
        private void PaintWrapper()
        {
            try
            {
                // Both bars are redrawn whichever panel raised Paint.
                DrawTempGraph(m_fCurrentTemp);
                DrawRHGraph(m_fCurrentHumidity);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method plots the temperature bar graph
        /// </summary>
        /// <param name="temperature">Any positive/negative temperature value</param>
        private void DrawTempGraph(Single temperature)
        {
            try
            {
                // Bars start at y = 100 and grow upward, leaving ten pixels below them in the
                // 110-pixel panel.
                int iStartY = m_iMaxHumidity;

                Graphics gfx = TempraturePanel.CreateGraphics();
                Pen pen = new Pen(Color.DeepSkyBlue);
                Pen pen1 = new Pen(Color.Red);
                m_StartPtforTemp.Y = m_EndPtforTemp.Y = iStartY;
                // Negative values also grow upward, in blue, by their size; for example, -16.7
                // draws strokes at y 100, 98 … 84, which is nine strokes.
                if (temperature < 0 && temperature >= m_fMinTemprature)
                {
                    while ((iStartY > (100 + temperature)))
                    {
                        gfx.DrawLine(pen, m_StartPtforTemp, m_EndPtforTemp);
                        iStartY -= 2;
                        m_StartPtforTemp.Y = m_EndPtforTemp.Y = iStartY;
                    }
                }
                if (temperature > 0 && temperature <= m_fMaxTemprature)
                {
                    // For example, 50 draws red strokes at y 100, 98 … 52, which is 25 strokes,
                    // one every 2 pixels; a value of exactly zero draws nothing.
                    while ((iStartY > (100 - temperature)))
                    {
                        gfx.DrawLine(pen1, m_StartPtforTemp, m_EndPtforTemp);
                        iStartY -= 2;
                        m_StartPtforTemp.Y = m_EndPtforTemp.Y = iStartY;
                    }
                }

                // The Graphics object and both pens are created on each call and released here.
                gfx.Dispose();
                pen.Dispose();
                pen1.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method plots the humidity bar graph
        /// </summary>
        /// <param name="humidity"></param>
        private void DrawRHGraph(Single humidity)
        {
            try
            {
                int iStartY = m_iMaxHumidity;

                Graphics gfx = HumidityPanel.CreateGraphics();
                Pen pen = new Pen(Color.DeepSkyBlue);
                // A value of 0 or less, or above the static limit of 100, leaves the panel as
                // cleared; for example, 46 draws strokes at y 100 … 56, which is 23 strokes.
                if (humidity > 0 && humidity <= m_fMaxHumidity)
                {
                    m_StartPtforHumid.Y = m_EndPtforHumid.Y = iStartY;
                    while ((iStartY > (100 - humidity)))
                    {
                        gfx.DrawLine(pen, m_StartPtforHumid, m_EndPtforHumid);
                        iStartY -= 2;
                        m_StartPtforHumid.Y = m_EndPtforHumid.Y = iStartY;
                    }
                }
                gfx.Dispose();
                pen.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overridden dispose method. It release controls gracefully.
        /// </summary>
        /// <param name="disposing">User wanted value for disposing all children or not</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The components container is disposed only when disposing managed state and only
                // if it was created; base.Dispose runs in both cases.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout: two black 50 × 110 bar panels inside group boxes, the two readout
        /// labels, and on each bar panel a Paint hook that redraws both bars.
        /// </summary>
        private void InitializeComponent()
        {
            try
            {

                this.ParentPanel = new System.Windows.Forms.Panel();
                this.lblHumidity = new System.Windows.Forms.Label();
                this.lbltemprature = new System.Windows.Forms.Label();
                this.gbxTemp = new System.Windows.Forms.GroupBox();
                this.TempraturePanel = new System.Windows.Forms.Panel();
                this.gbxHumidity = new System.Windows.Forms.GroupBox();
                this.HumidityPanel = new System.Windows.Forms.Panel();
                this.ParentPanel.SuspendLayout();
                this.gbxTemp.SuspendLayout();
                this.gbxHumidity.SuspendLayout();
                this.SuspendLayout();
                // 
                // ParentPanel
                // 
                this.ParentPanel.BackColor = System.Drawing.Color.Transparent;
                this.ParentPanel.Controls.Add(this.lblHumidity);
                this.ParentPanel.Controls.Add(this.lbltemprature);
                this.ParentPanel.Controls.Add(this.gbxTemp);
                this.ParentPanel.Controls.Add(this.gbxHumidity);
                this.ParentPanel.Location = new System.Drawing.Point(3, 3);
                this.ParentPanel.Name = "ParentPanel";
                this.ParentPanel.Size = new System.Drawing.Size(480, 200);
                this.ParentPanel.TabIndex = 0;
                this.TempraturePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ParentPanel_Paint);
                this.HumidityPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ParentPanel_Paint);
                // 
                // lblHumidity
                // 
                this.lblHumidity.AutoSize = true;
                this.lblHumidity.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.lblHumidity.ForeColor = System.Drawing.Color.Black;
                this.lblHumidity.Location = new System.Drawing.Point(315, 55);
                this.lblHumidity.Name = "lblHumidity";
                this.lblHumidity.Size = new System.Drawing.Size(130, 36);
                this.lblHumidity.TabIndex = 2;
                this.lblHumidity.Text = "%RH";
                // 
                // lbltemprature
                // 
                this.lbltemprature.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.lbltemprature.ForeColor = System.Drawing.SystemColors.ControlText;
                this.lbltemprature.Location = new System.Drawing.Point(82, 55);
                this.lbltemprature.Name = "lbltemprature";
                this.lbltemprature.Size = new System.Drawing.Size(150, 36);
                this.lbltemprature.TabIndex = 1;
                this.lbltemprature.Text = "°C";
                // 
                // gbxTemp
                // 
                this.gbxTemp.Controls.Add(this.TempraturePanel);
                this.gbxTemp.Location = new System.Drawing.Point(3, 2);
                this.gbxTemp.Name = "gbxTemp";
                this.gbxTemp.Size = new System.Drawing.Size(70, 140);
                this.gbxTemp.TabIndex = 3;
                this.gbxTemp.TabStop = false;
                // 
                // TempraturePanel
                // 
                this.TempraturePanel.BackColor = System.Drawing.Color.Black;
                this.TempraturePanel.Location = new System.Drawing.Point(10, 19);
                this.TempraturePanel.Name = "TempraturePanel";
                this.TempraturePanel.Size = new System.Drawing.Size(50, 110);
                this.TempraturePanel.TabIndex = 5;
                // 
                // gbxHumidity
                // 
                this.gbxHumidity.Controls.Add(this.HumidityPanel);
                this.gbxHumidity.Location = new System.Drawing.Point(234, 2);
                this.gbxHumidity.Name = "gbxHumidity";
                this.gbxHumidity.Size = new System.Drawing.Size(70, 140);
                this.gbxHumidity.TabIndex = 4;
                this.gbxHumidity.TabStop = false;
                // 
                // HumidityPanel
                // 
                this.HumidityPanel.BackColor = System.Drawing.Color.Black;
                this.HumidityPanel.Location = new System.Drawing.Point(10, 19);
                this.HumidityPanel.Name = "HumidityPanel";
                this.HumidityPanel.Size = new System.Drawing.Size(50, 110);
                this.HumidityPanel.TabIndex = 6;
                // 
                // BarGraphControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.ParentPanel);
                this.Name = "BarGraphControl";
                this.Size = new System.Drawing.Size(668, 461);
                this.ParentPanel.ResumeLayout(false);
                this.ParentPanel.PerformLayout();
                this.gbxTemp.ResumeLayout(false);
                this.gbxHumidity.ResumeLayout(false);
                this.ResumeLayout(false);

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
