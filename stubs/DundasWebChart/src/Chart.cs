// Stand-in for the Dundas Chart for ASP.NET web control (Dundas.Charting.WebControl, not on NuGet; a chart renderer, not rebuilt): keeps the series, points and axis settings the code sets and writes each series as a plain HTML table.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web.UI;

namespace Dundas.Charting.WebControl
{
    public enum DateTimeIntervalType
    {
        Auto,
        Number,
        Years,
        Months,
        Days,
        Hours
    }

    public class Chart : System.Web.UI.WebControls.WebControl
    {
        private readonly Legend legend = new Legend();
        private readonly SeriesCollection series = new SeriesCollection();
        private readonly ChartAreaCollection chartAreas = new ChartAreaCollection();

        public Legend Legend
        {
            get { return legend; }
        }

        public SeriesCollection Series
        {
            get { return series; }
        }

        public ChartAreaCollection ChartAreas
        {
            get { return chartAreas; }
        }

        /// <summary>
        /// Writes one table per series (its name, then a row per point: X and the Y values) in place of a chart image.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (Series s in series)
            {
                writer.AddAttribute("data-series", s.Name);
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                if (legend.Enabled)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Caption);
                    writer.WriteEncodedText(s.Name);
                    writer.RenderEndTag();
                }
                foreach (DataPoint p in s.Points)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.WriteEncodedText(Convert.ToString(p.XValue, CultureInfo.InvariantCulture));
                    writer.RenderEndTag();
                    foreach (object y in p.YValues)
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        writer.WriteEncodedText(Convert.ToString(y, CultureInfo.InvariantCulture));
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
        }
    }

    public class Legend
    {
        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }

    /// <summary>
    /// The chart's series. A series the view names (e.g. Series["SellAnalysis"]) is made when first asked for by name.
    /// </summary>
    public class SeriesCollection : List<Series>
    {
        public Series this[string name]
        {
            get
            {
                Series found = Find(s => s.Name == name);
                if (found == null)
                {
                    found = new Series(name);
                    Add(found);
                }
                return found;
            }
        }
    }

    public class Series
    {
        private readonly string name;
        private readonly DataPointCollection points = new DataPointCollection();

        public Series(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public DataPointCollection Points
        {
            get { return points; }
        }

        public Color Color { get; set; }
        public string ChartType { get; set; }
        public int BorderWidth { get; set; }
        public int ShadowOffset { get; set; }
        public bool ShowLabelAsValue { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        /// <summary>Adds a point; returns its index.</summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            Add(new DataPoint(xValue, yValue ?? new object[0]));
            return Count - 1;
        }
    }

    public class DataPoint
    {
        private readonly object xValue;
        private readonly object[] yValues;

        public DataPoint(object xValue, object[] yValues)
        {
            this.xValue = xValue;
            this.yValues = yValues;
        }

        public object XValue
        {
            get { return xValue; }
        }

        public object[] YValues
        {
            get { return yValues; }
        }
    }

    /// <summary>
    /// The chart's areas. An area the view names (e.g. ChartAreas["Default"]) is made when first asked for by name.
    /// </summary>
    public class ChartAreaCollection : List<ChartArea>
    {
        public ChartArea this[string name]
        {
            get
            {
                ChartArea found = Find(a => a.Name == name);
                if (found == null)
                {
                    found = new ChartArea(name);
                    Add(found);
                }
                return found;
            }
        }
    }

    public class ChartArea
    {
        private readonly string name;
        private readonly Axis axisX = new Axis();
        private readonly Axis axisX2 = new Axis();
        private readonly Axis axisY = new Axis();

        public ChartArea(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public Axis AxisX
        {
            get { return axisX; }
        }

        public Axis AxisX2
        {
            get { return axisX2; }
        }

        public Axis AxisY
        {
            get { return axisY; }
        }
    }

    public class Axis
    {
        private readonly LabelStyle labelStyle = new LabelStyle();
        private readonly TickMark majorTickMark = new TickMark();
        private readonly Grid majorGrid = new Grid();

        public LabelStyle LabelStyle
        {
            get { return labelStyle; }
        }

        public TickMark MajorTickMark
        {
            get { return majorTickMark; }
        }

        public Grid MajorGrid
        {
            get { return majorGrid; }
        }
    }

    /// <summary>Interval settings shared by an axis's labels, tick marks and grid lines.</summary>
    public abstract class AxisInterval
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    public class LabelStyle : AxisInterval
    {
        public string Format { get; set; }
        public int FontAngle { get; set; }
    }

    public class TickMark : AxisInterval
    {
    }

    public class Grid : AxisInterval
    {
    }
}
