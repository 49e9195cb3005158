/*
 * Shows a chart of one monitored counter's collected values over a date range, along with its
 * title, unit, scale and min, max and average figures. Page_Load reads the type, value, begin, end
 * and scale request parameters and builds a one-row counter table with CreateCounterTable. It
 * hands that table to GenerateChart, which gets axis settings from ChartUtil and calls
 * GenerateCommonChart. GenerateCommonChart queries the stored samples, groups them into 250
 * points, adds a series to Chart and writes min, max and average back into the counter row, which
 * Page_Load then displays. The auto-scale checkbox handler rebuilds the table and redraws the
 * chart using the checkbox state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Profile;
using System.Drawing;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;


public partial class View_Graph_CounterGraph : System.Web.UI.Page
{
    /// <summary>
    /// These request values are stored in fields so the checkbox handler can reuse them. This works
    /// because Load runs before postback change events in the page lifecycle.
    /// </summary>
    protected string _counterType;
    protected int _counterId;
    /// <summary>
    /// A nonzero value here overrides the counter's stored scale in CreateCounterTable. Zero keeps
    /// the stored scale.
    /// </summary>
    protected double _chartScale;
    protected DateTime _beginDate;
    /// <summary>
    /// The term label shows the day before this value as the last day, so the range is treated as
    /// ending just before this date.
    /// </summary>
    protected DateTime _endDate;

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // The theme can only be set during PreInit. A request without a Theme cookie keeps the
        // page's configured theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(Object sender, EventArgs e)
    {
        _counterType = WebParam.GetStrParamValue("type");
        _counterId = WebParam.GetIntParamValue("value");
        // DateTime.Parse throws when begin or end is not a parsable date, so the page fails
        // instead of falling back to a default range.
        _beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
        _endDate = DateTime.Parse(WebParam.GetStrParamValue("end"));
        _chartScale = WebParam.GetDoubleParamValue("scale");
        DataTable dtCounter = CreateCounterTable(_counterType, _counterId);
        // The table is empty when the id matched nothing, when the type string is unknown, or when
        // a property or snmpget counter has a value type that isn't charted. In that case no chart
        // is drawn and the labels stay untouched.
        if (dtCounter.Rows.Count > 0)
        {
            DataRow dr = dtCounter.Rows[0];
            string deviceName, sensorName;
            int sensorId = (int)dr["s_id"];
            GetDeviceSensorName(sensorId, out deviceName, out sensorName);
            Sensor sensor = Sensor.Create(sensorId);
            string counterInst = (string)dr["instance"];
            string counterName = (string)dr["name"];
            // The chart is drawn before the statistic labels are filled because
            // GenerateCommonChart writes min, max and average into this same row. On first load
            // autoScale is false.
            GenerateChart(dtCounter, _beginDate, _endDate, false);
            // An empty instance drops the parenthesised suffix, giving device / sensor / name
            // instead of device / sensor / name(instance).
            if (counterInst == "")
                TitleLabel.Text = string.Format("{0} / {1} / {2}", deviceName, sensorName, counterName);
            else
                TitleLabel.Text = string.Format("{0} / {1} / {2}({3})", deviceName, sensorName, counterName, counterInst);
            TermLabel.Text = _beginDate.ToShortDateString() + " ~ " + _endDate.AddDays(-1).ToShortDateString();
            DescLabel.Text = sensor.GetCounterDesc(counterName);
            UnitLabel.Text = (string)dr["unit"];
            // This format keeps at least one decimal and up to seven, so 1 shows as 1.0 and 0.0001
            // shows as 0.0001.
            ScaleLabel.Text = string.Format("{0:0.0######}", (double)dr["scale"]);
            // These stay 0.0 unless GenerateCommonChart found samples in the range.
            MinLabel.Text = string.Format("{0:F}", (double)dr["min"]);
            MaxLabel.Text = string.Format("{0:F}", (double)dr["max"]);
            AvgLabel.Text = string.Format("{0:F}", (double)dr["average"]);
        }
    }

    /// <summary>
    /// Both names default to empty strings, so the title still formats when either lookup returns
    /// no row. Only the first row of each result is used.
    /// </summary>
    private void GetDeviceSensorName(int sensorId, out string deviceName, out string sensorName)
    {
        sensorName = "";
        deviceName = "";
        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsSensor = Sosp.SensorSelectById(sqlConn, sensorId);
        if (dsSensor.Tables[0].Rows.Count > 0)
        {
            sensorName = (string)dsSensor.Tables[0].Rows[0]["sensor_name"];
        }

        DataSet dsDevice = Sosp.DeviceSelectBySensor(sqlConn, sensorId);
        if (dsDevice.Tables[0].Rows.Count > 0)
        {
            deviceName = (string)dsDevice.Tables[0].Rows[0]["device_name"];
        }
    }

    /// <summary>
    /// Builds a table with one row, or none, describing the counter of the given kind and id. Each
    /// kind's own column names are mapped into one shared schema that GenerateCommonChart and
    /// Page_Load read. The parameters shadow the fields of the same names, but the scale override
    /// is still read from the _chartScale field.
    /// </summary>
    private DataTable CreateCounterTable(string _counterType, int _counterId)
    {
        DataTable dtCounter = new DataTable("Counter");
        dtCounter.Columns.Add("id", typeof(int));
        dtCounter.Columns.Add("s_id", typeof(int));
        dtCounter.Columns.Add("type", typeof(string));
        dtCounter.Columns.Add("name", typeof(string));
        dtCounter.Columns.Add("instance", typeof(string));
        dtCounter.Columns.Add("color", typeof(int));
        dtCounter.Columns.Add("unit", typeof(string));
        dtCounter.Columns.Add("scale", typeof(double));
        dtCounter.Columns.Add("min", typeof(double));
        dtCounter.Columns.Add("max", typeof(double));
        dtCounter.Columns.Add("average", typeof(double));

        DataSet dsCounter = null;
        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        if (_counterType == "highperf")
        {
            dsCounter = Sosp.WmiHighPerfSelectById(sqlConn, _counterId);
            if (dsCounter.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsCounter.Tables[0].Rows[0];
                DataRow dtr = dtCounter.NewRow();
                dtr["id"] = dr["hp_id"];
                dtr["s_id"] = dr["s_id"];
                dtr["type"] = "highperf";
                dtr["name"] = dr["perf_name"];
                dtr["instance"] = dr["perf_instance"];
                // The colour is stored as an ARGB int to fit the int column. GenerateCommonChart
                // converts it back with Color.FromArgb.
                dtr["color"] = Color.Red.ToArgb();
                dtr["unit"] = dr["perf_unit"];
                // A nonzero request scale wins over the stored one. For example, scale=0 keeps
                // perf_scale, while scale=0.001 uses 0.001. Every branch below follows the same
                // rule.
                dtr["scale"] = (_chartScale == 0) ? dr["perf_scale"] : _chartScale;
                // The statistics start at zero and are filled in by GenerateCommonChart when
                // samples exist.
                dtr["min"] = 0.0;
                dtr["max"] = 0.0;
                dtr["average"] = 0.0;
                dtCounter.Rows.Add(dtr);
            }
        }
        else if (_counterType == "property")
        {
            dsCounter = Sosp.WmiPropertySelectById(sqlConn, _counterId);
            if (dsCounter.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsCounter.Tables[0].Rows[0];
                int valueType = (int)dr["prop_value_type"];
                // Only integer, float and double properties get a row. Any other value type leaves
                // the table empty.
                if (valueType == (int)DataType.Integer || valueType == (int)DataType.Float
                    || valueType == (int)DataType.Double)
                {
                    DataRow dtr = dtCounter.NewRow();
                    dtr["id"] = dr["prop_id"];
                    dtr["s_id"] = dr["s_id"];
                    dtr["type"] = "property";
                    dtr["name"] = dr["prop_name"];
                    dtr["instance"] = dr["wmi_instance"];
                    dtr["color"] = Color.Red.ToArgb();
                    dtr["unit"] = dr["prop_unit"];
                    dtr["scale"] = (_chartScale == 0) ? dr["prop_scale"] : _chartScale;
                    dtr["min"] = 0.0;
                    dtr["max"] = 0.0;
                    dtr["average"] = 0.0;
                    dtCounter.Rows.Add(dtr);
                }
            }
        }
        else if (_counterType == "snmpget")
        {
            dsCounter = Sosp.SnmpGetSelectById(sqlConn, _counterId);
            if (dsCounter.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsCounter.Tables[0].Rows[0];
                // SNMP counters are charted only when their value type is Integer.
                if ((int)dr["snmp_value_type"] == (int)DataType.Integer)
                {
                    DataRow dtr = dtCounter.NewRow();
                    dtr["id"] = dr["sg_id"];
                    dtr["s_id"] = dr["s_id"];
                    dtr["type"] = "snmpget";
                    dtr["name"] = dr["snmp_name"];
                    dtr["instance"] = dr["snmp_instance"];
                    dtr["color"] = Color.Red.ToArgb();
                    dtr["unit"] = dr["snmp_unit"];
                    dtr["scale"] = (_chartScale == 0) ? dr["snmp_scale"] : _chartScale;
                    dtr["min"] = 0.0;
                    dtr["max"] = 0.0;
                    dtr["average"] = 0.0;
                    dtCounter.Rows.Add(dtr);
                }
            }
        }
        else if (_counterType == "internet")
        {
            dsCounter = Sosp.InternetProtocolSelectById(sqlConn, _counterId);
            if (dsCounter.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsCounter.Tables[0].Rows[0];
                DataRow dtr = dtCounter.NewRow();
                dtr["id"] = dr["ip_id"];
                dtr["s_id"] = dr["s_id"];
                dtr["type"] = "internet";
                dtr["name"] = dr["ip_name"];
                dtr["instance"] = dr["ip_instance"];
                dtr["color"] = Color.Red.ToArgb();
                dtr["unit"] = dr["ip_unit"];
                dtr["scale"] = (_chartScale == 0) ? dr["ip_scale"] : _chartScale;
                dtr["min"] = 0.0;
                dtr["max"] = 0.0;
                dtr["average"] = 0.0;
                dtCounter.Rows.Add(dtr);
            }
        }
        return dtCounter;
    }

    private void GenerateChart(DataTable dtCounter, DateTime _beginDate, DateTime _endDate, bool autoScale)
    {
        ChartUtil.CounterChartInfo info;
        // When ChartUtil rejects the date span, this returns without touching the chart, so the
        // row's statistics keep their zero values.
        if (!ChartUtil.GetCounterChartInfo(_beginDate, _endDate, out info))
            return;

        GenerateCommonChart(dtCounter, _beginDate, _endDate, info.vFormat, info.xRangeStep, autoScale);
    }

    private void GenerateCommonChart(DataTable dtCounter, DateTime _beginDate, DateTime _endDate,
        ChartValueFormat vFmt, double rangeStep, bool autoScale)
    {
        double beginOADate = _beginDate.ToOADate();
        double endOADate = _endDate.ToOADate();
        // The range is split into 250 equal buckets measured in OLE Automation date units (days).
        // For example, a 7-day range gives a step of 0.028 days, about 40 minutes.
        double oaDateStep = (endOADate - beginOADate) / 250;

        // Clearing first matters on postback: the checkbox handler redraws a chart that Page_Load
        // has already filled during the same request.
        Chart.Series.Clear();
        Chart.XAxis.ValueFormat = vFmt;
        Chart.XAxis.AddRange(_beginDate.ToOADate(), _endDate.ToOADate(), rangeStep);
        Chart.YAxis.AutoScale = autoScale;
        Chart.Margins.Left = new Unit(75, UnitType.Pixel);

        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        foreach (DataRow dr in dtCounter.Rows)
        {
            DataSet dsCounter = null;
            switch ((string)dr["type"])
            {
                case "highperf":
                    dsCounter = Sosp.WmiHighPerfValueSelectRange(sqlConn, (int)dr["id"], _beginDate, _endDate);
                    break;
                case "property":
                    dsCounter = Sosp.WmiPropertyValueSelectRange(sqlConn, (int)dr["id"], _beginDate, _endDate);
                    break;
                case "snmpget":
                    dsCounter = Sosp.SnmpGetValueSelectRange(sqlConn, (int)dr["id"], _beginDate, _endDate);
                    break;
                case "internet":
                    dsCounter = Sosp.InternetProtocolValueSelectRange(sqlConn, (int)dr["id"], _beginDate, _endDate);
                    break;
                default:
                    continue;
            }

            Color chartColor = Color.FromArgb((int)dr["color"]);
            ChartSeries chartSeries = new ChartSeries();
            chartSeries.Name = (string)dr["name"];
            chartSeries.MainColor = chartColor;
            chartSeries.Type = ChartSeriesType.Line;
            chartSeries.ShowLabels = false;
            chartSeries.PointMark = new ChartPointMark();
            chartSeries.Type = ChartSeriesType.Area;
            chartSeries.Appearance.MainColor = Color.FromArgb(253, 226, 0);
            chartSeries.Appearance.SecondColor = Color.FromArgb(255, 156, 0);
            chartSeries.Appearance.GradientFillStyle = GradientFillStyle.MainColorToMiddleColor;
            chartSeries.Appearance.BorderColor = Color.Gray;

            if (autoScale)
            {
                // With auto-scale on, the axis label shows the unit times the scale factor,
                // because the plotted values are multiplied by that scale below.
                Chart.YAxis.Label.Text = string.Format("{0} x {1}", (string)dr["unit"], (double)dr["scale"]);
                Chart.YAxis.Label.TextFont = new Font("sans-serif", 8);
                Chart.YAxis.Label.TextDirection = ChartTextDirection.Stacked;
            }

            if (dsCounter.Tables[0].Rows.Count > 0)
            {
                double scale = (double)dr["scale"];
                // min starts at double.MaxValue so the first sample replaces it. max and sum start
                // at zero.
                double min = double.MaxValue, max = 0, sum = 0;
                ChartSeriesItem[] points = new ChartSeriesItem[250];
                int[] visited = new int[250];
                // Every bucket gets an evenly spaced X value and a zero Y value before any samples
                // are placed, so buckets without samples plot as zero.
                for (int i = 0; i < 250; i++)
                {
                    points[i] = new ChartSeriesItem();
                    points[i].XValue = beginOADate + (oaDateStep * i);
                    points[i].YValue = 0;
                    visited[i] = 0;
                }

                int lastDataPtIndex = 0;
                foreach (DataRow drv in dsCounter.Tables[0].Rows)
                {
                    double counterValue = (double)drv["collect_value"];
                    double oaTime = ((DateTime)drv["collect_time"]).ToOADate();
                    // The bucket index is the elapsed time divided by the step, truncated toward
                    // zero. For example, with a step of 0.028 a sample taken 0.1 days after begin
                    // lands in bucket 3.
                    int timeIndex = (int)((oaTime - beginOADate) / oaDateStep);
                    // Each bucket keeps the largest sample that fell into it, so short peaks
                    // survive the reduction to 250 points.
                    if (points[timeIndex].YValue < counterValue)
                        points[timeIndex].YValue = counterValue;
                    visited[timeIndex] = 1;
			        // This ends as the bucket of the last row returned. That row is the furthest
			        // bucket only when the query returns rows in time order.
			        lastDataPtIndex = timeIndex;
                    if (counterValue > max)
                    {
                        max = counterValue;
                    }
                    if (counterValue < min)
                    {
                        min = counterValue;
                    }
                    sum += counterValue;
                }

                // Only buckets up to the last bucket that held a sample are added to the series.
                // Buckets with no samples stay at 0, and only visited buckets are scaled and
                // capped.
                for (int j = 0; j <= lastDataPtIndex; j++)
                {
                    if (visited[j] > 0)
                    {
                        // Scaling applies only with auto-scale on. Otherwise raw values are
                        // plotted against an axis topped by the raw max. The 4e8 cap is applied
                        // after scaling.
                        double counterValue = autoScale ? (points[j].YValue * scale) : points[j].YValue;
                        if (counterValue > 4e8)
                            counterValue = 4e8;
                        points[j].YValue = counterValue;
                    }
                    chartSeries.Items.Add(points[j]);
                }

                dr["min"] = min;
                dr["max"] = max;
                // The average divides by the number of samples, not by the number of buckets, so
                // every collected value counts equally.
                dr["average"] = sum / dsCounter.Tables[0].Rows.Count;
                if (!autoScale)
                {
                    // Without auto-scale the Y axis runs up to the raw maximum in five steps. For
                    // example, a max of 200 gives a step of 40.
                    Chart.YAxis.MaxValue = max;
                    Chart.YAxis.Step = max / 5.0;
                }
            }
            else
            {
                // With no samples, a single zero point at the range start is added so the series
                // still has one item to draw.
                ChartSeriesItem nilItem = new ChartSeriesItem();
                nilItem.XValue = _beginDate.ToOADate();
                nilItem.YValue = 0;
                chartSeries.Items.Add(nilItem);
            }

            Chart.AddChartSeries(chartSeries);
        }
        
    }

    protected void AutoScaleCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // The counter table is rebuilt from the fields Page_Load set in this same request, then
        // the chart is redrawn with the checkbox state. The statistic labels are not refreshed
        // here, so they keep what Page_Load wrote from its unscaled pass.
        DataTable dtCounter = CreateCounterTable(_counterType, _counterId);
        if (dtCounter.Rows.Count > 0)
        {
            GenerateChart(dtCounter, _beginDate, _endDate, AutoScaleCheckBox.Checked);
        }
    }
}
