// Stand-in for Microcharts: the chart model the sparkline fills; the view has no renderer, so it draws nothing.
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Microcharts
{
    public enum LineMode { None, Spline, Straight }

    public enum PointMode { None, Circle, Square }

    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float Margin { get; set; }
        public SKColor BackgroundColor { get; set; }
        public bool IsAnimated { get; set; }
    }

    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; }
        public PointMode PointMode { get; set; }
    }
}

namespace Microcharts.Forms
{
    public class ChartView : SKCanvasView
    {
        /// <summary>
        /// This is a plain property here, so setting it neither binds nor repaints, whereas the
        /// library's ChartView draws the chart on its canvas.
        /// </summary>
        public Chart Chart { get; set; }
    }
}
