/*
 * Settable container implementing XLabs' ISeriesData; StatisticsViewModel's ListSeries holds
 * these, each with its chart kind, colour and points.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Charting.Controls;

namespace CastNet2App.WebApi
{
    public class StatisticsDataViewModel : ISeriesData
    {
        public ChartDataType ChartDataType { get; set; }
        public uint ChartColor { get; set; }
        public ChartType ChartType { get; set; }
        public List<XLabs.Forms.Charting.Controls.SeriesPoint> Points { get; set; }
    }
}
