/*
 * Builds a window hosting the Graph2D control and, once the control has loaded, fills its two
 * channels with sampled waveforms, sets their ranges and axis labels, draws the graph and shows
 * the profile lines. After each profile-line drag ends, the window title is rebuilt from the
 * control's index ranges and visible units.
 */
using System;
using System.Linq;
using System.Windows;
using SOLLAZA.Graph2D;

namespace Graph2DExample
{
    // Example host: one window with the Graph2D control, filled with computed profiles.
    public static class Program
    {
        /// <summary>
        /// Samples per channel: with periods of 256 and 128 samples, channel 0's main wave runs
        /// four cycles and channel 1 runs eight.
        /// </summary>
        private static readonly int SAMPLING_NUMBER = 1024;

        /// <summary>
        /// WPF windows need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            WPFGraph2DControl graph = new WPFGraph2DControl();
            Window window = new Window();
            window.Title = "Graph2D";
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Content = graph;

            // The control's own Loaded handler (GraphData, MaxValue, MinValue, ViewMinLabel, profile lines) runs first
            graph.Loaded += (sender, e) =>
            {
                graph.SetSignalInfo("Height", "[nm]", "Current", "[V]");

                graph.GraphData[0] = Enumerable.Range(0, SAMPLING_NUMBER)
                    .Select(i => 40.0 * Math.Sin(2 * Math.PI * i / 256) + 10.0 * Math.Sin(2 * Math.PI * i / 32))
                    .ToList();
                graph.GraphData[1] = Enumerable.Range(0, SAMPLING_NUMBER)
                    .Select(i => 0.4 * Math.Cos(2 * Math.PI * i / 128))
                    .ToList();

                // Each channel's scale limits come from its own samples.
                graph.MaxValue[0] = graph.GraphData[0].Max();
                graph.MinValue[0] = graph.GraphData[0].Min();
                graph.MaxValue[1] = graph.GraphData[1].Max();
                graph.MinValue[1] = graph.GraphData[1].Min();
                graph.ViewMinLabel[0] = false;
                graph.ViewMinLabel[1] = true;

                graph.XAxisValue = 10.0;
                graph.XAxisUnit = "[um]";

                graph.Draw2DGraph();

                graph.ViewRedLine = true;
                graph.ViewGreenLine = true;
                graph.ViewBlueLine = true;
            };

            // Dragging a profile line ends with CalculateEndEvent: show the new index ranges and units
            graph.CalculateEndEvent += (sender, e) =>
            {
                string[] units = graph.GetViewSignalUnit();
                // Each range prints as its first and second index joined by a dash, with ranges
                // separated by two spaces.
                window.Title = string.Join("  ", graph.IndexList.Select(range => range[0] + "-" + range[1]))
                    + "  Land " + units[0] + "  Texture " + units[1];
            };

            // Blocks until the window closes.
            new Application().Run(window);
        }
    }
}
