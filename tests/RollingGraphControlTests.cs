using System.Windows.Forms;
using GraphControl;
using Xunit;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// The live rolling graph, fed as GraphContainer feeds it.
    /// </summary>
    public class RollingGraphControlTests
    {
        [Fact]
        public void TheScaleFollowsTheLowestDewPointOfTheLast120Readings()
        {
            using (Form form = new Form())
            {
                RollingGraphControl graph = new RollingGraphControl();
                form.Controls.Add(graph);
                form.Show();
                graph.Delay = 0;
                // 20 °C at 5 %RH has a dew point of -20.7 °C, at 10 %RH -12.5 °C; at 50 %RH 9.3 °C.
                for (int i = 0; i < 59; i++)
                    graph.ShowRollingGraph(20, 50, true);
                graph.ShowRollingGraph(20, 5, true);
                graph.ShowRollingGraph(20, 10, true);
                Assert.Equal(-21, graph.YTempLimMin);
                // The oldest readings scroll out; the dry ones are still among the last 120.
                for (int i = 0; i < 60; i++)
                    graph.ShowRollingGraph(20, 50, true);
                Assert.Equal(-21, graph.YTempLimMin);
            }
        }
    }
}
