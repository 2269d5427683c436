// Stand-in for XLabs.Forms' chart types: a series of labelled points.
using System.Collections.Generic;

namespace XLabs.Forms.Charting.Controls
{
    public class SeriesPoint
    {
        public string Label { get; set; }
        public double Value { get; set; }
    }

    public interface ISeriesData
    {
        List<SeriesPoint> Points { get; set; }
    }
}
