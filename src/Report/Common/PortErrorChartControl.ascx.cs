/*
 * Draws two line charts of a sensor's input and output errors over a date range, one chart per
 * RadChart. The host sets the write-only properties, and on first load Page_Load fetches a list of
 * counter rows for each direction. The report type then picks a daily, weekly or monthly axis
 * setup. Each setup hands off to GenerateCommonChart, which loads every counter's samples, applies
 * any unit conversion, folds them into 250 equal time buckets keeping each bucket's maximum, and
 * adds one series per counter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;
using System.Drawing;
using Telerik.WebControls;

public class Report_Common_PortErrorChartControl : System.Web.UI.UserControl
{
    protected Label LabelTitle;
    protected RadChart RadChartInError;
    protected RadChart RadChartOutError;

    /// <summary>
    /// These fields are filled only through the write-only properties below and are read in
    /// Page_Load, so the host must set them before this control's load handler runs.
    /// </summary>
    protected int _reportType;
    protected int _sensorId;
    protected string _sensorName;
    protected string _deviceName;
    protected DateTime _beginDate;
    protected DateTime _endDate;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    public int SensorId
    {
        set { _sensorId = value; }
    }
    public string SensorName
    {
        set { _sensorName = value; }
    }
    public string DeviceName
    {
        set { _deviceName = value; }
    }
    public int ReportType
    {
        set { _reportType = value; }
    }
    public DateTime BeginDate
    {
        set { _beginDate = value; }
    }
    public DateTime EndDate
    {
        set { _endDate = value; }
    }

    /// <summary>
    /// The page theme is taken from the "Theme" request cookie.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The title is rebuilt on every request, postbacks included, while the charts are
        // generated only on the first load.
        LabelTitle.Text = string.Format("{0} / {1}", _deviceName, _sensorName);
        if (!IsPostBack)
        {
            GenInErrorsReport(_sensorId, _beginDate, _endDate);
            GenOutErrorsReport(_sensorId, _beginDate, _endDate);
        }
    }

    /// <summary>
    /// Opens its own connection to fetch the counter list. ReportType 1, 2 and 3 select the daily,
    /// weekly and monthly layouts; any other value, or a null DataSet, leaves the chart without new
    /// series.
    /// </summary>
    private void GenInErrorsReport(int sensorId, DateTime beginDate, DateTime endDate)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            DataSet ds = Sosp.ReportUnixNetworkInError(conn, sensorId);
            switch (_reportType)
            {
                case 1:
                    if (ds != null)
                        GenerateChartDaily(this.RadChartInError, ds.Tables[0], beginDate, endDate);
                    break;
                case 2:
                    if (ds != null)
                        GenerateChartWeekly(this.RadChartInError, ds.Tables[0], beginDate, endDate);
                    break;
                case 3:
                    if (ds != null)
                        GenerateChartMonthly(this.RadChartInError, ds.Tables[0], beginDate, endDate);  
                    break;
            }
        }
    }
    /// <summary>
    /// Mirrors GenInErrorsReport for the output-error chart, using the same report-type switch.
    /// </summary>
    private void GenOutErrorsReport(int sensorId, DateTime beginDate, DateTime endDate)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            DataSet ds = Sosp.ReportUnixNetworkOutError(conn, sensorId);
            switch (_reportType)
            {
                case 1:
                    if (ds != null)
                        GenerateChartDaily(this.RadChartOutError, ds.Tables[0], beginDate, endDate);
                    break;
                case 2:
                    if (ds != null)
                        GenerateChartWeekly(this.RadChartOutError, ds.Tables[0], beginDate, endDate);
                    break;
                case 3:
                    if (ds != null)
                        GenerateChartMonthly(this.RadChartOutError, ds.Tables[0], beginDate, endDate);
                    break;
            }
        }
    }

    /// <summary>
    /// X values are OLE Automation dates measured in days, so a step of 1d/12 puts axis marks every
    /// two hours. Series are cleared first so the new counters replace any existing ones.
    /// </summary>
    private void GenerateChartDaily(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = ChartValueFormat.ShortTime;
        graph.XAxis.AddRange(
            beginDate.ToOADate(),
            endDate.ToOADate(),
            1d / 12);
        graph.Gridlines.HorizontalGridlines.Visible = true;
        GenerateCommonChart(graph, counter, beginDate, endDate);
    }
    /// <summary>
    /// Axis marks are one day apart, shown in short-date format.
    /// </summary>
    private void GenerateChartWeekly(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = ChartValueFormat.ShortDate;
        graph.XAxis.AddRange(
            beginDate.ToOADate(),
            endDate.ToOADate(),
            1d);
        graph.Gridlines.HorizontalGridlines.Visible = true;
        GenerateCommonChart(graph, counter, beginDate, endDate);
    }
    /// <summary>
    /// Axis marks are two days apart, shown in short-date format.
    /// </summary>
    private void GenerateChartMonthly(RadChart graph, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        graph.Series.Clear();
        graph.XAxis.ValueFormat = ChartValueFormat.ShortDate;
        graph.XAxis.AddRange(
            beginDate.ToOADate(),
            endDate.ToOADate(),
            2d);
        graph.Gridlines.HorizontalGridlines.Visible = true;
        GenerateCommonChart(graph, counter, beginDate, endDate);
    }
    /// <summary>
    /// The range is split into 250 equal buckets. For a one-day range, xInterval = 1/250 day, about
    /// 5.76 minutes, so a sample at noon lands in bucket 0.5 / 0.004 = 125.
    /// </summary>
    private void GenerateCommonChart(RadChart Chart, DataTable counter, DateTime beginDate, DateTime endDate)
    {
        double xBegin, xEnd, xInterval;

        xBegin = beginDate.ToOADate();
        xEnd = endDate.ToOADate();
        xInterval = (xEnd - xBegin) / 250;

        // nCounter flags which buckets received a sample. It is shared by every series in this
        // call and reset to zeros in each series' initialization loop.
        int[] nCounter = new int[250];
        int nIndex = 0;

        Chart.Margins.Left = new Unit(65, UnitType.Pixel);
        Chart.YAxis.AutoScale = true;

        // This one connection is passed to every range query in the loop.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        foreach (DataRow dr in counter.Rows)
        {
            DataSet ds = null;
            // The "type" column picks which range query supplies the samples; rows of any other
            // type are skipped and get no series.
            switch ((string)dr["type"])
            {
                case "highperf":
                    ds = Sosp.WmiHighPerfValueSelectRange(conn, (int)dr["id"], beginDate, endDate);
                    break;
                case "property":
                    ds = Sosp.WmiPropertyValueSelectRange(conn, (int)dr["id"], beginDate, endDate);
                    break;
                case "snmpget":
                    ds = Sosp.SnmpGetValueSelectRange(conn, (int)dr["id"], beginDate, endDate);
                    break;
                case "internet":
                    ds = Sosp.InternetProtocolValueSelectRange(conn, (int)dr["id"], beginDate, endDate);
                    break;
                default:
                    continue;
            }

            Telerik.WebControls.ChartSeries eachSeries = new ChartSeries();
            eachSeries.Name = (string)dr["instance"];
            eachSeries.ShowLabels = false;
            eachSeries.PointMark = ChartPointMark.None;
            eachSeries.Type = ChartSeriesType.Line;
            // nIndex is incremented only after its use on the border-color line, so the main and
            // border colors share one palette index and each added series gets the next one.
            eachSeries.Appearance.MainColor = ChartUtil.GetColor(nIndex);
            eachSeries.Appearance.SecondColor = Color.Transparent;
            eachSeries.Appearance.GradientFillStyle = GradientFillStyle.Horizontal;
            eachSeries.Appearance.BorderColor = ChartUtil.GetColor(nIndex++);

            string strUnit = (string)dr["unit"];
            bool bChange = false;
            double dbUnitValue = 1;
            int nCalc = 0;
            DataSet dsUnitChange;
            // When the unit has a match in the conversion lookup, the first matching row supplies
            // the replacement unit name, the factor and the operation code.
            dsUnitChange = UnitChangeSelectByUnitName(strUnit);
            if (dsUnitChange.Tables[0].Rows.Count > 0)
            {
                bChange = true;
                DataRow drC = dsUnitChange.Tables[0].Rows[0];
                strUnit = (string)drC["unit_name_change"];
                dbUnitValue = (double)drC["unit_value"];
                nCalc = (int)drC["unit_calc"];
            }
            // The Y-axis label is set once per series, so after the loop it shows the unit of the
            // last counter processed.
            Chart.YAxis.Label.Text = strUnit;
            Chart.YAxis.Label.TextFont = new System.Drawing.Font("Tahoma", 9f);
            Chart.YAxis.Label.TextColor = System.Drawing.Color.DarkGray;
            Chart.YAxis.Label.TextDirection = ChartTextDirection.Vertical;

            // Fixed Chart Count
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Min, max and sum are taken over the converted values of all samples, not over
                // the bucket maxima.
                double dbMin, dbMax, dbSum;

                dbMin = double.MaxValue;
                dbMax = 0d;
                dbSum = 0d;
                ChartSeriesItem[] items = new ChartSeriesItem[250];

                // 初期化
                for (int nLoop = 0; nLoop < 250; nLoop++)
                {
                    items[nLoop] = new ChartSeriesItem();
                    // Bucket n starts at xBegin + n * xInterval, so bucket 0 sits at beginDate and
                    // bucket 249 one interval before endDate.
                    items[nLoop].XValue = xBegin + xInterval * nLoop;
                    items[nLoop].YValue = 0;
                    nCounter[nLoop] = 0;
                }

                int nEndIndex = 0;
                foreach (DataRow drValue in ds.Tables[0].Rows)
                {
                    double dbValue = (double)drValue["collect_value"];
                    if (bChange)
                    {
                        // Code 1 adds the factor, 2 subtracts it, 3 multiplies by it and 4 divides
                        // by it; with code 4 and a factor of 1024, a raw 2048 becomes 2. Any other
                        // code leaves the value unchanged.
                        switch (nCalc)
                        {
                            case 1:
                                dbValue += dbUnitValue;
                                break;
                            case 2:
                                dbValue -= dbUnitValue;
                                break;
                            case 3:
                                dbValue *= dbUnitValue;
                                break;
                            case 4:
                                dbValue /= dbUnitValue;
                                break;
                        }
                    }
                    double X = ((DateTime)drValue["collect_time"]).ToOADate();
                    // The cast truncates toward zero, so in the one-day example any sample within
                    // the first 5.76 minutes falls in bucket 0.
                    int n = (int)((X - xBegin) / xInterval);
                    // Each bucket keeps its largest value. Because buckets start at 0, a bucket
                    // that holds only negative values stays at 0.
                    if (items[n].YValue < dbValue)
                        items[n].YValue = dbValue;
                    nCounter[n] = 1;    // 中身があるよ
                    // Rows are read in the order they are returned, so nEndIndex ends as the
                    // bucket of the last row read; this is the latest bucket only when the rows
                    // arrive in time order.
                    nEndIndex = n;
                    if (dbValue > dbMax)
                        dbMax = dbValue;
                    if (dbValue < dbMin)
                        dbMin = dbValue;
                    dbSum += dbValue;
                }

                // Only buckets up to the last one that received a sample are added, so the line
                // stops at the latest data instead of trailing zeros to endDate. Empty buckets
                // inside that span are still added with a Y value of 0.
                for (int nLoop = 0; nLoop <= nEndIndex; nLoop++)
                {
                    if (nCounter[nLoop] > 0)
                    {
                        double dbResult = items[nLoop].YValue;
                        // Filled buckets are capped at 4e+08 before they are plotted.
                        if (dbResult > 4e+08)
                            dbResult = 4e+08;
                        items[nLoop].YValue = dbResult;
                    }
                    eachSeries.Items.Add(items[nLoop]);
                }
                // The statistics are written back into the counter row of the passed table. The
                // average divides the sum by the raw sample count.
                dr["min"] = dbMin;
                dr["max"] = dbMax;
                dr["average"] = dbSum / (ds.Tables[0].Rows.Count);
            }
            else
            {
                // A counter with no samples still gets a flat series of 250 zero points across the
                // whole range.
                ChartSeriesItem[] items = new ChartSeriesItem[250];
                for (int nLoop = 0; nLoop < 250; nLoop++)
                {
                    items[nLoop] = new ChartSeriesItem();
                    items[nLoop].XValue = xBegin + xInterval * nLoop;
                    items[nLoop].YValue = 0;
                    eachSeries.Items.Add(items[nLoop]);
                }
            }
            Chart.AddChartSeries(eachSeries);
        }
    }


    /// <summary>
    /// Creates a connection and passes it to Sosp.UnitChangeSelectByUnitName; the caller reads
    /// Tables[0] of the result directly.
    /// </summary>
    protected DataSet UnitChangeSelectByUnitName(string strUnit)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        return Sosp.UnitChangeSelectByUnitName(conn, strUnit);
    }
}
