// Stand-in for Telerik RadControls (not served): RadChart and its parts (ChartSeries,
// ChartSeriesItem, ChartAxis, ChartTitle, margins, gridlines and the chart enums). A plain
// renderer: it draws the series it was given as inline SVG (lines, areas, bars) with the title,
// axis labels, tick labels (dates from OLE-date X values by ValueFormat) and a legend. Nothing is
// kept across postbacks: the page fills the chart on each request it shows it.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    /// <summary>
    /// Holds what a page puts into a chart (series of X/Y items, titles, axis labels and ranges)
    /// and turns it into SVG when RadChart renders. Unless AutoScale is off with MaxValue above
    /// MinValue, RenderContents widens the data's Y extent to whole multiples of a step of 1, 2, 5
    /// or 10 times a power of ten. X is numeric when the axis has a range or, lacking axis items,
    /// the X values differ; otherwise each item index gets an equal slot. Bar series split each
    /// slot between them, other series become polylines or area polygons, and named series feed a
    /// legend below the SVG.
    /// </summary>
    public enum ChartValueFormat
    {
        None,
        Number,
        ShortDate,
        ShortTime,
        ShortDateTime,
        TimeShort,
        DateTimeShort,
        TwoYTwoMTwoD,
        TwoYTwoMTwoDHTwoM
    }

    public enum ChartSeriesType
    {
        Bar,
        Line,
        Area,
        /// <summary>
        /// Curve and Spline series are drawn by this stub as straight polylines, the same as Line,
        /// whereas Telerik draws them as smooth curves.
        /// </summary>
        Curve,
        Spline
    }

    public enum ChartTextDirection
    {
        Horizontal,
        Vertical,
        DownToUp,
        Rotated,
        Rotate270,
        Stacked
    }

    public enum ChartPointMark
    {
        None,
        Circle,
        /// <summary>
        /// This stub draws every mark other than None as a circle, so Square gives a circle here,
        /// unlike Telerik.
        /// </summary>
        Square
    }

    public enum GradientFillStyle
    {
        Solid,
        Horizontal,
        Vertical,
        MainColorToMiddleColor,
        BottomTop,
        DiagonalFromTopRight
    }

    public class ChartSeriesItem
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
        public string Label { get; set; }
    }

    public class ChartSeriesItemCollection : CollectionBase
    {
        public ChartSeriesItem this[int index] { get { return (ChartSeriesItem)List[index]; } }

        public void Add(ChartSeriesItem item)
        {
            List.Add(item);
        }
    }

    public class ChartSeriesAppearance
    {
        public Color MainColor { get; set; }
        /// <summary>
        /// SecondColor and GradientFillStyle are never read by this stub's renderer, which fills
        /// with MainColor only; Telerik blends the gradient these describe.
        /// </summary>
        public Color SecondColor { get; set; }
        public Color BorderColor { get; set; }
        public GradientFillStyle GradientFillStyle { get; set; }
    }

    [ParseChildren(true)]
    public class ChartSeries
    {
        private readonly ChartSeriesItemCollection _items = new ChartSeriesItemCollection();
        private readonly ChartSeriesAppearance _appearance = new ChartSeriesAppearance();

        public ChartSeries()
        {
            Name = "";
        }

        public string Name { get; set; }
        public ChartSeriesType Type { get; set; }
        public bool ShowLabels { get; set; }
        public ChartPointMark PointMark { get; set; }
        public Color MainColor { get { return _appearance.MainColor; } set { _appearance.MainColor = value; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartSeriesAppearance Appearance { get { return _appearance; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartSeriesItemCollection Items { get { return _items; } }
        public ChartSeriesItem this[int index] { get { return _items[index]; } }
    }

    public class ChartSeriesCollection : CollectionBase
    {
        public ChartSeries this[int index] { get { return (ChartSeries)List[index]; } }

        public void Add(ChartSeries series)
        {
            List.Add(series);
        }
    }

    public class ChartTitle
    {
        public ChartTitle()
        {
            Text = "";
        }

        public string Text { get; set; }
    }

    /// <summary>Titles; asking for one that is not there yet adds it.</summary>
    public class ChartTitleCollection : CollectionBase
    {
        public ChartTitle this[int index] { get { return GetTitle(index); } }

        public void Add(ChartTitle title)
        {
            List.Add(title);
        }

        public ChartTitle GetTitle(int index)
        {
            while (List.Count <= index)
            {
                List.Add(new ChartTitle());
            }
            return (ChartTitle)List[index];
        }
    }

    public class ChartAxisItem
    {
        public ChartAxisItem()
        {
            Label = "";
        }

        public string Label { get; set; }
    }

    /// <summary>Axis items (category labels); asking for one that is not there yet adds it.</summary>
    public class ChartAxisItemCollection : CollectionBase
    {
        public ChartAxisItem this[int index]
        {
            get
            {
                while (List.Count <= index)
                {
                    List.Add(new ChartAxisItem());
                }
                return (ChartAxisItem)List[index];
            }
        }

        public void Add(ChartAxisItem item)
        {
            List.Add(item);
        }
    }

    public class ChartAxisLabel
    {
        public ChartAxisLabel()
        {
            Text = "";
            TextColor = Color.Black;
        }

        public string Text { get; set; }
        public Color TextColor { get; set; }
        public Font TextFont { get; set; }
        public ChartTextDirection TextDirection { get; set; }
    }

    [ParseChildren(true)]
    public class ChartAxis
    {
        private readonly ChartAxisLabel _label = new ChartAxisLabel();
        private readonly ChartAxisItemCollection _items = new ChartAxisItemCollection();

        public ChartAxis()
        {
            AutoScale = true;
        }

        public ChartValueFormat ValueFormat { get; set; }
        public bool AutoScale { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double Step { get; set; }
        internal bool HasRange { get; private set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAxisLabel Label { get { return _label; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAxisItemCollection Items { get { return _items; } }

        /// <summary>Fixes the axis range and tick step (turns AutoScale off).</summary>
        public void AddRange(double from, double to, double step)
        {
            MinValue = from;
            MaxValue = to;
            Step = step;
            AutoScale = false;
            HasRange = true;
        }

        internal string Format(double value)
        {
            string format;
            switch (ValueFormat)
            {
                case ChartValueFormat.ShortDate: format = "d"; break;
                case ChartValueFormat.ShortTime:
                case ChartValueFormat.TimeShort: format = "t"; break;
                case ChartValueFormat.ShortDateTime:
                case ChartValueFormat.DateTimeShort: format = "g"; break;
                case ChartValueFormat.TwoYTwoMTwoD: format = "yy/MM/dd"; break;
                case ChartValueFormat.TwoYTwoMTwoDHTwoM: format = "yy/MM/dd HH:mm"; break;
                default: return value.ToString("0.##", CultureInfo.CurrentCulture);
            }
            return DateTime.FromOADate(value).ToString(format, CultureInfo.CurrentCulture);
        }
    }

    public class ChartMargins
    {
        public ChartMargins()
        {
            Left = Unit.Pixel(60);
            Right = Unit.Pixel(20);
            Top = Unit.Pixel(30);
            Bottom = Unit.Pixel(50);
        }

        public Unit Left { get; set; }
        public Unit Right { get; set; }
        public Unit Top { get; set; }
        public Unit Bottom { get; set; }
    }

    public class ChartGridline
    {
        public bool Visible { get; set; }
    }

    public class ChartGridlines
    {
        private readonly ChartGridline _horizontal = new ChartGridline { Visible = true };
        private readonly ChartGridline _vertical = new ChartGridline();
        public ChartGridline HorizontalGridlines { get { return _horizontal; } }
        /// <summary>
        /// VerticalGridlines.Visible is never read by this stub's renderer, so no vertical
        /// gridlines are drawn whatever its value, unlike Telerik, which draws them when visible.
        /// </summary>
        public ChartGridline VerticalGridlines { get { return _vertical; } }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadChart : WebControl
    {
        private static readonly string[] Palette = { "#1f77b4", "#d62728", "#2ca02c", "#ff7f0e", "#9467bd", "#8c564b", "#e377c2", "#7f7f7f" };
        private readonly ChartSeriesCollection _series = new ChartSeriesCollection();
        private readonly ChartTitleCollection _titles = new ChartTitleCollection();
        private readonly ChartAxis _xAxis = new ChartAxis();
        private readonly ChartAxis _yAxis = new ChartAxis();
        private readonly ChartMargins _margins = new ChartMargins();
        private readonly ChartGridlines _gridlines = new ChartGridlines();
        public RadChart() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartSeriesCollection Series { get { return _series; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartTitleCollection Titles { get { return _titles; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAxis XAxis { get { return _xAxis; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAxis YAxis { get { return _yAxis; } }
        public ChartMargins Margins { get { return _margins; } }
        public ChartGridlines Gridlines { get { return _gridlines; } }

        public void AddChartSeries(ChartSeries series)
        {
            _series.Add(series);
        }

        /// <summary>The series at index; one that is not there yet is added.</summary>
        public ChartSeries GetChartSeries(int index)
        {
            while (_series.Count <= index)
            {
                _series.Add(new ChartSeries());
            }
            return _series[index];
        }

        private static string Css(Color color, string fallback)
        {
            return color.IsEmpty || color.A == 0 ? fallback : string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static string N(double value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }

        private static string TextStyle(ChartAxisLabel label)
        {
            string font = label.TextFont != null
                ? string.Format(" font-family=\"{0}\" font-size=\"{1}pt\"", RadScript.Attr(label.TextFont.Name), N(label.TextFont.SizeInPoints))
                : " font-size=\"11\"";
            return font + " fill=\"" + Css(label.TextColor, "#000") + "\"";
        }

        /// <summary>
        /// Telerik's RadChart renders the chart as an image; this stub writes the SVG markup
        /// straight into the page instead.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            double w = Width.Type == UnitType.Pixel && Width.Value > 0 ? Width.Value : 500;
            double h = Height.Type == UnitType.Pixel && Height.Value > 0 ? Height.Value : 300;
            double left = Margins.Left.Value, right = w - Margins.Right.Value, top = Margins.Top.Value, bottom = h - Margins.Bottom.Value;
            StringBuilder svg = new StringBuilder();
            svg.AppendFormat("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" font-family=\"sans-serif\">", N(w), N(h));
            string title = Titles.Count > 0 ? Titles[0].Text : "";
            if (title.Length > 0)
            {
                svg.AppendFormat("<text x=\"{0}\" y=\"18\" text-anchor=\"middle\" font-weight=\"bold\" font-size=\"13\">{1}</text>", N(w / 2), HttpUtility.HtmlEncode(title));
            }

            // Y range: fixed by the axis or scaled to the data.
            int points = 0;
            double ymin = 0, ymax = double.MinValue, xmin = double.MaxValue, xmax = double.MinValue;
            foreach (ChartSeries series in Series)
            {
                points = Math.Max(points, series.Items.Count);
                foreach (ChartSeriesItem item in series.Items)
                {
                    ymin = Math.Min(ymin, item.YValue);
                    ymax = Math.Max(ymax, item.YValue);
                    xmin = Math.Min(xmin, item.XValue);
                    xmax = Math.Max(xmax, item.XValue);
                }
            }
            double ystep;
            if (!YAxis.AutoScale && YAxis.MaxValue > YAxis.MinValue)
            {
                ymin = YAxis.MinValue;
                ymax = YAxis.MaxValue;
                ystep = YAxis.Step > 0 ? YAxis.Step : (ymax - ymin) / 5;
            }
            else
            {
                if (ymax <= ymin)
                {
                    ymax = ymin + 1;
                }
                double raw = (ymax - ymin) / 5, mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), norm = raw / mag;
                ystep = (norm <= 1 ? 1 : norm <= 2 ? 2 : norm <= 5 ? 5 : 10) * mag;
                ymin = Math.Floor(ymin / ystep) * ystep;
                ymax = Math.Ceiling(ymax / ystep) * ystep;
            }
            Func<double, double> Y = v => bottom - (Math.Max(ymin, Math.Min(ymax, v)) - ymin) / (ymax - ymin) * (bottom - top);
            string yStyle = TextStyle(YAxis.Label), xStyle = TextStyle(XAxis.Label);
            for (double v = ymin; v <= ymax + ystep / 1000 && ystep > 0; v += ystep)
            {
                if (Gridlines.HorizontalGridlines.Visible)
                {
                    svg.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{1}\" stroke=\"#ddd\" />", N(left), N(Y(v)), N(right));
                }
                svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"end\" font-size=\"10\">{2}</text>", N(left - 4), N(Y(v) + 3), HttpUtility.HtmlEncode(YAxis.Format(v)));
            }

            // X: a numeric range (AddRange, or the items' X values) or one category slot per item.
            bool numeric = XAxis.HasRange || (XAxis.Items.Count == 0 && xmax > xmin);
            double x0 = XAxis.HasRange ? XAxis.MinValue : xmin, x1 = XAxis.HasRange ? XAxis.MaxValue : xmax;
            int slots = Math.Max(1, Math.Max(points, XAxis.Items.Count));
            double slot = (right - left) / slots;
            Func<ChartSeriesItem, int, double> X = (item, i) => numeric
                ? left + (item.XValue - x0) / (x1 - x0) * (right - left)
                : left + (i + 0.5) * slot;
            if (numeric)
            {
                double xstep = XAxis.HasRange && XAxis.Step > 0 ? XAxis.Step : (x1 - x0) / 5;
                int ticks = (int)((x1 - x0) / xstep) + 1, every = Math.Max(1, (ticks + 11) / 12);
                for (int t = 0; t < ticks; t += every)
                {
                    double v = x0 + t * xstep, px = left + (v - x0) / (x1 - x0) * (right - left);
                    svg.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{0}\" y2=\"{2}\" stroke=\"#999\" />", N(px), N(bottom), N(bottom + 4));
                    svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\" font-size=\"10\">{2}</text>", N(px), N(bottom + 15), HttpUtility.HtmlEncode(XAxis.Format(v)));
                }
            }
            else
            {
                int every = Math.Max(1, (slots + 23) / 24);
                for (int i = 0; i < slots; i += every)
                {
                    string label = i < XAxis.Items.Count ? XAxis.Items[i].Label
                        : (Series.Count > 0 && i < Series[0].Items.Count ? XAxis.Format(Series[0].Items[i].XValue) : (i + 1).ToString());
                    svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\" font-size=\"10\">{2}</text>", N(left + (i + 0.5) * slot), N(bottom + 15), HttpUtility.HtmlEncode(label));
                }
            }
            svg.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{0}\" y2=\"{2}\" stroke=\"#666\" /><line x1=\"{0}\" y1=\"{2}\" x2=\"{3}\" y2=\"{2}\" stroke=\"#666\" />", N(left), N(top), N(bottom), N(right));
            if (XAxis.Label.Text.Length > 0)
            {
                svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\"{2}>{3}</text>", N((left + right) / 2), N(h - 8), xStyle, HttpUtility.HtmlEncode(XAxis.Label.Text));
            }
            if (YAxis.Label.Text.Length > 0)
            {
                bool rotate = YAxis.Label.TextDirection != ChartTextDirection.Horizontal && YAxis.Label.TextDirection != ChartTextDirection.Stacked;
                svg.AppendFormat(rotate
                    ? "<text x=\"0\" y=\"0\" transform=\"translate(14,{0}) rotate(-90)\" text-anchor=\"middle\"{1}>{2}</text>"
                    : "<text x=\"4\" y=\"{0}\"{1}>{2}</text>", N(rotate ? (top + bottom) / 2 : top - 6), yStyle, HttpUtility.HtmlEncode(YAxis.Label.Text));
            }

            // Series.
            int bars = 0, barIndex = 0;
            foreach (ChartSeries series in Series)
            {
                bars += series.Type == ChartSeriesType.Bar ? 1 : 0;
            }
            StringBuilder legend = new StringBuilder();
            for (int s = 0; s < Series.Count; s++)
            {
                ChartSeries series = Series[s];
                string color = Css(series.Appearance.MainColor, Palette[s % Palette.Length]);
                string border = Css(series.Appearance.BorderColor, color);
                if (series.Name.Length > 0)
                {
                    legend.AppendFormat("<span style=\"margin-right:12px\"><span style=\"display:inline-block;width:10px;height:10px;background:{0}\"></span> {1}</span>",
                        color, HttpUtility.HtmlEncode(series.Name));
                }
                if (series.Type == ChartSeriesType.Bar)
                {
                    double bw = (numeric ? (right - left) / Math.Max(1, points) : slot) * 0.8 / Math.Max(1, bars);
                    for (int i = 0; i < series.Items.Count; i++)
                    {
                        ChartSeriesItem item = series.Items[i];
                        double bx = X(item, i) - bw * bars / 2 + barIndex * bw, by = Y(item.YValue), b0 = Y(Math.Max(ymin, 0));
                        svg.AppendFormat("<rect x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\" fill=\"{4}\" stroke=\"{5}\" />",
                            N(bx), N(Math.Min(by, b0)), N(Math.Max(1, bw)), N(Math.Abs(b0 - by)), color, border);
                        if (series.ShowLabels)
                        {
                            svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\" font-size=\"9\">{2}</text>", N(bx + bw / 2), N(by - 2), N(item.YValue));
                        }
                    }
                    barIndex++;
                    continue;
                }
                StringBuilder line = new StringBuilder();
                for (int i = 0; i < series.Items.Count; i++)
                {
                    line.AppendFormat("{0},{1} ", N(X(series.Items[i], i)), N(Y(series.Items[i].YValue)));
                }
                if (series.Items.Count == 0)
                {
                    continue;
                }
                if (series.Type == ChartSeriesType.Area)
                {
                    svg.AppendFormat("<polygon points=\"{0}{1},{3} {2},{3}\" fill=\"{4}\" fill-opacity=\"0.5\" stroke=\"{5}\" />", line,
                        N(X(series.Items[series.Items.Count - 1], series.Items.Count - 1)), N(X(series.Items[0], 0)), N(Y(Math.Max(ymin, 0))), color, border);
                }
                else
                {
                    svg.AppendFormat("<polyline points=\"{0}\" fill=\"none\" stroke=\"{1}\" stroke-width=\"1.5\" />", line, color);
                }
                for (int i = 0; i < series.Items.Count && series.Items.Count <= 60; i++)
                {
                    if (series.PointMark != ChartPointMark.None)
                    {
                        svg.AppendFormat("<circle cx=\"{0}\" cy=\"{1}\" r=\"2.5\" fill=\"{2}\" />", N(X(series.Items[i], i)), N(Y(series.Items[i].YValue)), color);
                    }
                    if (series.ShowLabels)
                    {
                        svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\" font-size=\"9\">{2}</text>", N(X(series.Items[i], i)), N(Y(series.Items[i].YValue) - 4), N(series.Items[i].YValue));
                    }
                }
            }
            svg.Append("</svg>");
            writer.Write(svg.ToString());
            if (legend.Length > 0)
            {
                writer.Write("<div style=\"font-size:11px\">" + legend + "</div>");
            }
        }
    }
}
