/*
 * Feeds SessionGraphControl session files written by WriteSession, then checks its labels and the
 * red pixels drawn on its ChartPanel. Each test gets a fresh temporary file and graph, and Dispose
 * disposes the graph and deletes the file. Plot renders the panel into a bitmap, and CountRed and
 * TopRed read the plotted line and alarm levels from it. Mouse calls Control's protected mouse
 * handlers to drag a zoom range. The assembly attribute turns off parallel runs for every test
 * class in the assembly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GraphControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELUSBRT.Tests
{
    /// <summary>
    /// The session graph as GraphContainer drives it, on files in the format ELUSBRT writes.
    /// </summary>
    public class SessionGraphControlTests : IDisposable
    {
        /// <summary>
        /// A fixed start lets the label checks look for 10:00:00 and its 10-second steps.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 12, 13, 10, 0, 0);
        /// <summary>
        /// GetTempFileName creates an empty file, which WriteSession overwrites.
        /// </summary>
        readonly string m_strFile = Path.GetTempFileName();
        readonly SessionGraphControl m_Graph = new SessionGraphControl();

        public void Dispose()
        {
            m_Graph.Dispose();
            File.Delete(m_strFile);
        }

        /// <summary>
        /// Writes the header and one row every 10 seconds: temperature, high alarm (- when off),
        /// humidity.
        /// </summary>
        void WriteSession(params string[] rows)
        {
            string[] lines = new string[rows.Length + 1];
            lines[0] = "Temperature\\Humidity Graph,Time,Celsius(°C),High Alarm,Low Alarm,Humidity(%rh),High Alarm rh, Low Alarm rh,dew point(°C)";
            for (int i = 0; i < rows.Length; i++)
            {
                string[] f = rows[i].Split(' ');
                // For example, "20.0 30.0 50" as the second row becomes 2,12/13/2026
                // 10:00:10,20.0,30.0,,50,,,005.0, and a - in place of the alarm leaves that column
                // empty.
                lines[i + 1] = (i + 1) + "," + Start.AddSeconds(10 * i).ToString("MM/dd/yyyy HH:mm:ss") + "," + f[0] + "," + f[1].Replace("-", "") + ",," + f[2] + ",,,005.0";
            }
            File.WriteAllLines(m_strFile, lines);
        }

        Control Find(string name)
        {
            // The search descends into child controls and takes the first match; it throws when
            // none is found.
            return m_Graph.Controls.Find(name, true)[0];
        }

        Bitmap Plot()
        {
            Control panel = Find("ChartPanel");
            Bitmap bitmap = new Bitmap(panel.Width, panel.Height);
            panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
            return bitmap;
        }

        static int CountRed(Bitmap bitmap)
        {
            int count = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    // This is the same colour test TopRed uses, so counts and positions agree on
                    // what counts as red.
                    if (c.R > 200 && c.G < 60 && c.B < 60)
                        count++;
                }
            return count;
        }

        static int TopRed(Bitmap bitmap, int x)
        {
            for (int y = 0; y < bitmap.Height; y++)
            {
                Color c = bitmap.GetPixel(x, y);
                if (c.R > 200 && c.G < 60 && c.B < 60)
                    return y;
            }
            return -1;
        }

        void Mouse(string method, int x)
        {
            // The mouse handlers are protected on Control, so they are invoked on the panel
            // through reflection, with y fixed at 50.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Find("ChartPanel"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 50, 0) });
        }

        [Fact]
        public void PlotsTheWholeFileInCelsiusAndFahrenheit()
        {
            WriteSession("20.0 - 50", "20.0 - 55", "20.0 - 60");

            m_Graph.ShowSessionGraph(m_strFile, true);
            Bitmap celsius = Plot();
            // 20 °C on a -10..60 °C scale lies 40/70 of the way down.
            Assert.InRange(TopRed(celsius, 5), celsius.Height * 40 / 70 - 2, celsius.Height * 40 / 70 + 2);
            // The scale runs from -10 to 60 °C.
            Assert.Equal("60°C", Find("lblTempMax").Text);
            Assert.Contains("10:00:00", Find("lblStartTime").Text);
            Assert.Contains("10:00:20", Find("lblEndTime").Text);

            m_Graph.ShowSessionGraph(m_strFile, false);
            // The same scale in Fahrenheit reads 60 °C as 140 °F and -10 °C as 14 °F, so the line
            // keeps its height.
            Assert.Equal("140°F", Find("lblTempMax").Text);
            Assert.Equal("14°F", Find("lblTempMin").Text);
            Assert.InRange(TopRed(Plot(), 5), celsius.Height * 40 / 70 - 2, celsius.Height * 40 / 70 + 2);

            // A missing file shows an empty plot.
            m_Graph.ShowSessionGraph(m_strFile + ".missing", true);
            Assert.Equal(0, CountRed(Plot()));
            // With no data the start label is empty.
            Assert.Equal("", Find("lblStartTime").Text);
        }

        [Fact]
        public void AlarmLevelsShowAndClear()
        {
            WriteSession("20.0 30.0 50", "21.0 30.0 50", "22.0 30.0 50");
            m_Graph.ShowSessionGraph(m_strFile, true);
            // This baseline counts the temperature line alone.
            int withoutAlarms = CountRed(Plot());

            Assert.True(m_Graph.ShowAlarms(true));
            // ShowAlarms returns true when the file has alarm levels, and drawing them adds more
            // than 50 red pixels.
            Assert.True(CountRed(Plot()) > withoutAlarms + 50);
            Assert.True(m_Graph.ShowAlarms(false));
            Assert.Equal(withoutAlarms, CountRed(Plot()));

            WriteSession("20.0 - 50", "21.0 - 50");
            m_Graph.ShowSessionGraph(m_strFile, true);
            int noLevels = CountRed(Plot());
            // With every high-alarm column empty there are no levels, so ShowAlarms returns false
            // and the plot is unchanged.
            Assert.False(m_Graph.ShowAlarms(true));
            Assert.Equal(noLevels, CountRed(Plot()));
        }

        [Fact]
        public void DraggingZoomsInAndZoomOutGoesBack()
        {
            WriteSession("20.0 - 50", "21.0 - 50", "22.0 - 50");
            m_Graph.ShowSessionGraph(m_strFile, true);
            int width = Find("ChartPanel").Width;

            // Drag across the second half of the plot: 10:00:10 to 10:00:20.
            Mouse("OnMouseDown", width / 2 + 2);
            Mouse("OnMouseMove", width);
            Mouse("OnMouseUp", width);
            Assert.Equal(1, m_Graph.ZoomCount);
            Assert.Contains("10:00:10", Find("lblStartTime").Text);
            Assert.Contains("10:00:20", Find("lblEndTime").Text);

            // ZoomOut takes one step back, here to the whole file.
            m_Graph.ZoomOut();
            Assert.Equal(0, m_Graph.ZoomCount);
            Assert.Contains("10:00:00", Find("lblStartTime").Text);
        }
    }
}
