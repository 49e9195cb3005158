/*
 * Draws two charts, one for a sensor's inbound network counters and one for its outbound counters,
 * over a chosen date range. The host page sets the sensor, names, report type and dates through
 * write-only properties before Page_Load reads them. On the first request each chart loads its
 * counter list, and the report type picks a daily, weekly or monthly axis setup. Every axis setup
 * then hands off to GenerateCommonChart. That method fetches samples for each counter by its type,
 * applies an optional unit conversion and bins the samples into 250 equal time buckets, keeping
 * each bucket's largest value. It also writes min, max and average back into the counter row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;
using TORVINIA.WELTENO.DataStore;

public class Report_Common_PortTransChartControl : System.Web.UI.UserControl
{
    protected Label LabelTitle;
    protected Telerik.WebControls.RadChart RadChartInDetail;
    protected Telerik.WebControls.RadChart RadChartOutDetail;

    /// <summary>
    /// 1 selects the daily layout, 2 weekly and 3 monthly; any other value makes both report
    /// methods skip drawing, so only the chart titles are set.
    /// </summary>
    protected int _reportType;
    protected int _sensorId = 0;
    protected String _sensorName;
    protected String _deviceName;

    /// <summary>
    /// These bound both the X axis range and the 250-bucket grid that GenerateCommonChart lays over
    /// it.
    /// </summary>
    protected DateTime _beginDate;
    protected DateTime _endDate;

    /// <summary>
    /// All the public properties are setters only, so the page must assign them before this
    /// control's Page_Load runs, since it reads the backing fields there.
    /// </summary>
    public int SensorId
    {
        set
        {
            _sensorId = value;
        }
    }

    public string SensorName
    {
        set
        {
            _sensorName = value;
        }
    }

    public string DeviceName
    {
        set
        { _deviceName = value; }
    }

    public int ReportType
    {
        set
        {
            _reportType = value;
        }
    }

    public DateTime BeginDate
    {
        set
        {
            _beginDate = value;
        }
    }


    public DateTime EndDate
    {
        set
        {
            _endDate = value;
        }
    }

    /// <summary>
    /// Typed accessors that cast the current context's profile and application instance to their
    /// concrete types.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected global::ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // A page theme can only be assigned up to PreInit, so it is taken here from the request's
        // Theme cookie.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The title is rebuilt on every request, e.g. device "router1" and sensor "eth0" give
        // "router1 / eth0".
        LabelTitle.Text = String.Format("{0} / {1}", _deviceName, _sensorName);
        // Charts are generated only on the first request, not on postbacks.
        if (!IsPostBack)
        {
            GenNetworkInReport(_sensorId, _beginDate, _endDate);
            GenNetworkOutReport(_sensorId, _beginDate, _endDate);
        }
    }

    /// <summary>
    /// Sets the localized title, then opens a connection used only to fetch the inbound counter
    /// list; the finally block closes it even if chart generation throws.
    /// </summary>
    private void GenNetworkInReport(int sensorId, DateTime beginDate, DateTime endDate)
    {
        RadChartInDetail.Titles[0].Text = (String)GetLocalResourceObject("RadChartInDetailTitle");
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();
            DataSet counterDs = Sosp.ReportUnixNetworkInCounter(connection, sensorId);

            switch (_reportType)
            {
                case 1:
                    // A null DataSet leaves the chart with its title and no series.
                    if (counterDs != null)
                    {
                        GenerateChartDaily(RadChartInDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
                case 2:
                    if (counterDs != null)
                    {
                        GenerateChartWeekly(RadChartInDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
                case 3:
                    if (counterDs != null)
                    {
                        GenerateChartMonthly(RadChartInDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
            }
        }
        finally
        {
            connection.Close();
        }
    }

    /// <summary>
    /// Mirrors GenNetworkInReport, but uses the outbound counter query and fills RadChartOutDetail.
    /// </summary>
    private void GenNetworkOutReport(int sensorId, DateTime beginDate, DateTime endDate)
    {
        RadChartOutDetail.Titles[0].Text = (String)GetLocalResourceObject("RadChartOutDetailTitle");
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();
            DataSet counterDs = Sosp.ReportUnixNetworkOutCounter(connection, sensorId);

            switch (_reportType)
            {
                case 1:
                    if (counterDs != null)
                    {
                        GenerateChartDaily(RadChartOutDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
                case 2:
                    if (counterDs != null)
                    {
                        GenerateChartWeekly(RadChartOutDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
                case 3:
                    if (counterDs != null)
                    {
                        GenerateChartMonthly(RadChartOutDetail, counterDs.Tables[0], beginDate, endDate);
                    }
                    break;
            }
        }
        finally
        {
            connection.Close();
        }
    }

    /// <summary>
    /// Axis step is 2/24 of an OA day, i.e. two hours, so a one-day range gets 12 ticks; labels
    /// show date and time. Series are cleared first so they are not stacked on an earlier draw.
    /// </summary>
    private void GenerateChartDaily(Telerik.WebControls.RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = Telerik.WebControls.ChartValueFormat.ShortDateTime;
        graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 2 / 24.0);
        graph.Gridlines.HorizontalGridlines.Visible = true;
        GenerateCommonChart(graph, counter, beginDate, endDate);
    }

    /// <summary>
    /// Axis step is one OA day, so a seven-day range gets 7 date-only ticks.
    /// </summary>
    private void GenerateChartWeekly(Telerik.WebControls.RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = Telerik.WebControls.ChartValueFormat.ShortDate;

        graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 1);
        graph.Gridlines.HorizontalGridlines.Visible = true;
        GenerateCommonChart(graph, counter, beginDate, endDate);
    }

    /// <summary>
    /// Axis step is two OA days, so a 30-day range gets 15 date-only ticks.
    /// </summary>
    private void GenerateChartMonthly(Telerik.WebControls.RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = Telerik.WebControls.ChartValueFormat.ShortDate;

        graph.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 2);
        graph.Gridlines.HorizontalGridlines.Visible = true;

        GenerateCommonChart(graph, counter, beginDate, endDate);
    }

    private void GenerateCommonChart(Telerik.WebControls.RadChart Chart, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        var xBegin = beginDate.ToOADate();
        var xEnd = endDate.ToOADate();

        // Width of one bucket in OA days; a seven-day range gives 7 / 250 = 0.028 day, about 40
        // minutes.
        var xInterval = (xEnd - xBegin) / 250;

        // Marks buckets that received a sample; it is shared by every counter row and reset at the
        // start of each row that has samples.
        int[] hasValue = new int[250];
        /// khoi tao
        int colorIndex = 0;
        Chart.Margins.Left = Unit.Pixel(65);
        Chart.YAxis.AutoScale = true;

        // One connection object is passed to every per-counter value query in the loop.
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        foreach (DataRow counterRow in counter.Rows)
        {
            DataSet valueCollect = null;

            // The counter's type column picks which range query supplies its samples; unknown
            // types hit continue and add no series.
            switch ((String)counterRow["type"])
            {
                case "highperf":
                    valueCollect = Sosp.WmiHighPerfValueSelectRange(connection, (int)counterRow["id"], beginDate, endDate);
                    break;
                case "property":
                    valueCollect = Sosp.WmiPropertyValueSelectRange(connection, (int)counterRow["id"], beginDate, endDate);
                    break;
                case "snmpget":
                    valueCollect = Sosp.SnmpGetValueSelectRange(connection, (int)counterRow["id"], beginDate, endDate);
                    break;
                case "internet":
                    valueCollect = Sosp.InternetProtocolValueSelectRange(connection, (int)counterRow["id"], beginDate, endDate);
                    break;
                default:
                    continue;
            }

            Telerik.WebControls.ChartSeries series = new Telerik.WebControls.ChartSeries();
            series.Name = (String)counterRow["instance"];
            series.ShowLabels = false;
            series.PointMark = Telerik.WebControls.ChartPointMark.None;
            series.Type = Telerik.WebControls.ChartSeriesType.Curve; 
            series.Appearance.MainColor = ChartUtil.GetColor(colorIndex);

            series.Appearance.SecondColor = Color.Transparent;
            
            series.Appearance.GradientFillStyle = Telerik.WebControls.GradientFillStyle.BottomTop;

            series.Appearance.BorderColor = ChartUtil.GetColor(colorIndex++);
            
            /// chuyển đổi đơn vị đo
            String unit = (String)counterRow["unit"];
            bool unit_calc_exist = false;
            double unit_value = 1;
            int unit_calc = 0;

            // Only the first matching conversion row is used. If one exists, the axis label
            // switches to its converted unit name.
            var unitDs = UnitChangeSelectByUnitName(unit);
            if (unitDs.Tables[0].Rows.Count > 0)
            {
                unit_calc_exist = true;

                var unitRow = unitDs.Tables[0].Rows[0];
                unit = (String)unitRow["unit_name_change"];
                unit_value = (double)unitRow["unit_value"];
                unit_calc = (int)unitRow["unit_calc"];
            }

            /// xong
            Chart.YAxis.Label.Text = unit;
            Chart.YAxis.Label.TextFont = new Font("Tahoma", 9);
            Chart.YAxis.Label.TextColor = Color.DarkGray;
            Chart.YAxis.Label.TextDirection = Telerik.WebControls.ChartTextDirection.Vertical;

           
            if (valueCollect.Tables[0].Rows.Count > 0)
            {
                // min starts at double.MaxValue so the first sample always replaces it.
                double min = double.MaxValue;
                double max = 0;
                double average = 0;

                Telerik.WebControls.ChartSeriesItem[] items = new Telerik.WebControls.ChartSeriesItem[250];
                // Prepares a fresh zero point per bucket at evenly spaced X values; bucket 125
                // sits at the range midpoint.
                for (int i = 0; i < 250; i++)
                {
                    items[i] = new Telerik.WebControls.ChartSeriesItem();
                    items[i].XValue = xBegin + xInterval * i;
                    items[i].YValue = 0;
                    hasValue[i] = 0;
                }
                int maxIndex = 0;

                foreach (DataRow value in valueCollect.Tables[0].Rows)
                {
                    var c_val = (double)value["collect_value"];

                    /// chuyển đổi unit
                    if (unit_calc_exist)
                    {
                        // unit_calc codes: 1 adds, 2 subtracts, 3 multiplies and 4 divides by
                        // unit_value; any other code leaves the value as read. Example: code 4
                        // with unit_value 1024 turns 2048 into 2.
                        switch (unit_calc)
                        {
                            case 1:
                                c_val += unit_value;
                                break;
                            case 2:
                                c_val -= unit_value;
                                break;
                            case 3:
                                c_val *= unit_value;
                                break;
                            case 4:
                                c_val /= unit_value;
                                break;
                        }
                    }


                    var cTime = ((DateTime)value["collect_time"]).ToOADate();
                    // Bucket index is the whole number of bucket widths since the begin date.
                    // Example: a daily range is 1.0 OA day, so xInterval = 0.004, and a sample 0.5 day in
                    // lands in bucket 125. A sample at or after the end date gives 250 or more and
                    // falls outside the array.
                    int indexValue = (int)((cTime - xBegin) / xInterval);

                    // Several samples in one bucket collapse to the largest converted value.
                    if (items[indexValue].YValue < c_val)
                    {
                        items[indexValue].YValue = c_val;
                    }
                    hasValue[indexValue] = 1;
                    // maxIndex takes the bucket of the last row read, not the largest bucket index
                    // seen.
                    maxIndex = indexValue;

                    if (c_val > max) max = c_val;
                    if (c_val < min) min = c_val;
                    average += c_val;
                }
                // Only buckets up to maxIndex are added, so everything after the bucket holding
                // the last sample is not drawn. Empty buckets before it are drawn at 0.
                for (int i = 0; i <= maxIndex; i++)
                {
                    if (hasValue[i] > 0)
                    {
                        var yvalue = items[i].YValue;
                        // Drawn values are capped at 400000000, e.g. 5e8 is plotted as 4e8; min,
                        // max and average still use the uncapped values.
                        if (yvalue > 400000000)
                        {
                            yvalue = 400000000;
                        }
                        items[i].YValue = yvalue;
                    }
                    
                    series.Items.Add(items[i]);
                }

                // Statistics are written back into the counter table's row, so that table needs
                // min, max and average columns. The average is the sum of converted samples
                // divided by the sample count.
                counterRow["min"] = min;
                counterRow["max"] = max;
                counterRow["average"] = average / valueCollect.Tables[0].Rows.Count;
            }
            else
            {
                /// vẽ fake
                Telerik.WebControls.ChartSeriesItem[] items = new Telerik.WebControls.ChartSeriesItem[250];
                // With no samples the counter still gets a flat series at zero across all 250
                // buckets.
                for (int i = 0; i < 250; i++)
                {
                    items[i] = new Telerik.WebControls.ChartSeriesItem();
                    items[i].XValue = xBegin + xInterval * i;
                    items[i].YValue = 0;
                    series.Items.Add(items[i]);
                }
            }

            // One series is added per counter row that has a recognised type.
            Chart.AddChartSeries(series);
        }
    }
    
    /// <summary>
    /// Builds a new connection on each call and is called once per counter row.
    /// </summary>
    protected DataSet UnitChangeSelectByUnitName(String strUnit)
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        return Sosp.UnitChangeSelectByUnitName(connection, strUnit);
    }
}
