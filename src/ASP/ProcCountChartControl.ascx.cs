/*
 * Draws a bar chart of one sensor's counter readings over a date range. The host sets the sensor,
 * names, report type and dates before Load, because Page_Load reads them. On the first request
 * only, GenProcCountReport fetches the sensor's counter list and picks a daily, weekly or monthly
 * axis setup by report type. Each setup clears the series, sets the x-axis format and tick step,
 * and hands off to GenerateCommonChart. That method fetches each counter's readings, bins them
 * into 250 equal time slots keeping each slot's peak, adds one bar series per counter, and writes
 * min, max and average back into the counter's row.
 */
namespace ASP {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Data.SqlClient;
    using System.Drawing;
    using Telerik.WebControls;
    using TORVINIA.WELTENO.DataStore;
    using TORVINIA.WELTENO;
    using System.Collections.Generic;
    
    
    public class Report_Linux_ProcCountChartControl : System.Web.UI.UserControl {
        
        protected System.Web.UI.WebControls.Label LabelTitle;

        protected Telerik.WebControls.RadChart RadChartProc;

        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// Chooses the axis setup: 1 is daily, 2 is weekly, 3 is monthly; any other value adds no
        /// series.
        /// </summary>
        protected int _reportType = 0;

        protected int _sensorId = 0;

        protected string _sensorName;

        protected string _deviceName;

        protected DateTime _beginDate;

        protected DateTime _endDate;

        /// <summary>
        /// Write-only inputs that only store a field; they must be set before Page_Load, which
        /// reads them.
        /// </summary>
        public int SensorId {
            set {
                _sensorId = value;
            }
        }

        public string SensorName {
            set {
                _sensorName = value;
            }
        }

        public string DeviceName {
            set {
                _deviceName = value;
            }
        }

        public int ReportType {
            set {
                _reportType = value;
            }
        }

        public DateTime BeginDate {
            set {
                _beginDate = value;
            }
        }

        public DateTime EndDate {
            set {
                _endDate = value;
            }
        }

        protected void Page_PreInit(object sender, EventArgs e) {
            // The theme name comes from the "Theme" request cookie.
            this.Page.Theme = Request.Cookies["Theme"].Value;
        }

        protected void Page_Load(object sender, EventArgs e) {
            // Set on every request, including postbacks, so the title follows the current device
            // and sensor names.
            LabelTitle.Text = string.Format("{0} / {1}", _deviceName, _sensorName);

            // The chart is built only on the first request; a postback does not rebuild it here.
            if (!IsPostBack) {
                GenProcCountReport(_sensorId, _beginDate, _endDate);
            }
        }

        private void GenProcCountReport(int sensorId, DateTime beginDate, DateTime endDate) {
            RadChartProc.Titles[0].Text = (string)GetLocalResourceObject("RadChartProcTitle");

            SqlConnection connect = new SqlConnection(global::GlobalConfig.ConnString);
            try {
                connect.Open();
                // The first table of this result supplies one row per counter, each with type, id,
                // instance, name and unit columns; a null result leaves the chart without series.
                DataSet allCounter = Sosp.ReportUnixProcCntCounter(connect, sensorId);

                switch (_reportType) {
                    case 1:
                        if (allCounter != null) {
                            GenerateChartDaily(RadChartProc, allCounter.Tables[0], beginDate, endDate);
                        }
                        break;
                    case 2:
                        if (allCounter != null) {
                            GenerateChartWeekly(RadChartProc, allCounter.Tables[0], beginDate, endDate);
                        }
                        break;
                    case 3:
                        if (allCounter != null) {
                            GenerateChartMonthly(RadChartProc, allCounter.Tables[0], beginDate, endDate);
                        }
                        break;
                }
            } finally {
                // The finally block closes the connection even if chart generation throws.
                connect.Close();
            }
        }

        private void GenerateChartDaily(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate) {
            graph.Series.Clear();

            //X and Y axis
            graph.XAxis.ValueFormat = ChartValueFormat.ShortTime;
            // Axis values are OLE Automation dates counted in days, so 2/24 is a two-hour step; a
            // one-day range gets 12 steps.
            graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 2.0 / 24.0);

            //Gridlines
            graph.Gridlines.HorizontalGridlines.Visible = true;

            GenerateCommonChart(graph, counter, beginDate, endDate);
        }

        private void GenerateChartWeekly(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate) {
            graph.Series.Clear();

            //X and Y axis
            graph.XAxis.ValueFormat = ChartValueFormat.ShortDate;
            // A step of one day.
            graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 1.0);

            //Gridlines
            graph.Gridlines.HorizontalGridlines.Visible = true;

            GenerateCommonChart(graph, counter, beginDate, endDate);
        }

        private void GenerateChartMonthly(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate) {
            graph.Series.Clear();

            //X and Y axis
            graph.XAxis.ValueFormat = ChartValueFormat.ShortDate;
            // A step of two days.
            graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 2.0);

            //Gridlines
            graph.Gridlines.HorizontalGridlines.Visible = true;

            GenerateCommonChart(graph, counter, beginDate, endDate);
        }

        private void GenerateCommonChart(RadChart Chart, DataTable counter, DateTime beginDate, DateTime endDate) {
            double xStart = beginDate.ToOADate();
            double xEnd = endDate.ToOADate();
            // Each slot's width in days: a one-day range gives 1/250 day, about 5.76 minutes; a
            // seven-day range gives about 40.3 minutes.
            double xBar = (xEnd - xStart) / 250.0;

            // Marks slots that received a reading. It is shared across counters and is reset only
            // when a counter has readings.
            int[] tag = new int[250];

            int colorIndex = 0;

            Chart.Margins.Left = new Unit(65, UnitType.Pixel);
            
            Chart.YAxis.AutoScale = true;

            // This one connection object is passed to every per-type select in the loop below.
            SqlConnection connect = new SqlConnection(global::GlobalConfig.ConnString);            
            foreach (DataRow dr in counter.Rows) {
                DataSet dsCounterValue = null;

                // The type column picks the source of the readings; a row with any other type is
                // skipped with continue and gets no series.
                switch ((string)dr["type"]) {
                    case "highperf":
                        dsCounterValue = Sosp.WmiHighPerfValueSelectRange(connect, (int)dr["id"], beginDate, endDate);
                        break;
                    case "property":
                        dsCounterValue = Sosp.WmiPropertyValueSelectRange(connect, (int)dr["id"], beginDate, endDate);
                        break;
                    case "snmpget":
                        dsCounterValue = Sosp.SnmpGetValueSelectRange(connect, (int)dr["id"], beginDate, endDate);
                        break;
                    case "internet":
                        dsCounterValue = Sosp.InternetProtocolValueSelectRange(connect, (int)dr["id"], beginDate, endDate);
                        break;
                    default:
                        continue;
                }


                ChartSeries series = new ChartSeries();

                //显示实例.instance
                string tmpInstance = (string)dr["instance"];
                // An empty instance falls back to the counter's name for the series legend.
                if (tmpInstance.Length == 0) {
                    series.Name = (string)dr["name"];
                } else {
                    series.Name = tmpInstance;
                }

                //Series样式
                series.ShowLabels = false;
                series.PointMark = ChartPointMark.None;
                series.Type = ChartSeriesType.Bar;
                // Main and border colours both use the current index, because the post-increment
                // runs only on the second call; the next counter gets the next colour.
                series.Appearance.MainColor = ChartUtil.GetColor(colorIndex);
                series.Appearance.SecondColor = Color.Transparent;
                series.Appearance.GradientFillStyle = GradientFillStyle.DiagonalFromTopRight;
                series.Appearance.BorderColor = ChartUtil.GetColor(colorIndex++);

                //Y轴描述
                Chart.YAxis.Label.Text = (string)dr["unit"];                            
                Chart.YAxis.Label.TextFont = new Font("sans-serif", 8);
                Chart.YAxis.Label.TextDirection = ChartTextDirection.Rotate270;

                //Insert Series value
                if (dsCounterValue.Tables[0].Rows.Count > 0) {
                    //counter items max value, min value and average value
                    double minValue = double.MaxValue;
                    double maxValue = 0;
                    double averageValue = 0;

                    // Builds 250 zero bars evenly spaced from xStart, one per slot.
                    ChartSeriesItem[] items = new ChartSeriesItem[250];
                    for (int i = 0; i < 250; i++) {
                        items[i] = new ChartSeriesItem();
                        items[i].XValue = xStart + xBar * i;
                        items[i].YValue = 0;
                        tag[i] = 0;
                    }

                    int lastPos = 0;
                    foreach (DataRow row in dsCounterValue.Tables[0].Rows) {
                        double collect_value = (double)row["collect_value"];
                        double oadate = ((DateTime)row["collect_time"]).ToOADate();
                        // The slot is the truncated offset: in a one-day range, a reading 12 hours
                        // after beginDate gives 0.5 / (1/250) = slot 125.
                        int pos = (int)((oadate - xStart) / xBar);
                        // When several readings share a slot, the bar keeps the largest.
                        if (items[pos].YValue < collect_value) {
                            items[pos].YValue = collect_value;
                        }
                        tag[pos] = 1;
                        lastPos = pos;

                        if (collect_value > maxValue) {
                            maxValue = collect_value;
                        }
                        if (collect_value < minValue) {
                            minValue = collect_value;
                        }
                        averageValue += collect_value;
                    }

                    // Only slots up to the last reading's slot are added, so every slot after it
                    // is left out of the series. lastPos
                    // follows row order, so it is the last row's slot, not the highest one.
                    for (int i = 0; i <= lastPos; i++) {
                        if (tag[i] > 0) {
                            double val = items[i].YValue;
                            // Bars are capped at 4×10^8 for display only; min, max and average use
                            // the raw readings.
                            if (val > 4 * Math.Pow(10, 8)) {
                                val = 4 * Math.Pow(10, 8);
                            }
                            items[i].YValue = val;
                        }
                        // Slots without readings are still added, as zero-height bars.
                        series.Items.Add(items[i]);
                    }
                    

                    // The statistics are written into the counter's own DataRow, so the counter
                    // table must have min, max and average columns.
                    dr["min"] = minValue;
                    dr["max"] = maxValue;
                    // The average is the sum of all readings divided by their count.
                    dr["average"] = averageValue / dsCounterValue.Tables[0].Rows.Count;
                } else {
                    // With no readings, the series gets 250 zero bars over the whole range.
                    ChartSeriesItem[] items = new ChartSeriesItem[250];
                    for (int i = 0; i < 250; i++) {
                        items[i] = new ChartSeriesItem();
                        items[i].XValue = xStart + xBar * i;
                        items[i].YValue = 0;
                        series.Items.Add(items[i]);
                    }
                }

                // Series are added in the order of the counter rows.
                Chart.AddChartSeries(series);
            }
        }
    }
}
