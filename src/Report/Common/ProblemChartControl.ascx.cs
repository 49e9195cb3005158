/*
 * Shows one sensor's problem records for a date range as two bar-style counts, by hour of day and
 * by day of week, and optionally as a grid. The host page sets the SensorId, SensorName,
 * DeviceName, BeginDate, EndDate and PcChecked properties before Page_Load runs. On the first
 * request LoadProblemData fetches the rows once and passes the same table to both chart builders.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

/// <summary>
///		문제 차트 UserControl에 대한 요약 설명입니다.
/// </summary>
public class Report_Common_ProblemChartControl : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Label LabelSensor;
    protected RadChart RadChartHour;
    protected RadChart RadChartWeek;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected RadGrid RadGridProblem;
    protected System.Web.UI.WebControls.Panel Panel1;

    protected int _reportType;

    protected int _sensorId;
    protected string _sensorName;
    protected string _deviceName;
    protected DateTime _beginDate;
    protected DateTime _endDate;

    /// <summary>
    /// When false, the problem grid is never bound and its panel is hidden. Both charts are still
    /// built.
    /// </summary>
    protected bool _pcChecked;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    #region Property

    public int SensorId
    {
        get
        {
            return _sensorId;
        }
        set
        {
            _sensorId = value;
        }
    }

    public string SensorName
    {
        get
        {
            return _sensorName;
        }
        set
        {
            _sensorName = value;
        }
    }

    public string DeviceName
    {
        get
        {
            return _deviceName;
        }
        set
        {
            _deviceName = value;
        }
    }

    public int ReportType
    {
        get
        {
            return _reportType;
        }
        set
        {
            _reportType = value;
        }
    }

    public DateTime BeginDate
    {
        get
        {
            return _beginDate;
        }
        set
        {
            _beginDate = value;
        }
    }

    public DateTime EndDate
    {
        get
        {
            return _endDate;
        }
        set
        {
            _endDate = value;
        }
    }

    public bool PcChecked
    {
        get
        {
            return _pcChecked;
        }
        set
        {
            _pcChecked = value;
        }
    }
    #endregion

    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        // Requires a "Theme" cookie: if it is absent, Request.Cookies returns null and reading
        // Value throws NullReferenceException.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Runs on every request, postbacks included. The names are HTML-encoded because they are
        // placed into the label's markup.
        LabelSensor.Text = String.Format("{0} / {1}", System.Web.HttpUtility.HtmlEncode(_deviceName), System.Web.HttpUtility.HtmlEncode(_sensorName));

        // Data is queried and the charts are filled only on the initial request, not on postbacks.
        if (!IsPostBack)
        {
            LoadProblemData();
        }
    }

    private void LoadProblemData()
    {
        // The connection is created here and handed to Sosp.ProblemSelectBySensorRange. The
        // returned DataSet must contain a table named "Problem"; otherwise dtProblem is null and
        // the chart methods throw when they read Rows.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSetProblem = Sosp.ProblemSelectBySensorRange(conn, _sensorId, _beginDate, _endDate);
        DataTable dtProblem = dataSetProblem.Tables["Problem"];
        if (_pcChecked)
        {
            RadGridProblem.DataSource = dtProblem;
            RadGridProblem.DataBind();
        }
        else
        {
            Panel1.Visible = false;
        }

        SetHourChart(dtProblem);
        SetDayOfWeekChart(dtProblem);
    }

    /// <summary>
    /// Creates 24 zero-valued points with X values 0 to 23, then adds one per row to the point for
    /// the row's hour. This relies on series 0 starting empty, so that index equals hour.
    /// </summary>
    private void SetHourChart(DataTable dtProblem)
    {
        RadChartHour.YAxis.Label.Text = (string)GetLocalResourceObject("YAxisTitle");
        RadChartHour.XAxis.Label.Text = (string)GetLocalResourceObject("XAxisTitleHour");
        ChartTitle chartTitle = RadChartHour.Titles.GetTitle(0);
        chartTitle.Text = (string)GetLocalResourceObject("HourChartTitle");
        ChartSeries chartSeries = RadChartHour.GetChartSeries(0);

        for (int i = 0; i < 24; i++)
        {
            ChartSeriesItem seriesItem = new ChartSeriesItem();
            seriesItem.XValue = (double)i;
            seriesItem.YValue = 0;
            chartSeries.Items.Add(seriesItem);
        }

        // For example, rows at 09:15 and 09:50 plus one at 23:05 leave point 9 at 2, point 23 at 1
        // and every other point at 0.
        foreach (DataRow row in dtProblem.Rows)
        {
            // occur_time must hold a DateTime; a DBNull value makes the cast throw
            // InvalidCastException.
            DateTime occurDate = (DateTime)row["occur_time"];
            int hour = occurDate.Hour;
            chartSeries[hour].YValue = chartSeries[hour].YValue + 1;
        }
    }

    /// <summary>
    /// Counts rows per weekday into seven points whose positions line up with axis items 0 to 6.
    /// Those axis items must already exist on RadChartWeek, because their labels are set by index.
    /// </summary>
    private void SetDayOfWeekChart(DataTable dtProblem)
    {
        RadChartWeek.YAxis.Label.Text = (string)GetLocalResourceObject("YAxisTitle");
        RadChartWeek.XAxis.Label.Text = (string)GetLocalResourceObject("XAxisTitleWeek");
        ChartTitle chartTitle = RadChartWeek.Titles.GetTitle(0);
        chartTitle.Text = (string)GetLocalResourceObject("WeeklyChartTitle");
        RadChartWeek.XAxis.Items[0].Label = (string)GetLocalResourceObject("Sunday");
        RadChartWeek.XAxis.Items[1].Label = (string)GetLocalResourceObject("Monday");
        RadChartWeek.XAxis.Items[2].Label = (string)GetLocalResourceObject("Tuesday");
        RadChartWeek.XAxis.Items[3].Label = (string)GetLocalResourceObject("Wednesday");
        RadChartWeek.XAxis.Items[4].Label = (string)GetLocalResourceObject("Thursday");
        RadChartWeek.XAxis.Items[5].Label = (string)GetLocalResourceObject("Friday");
        RadChartWeek.XAxis.Items[6].Label = (string)GetLocalResourceObject("Saturday");
        ChartSeries chartSeries = RadChartWeek.GetChartSeries(0);

        // These points get no XValue, so the series index alone places each count under its
        // weekday label.
        for (int i = 0; i < 7; i++)
        {
            ChartSeriesItem seriesItem = new ChartSeriesItem();
            seriesItem.YValue = 0;
            chartSeries.Items.Add(seriesItem);
        }

        foreach (DataRow row in dtProblem.Rows)
        {
            DateTime occurDate = (DateTime)row["occur_time"];
            int dayOfWeek = 0;

            // Maps Sunday to 0 through Saturday to 6, the same order as the axis labels set above.
            // For example, a row that occurs on a Wednesday increments point 3.
            switch (occurDate.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    dayOfWeek = 0;
                    break;

                case DayOfWeek.Monday:
                    dayOfWeek = 1;
                    break;

                case DayOfWeek.Tuesday:
                    dayOfWeek = 2;
                    break;

                case DayOfWeek.Wednesday:
                    dayOfWeek = 3;
                    break;

                case DayOfWeek.Thursday:
                    dayOfWeek = 4;
                    break;

                case DayOfWeek.Friday:
                    dayOfWeek = 5;
                    break;

                case DayOfWeek.Saturday:
                    dayOfWeek = 6;
                    break;
            }

            chartSeries[dayOfWeek].YValue = chartSeries[dayOfWeek].YValue + 1;
        }
    }

    /// <summary>
    /// Only a status of exactly 1 gives the reviewed image; any other value, such as 0, 2 or -1,
    /// gives the not-reviewed image.
    /// </summary>
    protected string GetReviewImage(int status)
    {
        if (status == 1)
        {
            return "reviewed.gif";
        }
        else
        {
            return "notreviewed.gif";
        }
    }
}
