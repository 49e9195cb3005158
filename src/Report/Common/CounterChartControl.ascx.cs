/*
 * Draws a line chart of one counter's collected values over a date range and shows that counter's
 * minimum, maximum and average under the chart. The host sets the counter row, names, report type
 * and dates through setters before Load runs. Page_Load picks a daily, weekly or monthly axis
 * setup, and each of those then calls GenerateCommonChart. GenerateCommonChart loads the values,
 * converts their unit, buckets them into 250 time slots for the chart, and stores the statistics
 * in fields that Page_Load then writes to the labels.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using Telerik.WebControls;
using System.Drawing;

public class Report_Common_CounterChartControl : System.Web.UI.UserControl
{
    protected Label LabelTitle;
    protected RadChart RadChartCounter;
    protected Localize Localize1;
    protected Label Counter;
    protected Localize Localize2;
    protected Label MinValue;
    protected Localize Localize3;
    protected Label MaxValue;
    protected Localize Localize4;
    protected Label Average;

    protected System.Web.Profile.DefaultProfile Profile 
    { 
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } 
    }

    protected ASP.global_asax ApplicationInstance 
    { 
        get { return (ASP.global_asax)this.Context.ApplicationInstance; } 
    }

    /// <summary>
    /// Filled only by the write-only properties below; Page_Load reads them, so every one must be
    /// set before the control loads.
    /// </summary>
    protected int _reportType;
    protected DataRow _rowCounter;
    protected string _sensorName;
    protected string _deviceName;
    protected DateTime _beginDate;
    protected DateTime _endDate;
    /// <summary>
    /// Set only by GenerateCommonChart when values exist; otherwise they stay at their previous
    /// values, 0 by default, and the labels show 0.00.
    /// </summary>
    protected double _maxValue;
    protected double _minValue;
    protected double _aveValue;

    /// <summary>
    /// The row must hold string columns counter_name, counter_type, counter_id (parsed as an int)
    /// and counter_unit.
    /// </summary>
    public DataRow RowCounter
    {
        set { _rowCounter = value; }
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

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // Takes the theme name from the request's Theme cookie.
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        LabelTitle.Text = string.Format("{0} / {1} / {2}", _deviceName, _sensorName, (string)_rowCounter["counter_name"]);
        // A report type other than 1, 2 or 3 draws no chart but still fills the labels.
        switch (_reportType)
        {
            case 1:
                GenerateChartDaily(_rowCounter, _beginDate, _endDate);
                break;
            case 2:
                GenerateChartWeekly(_rowCounter, _beginDate, _endDate);
                break;
            case 3:
                GenerateChartMonthly(_rowCounter, _beginDate, _endDate);
                break;
        }
        Counter.Text = (string)_rowCounter["counter_name"];
        // The F format gives two decimals by default, so 3.14159 shows as 3.14.
        MinValue.Text = string.Format("{0:F}", _minValue);
        MaxValue.Text = string.Format("{0:F}", _maxValue);
        Average.Text = string.Format("{0:F}", _aveValue);
    }

    private void GenerateChartDaily(DataRow rowCounter, DateTime beginDate, DateTime endDate)
    {
        RadChartCounter.Series.Clear();

        RadChartCounter.XAxis.ValueFormat = ChartValueFormat.TimeShort;
        // OA dates count days, so a step of 1/12 puts a tick every two hours.
        RadChartCounter.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 1.0 / 12.0);
        RadChartCounter.Gridlines.HorizontalGridlines.Visible = true;

        GenerateCommonChart(rowCounter, beginDate, endDate);
    }

    private void GenerateChartWeekly(DataRow rowCounter, DateTime beginDate, DateTime endDate)
    {
        // GenerateCommonChart clears the series again, so only the axis and gridline settings made
        // here carry over.
        RadChartCounter.Series.Clear();

        RadChartCounter.XAxis.ValueFormat = ChartValueFormat.DateTimeShort;
        // One tick per day for the weekly view.
        RadChartCounter.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 1.0);
        RadChartCounter.Gridlines.HorizontalGridlines.Visible = true;

        GenerateCommonChart(rowCounter, beginDate, endDate);
    }

    private void GenerateChartMonthly(DataRow rowCounter, DateTime beginDate, DateTime endDate)
    {
        RadChartCounter.Series.Clear();

        RadChartCounter.XAxis.ValueFormat = ChartValueFormat.DateTimeShort;
        // One tick every two days for the monthly view.
        RadChartCounter.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), 2.0);
        RadChartCounter.Gridlines.HorizontalGridlines.Visible = true;

        GenerateCommonChart(rowCounter, beginDate, endDate);
    }

    protected DataSet UnitChangeSelectByUnitName(string strUnit)
    {
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        return TORVINIA.WELTENO.DataStore.Sosp.UnitChangeSelectByUnitName(con, strUnit);
    }

    private void GenerateCommonChart(DataRow rowCounter, DateTime beginDate, DateTime endDate)
    {
        double startValue = beginDate.ToOADate();
        double endValue = endDate.ToOADate();
        // Splits the range into 250 equal slots. For a one-day range, interval = 1/250 day, about
        // 5.76 minutes.
        double interval = (endValue - startValue) / 250;
        // Marks which slots got at least one value, so empty slots are not clamped.
        int[] FilterValue = new int[250];

        RadChartCounter.Series.Clear();

        RadChartCounter.Margins.Left = new Unit(65, UnitType.Pixel);

        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsCounterValue = null;

        // Each counter type reads its values from a different range query. A type not listed
        // leaves dsCounterValue null.
        switch ((string)rowCounter["counter_type"])
        {
            case "highperf":
                dsCounterValue = Sosp.WmiHighPerfValueSelectRange(con, int.Parse((string)rowCounter["counter_id"]), beginDate, endDate);
                break;
            case "property":
                dsCounterValue = Sosp.WmiPropertyValueSelectRange(con, int.Parse((string)rowCounter["counter_id"]), beginDate, endDate);
                break;
            case "snmpget":
                dsCounterValue = Sosp.SnmpGetValueSelectRange(con, int.Parse((string)rowCounter["counter_id"]), beginDate, endDate);
                break;
            case "internet":
                dsCounterValue = Sosp.InternetProtocolValueSelectRange(con, int.Parse((string)rowCounter["counter_id"]), beginDate, endDate);
                break;
        }

        ChartSeries chartSeriesCounter = new ChartSeries();
        chartSeriesCounter.ShowLabels = false;
        chartSeriesCounter.Name = (string)rowCounter["counter_name"];
        chartSeriesCounter.PointMark = ChartPointMark.None;
        chartSeriesCounter.Type = ChartSeriesType.Line;
        chartSeriesCounter.Appearance.MainColor = Color.Green;
        chartSeriesCounter.Appearance.SecondColor = Color.Transparent;
        chartSeriesCounter.Appearance.GradientFillStyle = GradientFillStyle.Horizontal;
        chartSeriesCounter.Appearance.BorderColor = Color.Black;

        string unitName = (string)rowCounter["counter_unit"];
        bool unitChanged = false;
        double unitValue = 1.0;
        int unitCalc = 0;
        // A matching unit-change row replaces the axis unit name and gives the conversion applied
        // to every value.
        DataSet dsUnit = UnitChangeSelectByUnitName(unitName);
        if (dsUnit.Tables[0].Rows.Count > 0)
        {
            unitChanged = true;
            DataRow rowUnit = dsUnit.Tables[0].Rows[0];
            unitName =  (string)rowUnit["unit_name_change"];
            unitValue = (double)rowUnit["unit_value"];
            unitCalc = (int)rowUnit["unit_calc"];
        }
        RadChartCounter.YAxis.Label.Text = unitName;
        RadChartCounter.YAxis.Label.TextFont = new Font("Tahoma", 9);
        RadChartCounter.YAxis.Label.TextColor = Color.DarkGray;
        RadChartCounter.YAxis.Label.TextDirection = ChartTextDirection.DownToUp;

        if (dsCounterValue.Tables[0].Rows.Count > 0)
        {
            // Min starts at Double.MaxValue so the first value replaces it. Max starts at 0.
            double minValue = Double.MaxValue;
            double maxValue = 0;
            double sumValue = 0;
            // Every slot starts at YValue 0 at its own slot start time, so gaps draw as zeros.
            ChartSeriesItem[] items = new ChartSeriesItem[250];
            for (int i = 0; i < 250; i++)
            {
                items[i] = new ChartSeriesItem();
                items[i].XValue = startValue + interval * i;
                items[i].YValue = 0;
                FilterValue[i] = 0;
            }

            int nLastPoint = 0;
            foreach (DataRow row in dsCounterValue.Tables[0].Rows)
            {
                double curValue = (double)row["collect_value"];
                if (unitChanged)
                {
                    // 1 adds, 2 subtracts, 3 multiplies and 4 divides by unit_value; any other
                    // code leaves the value as it is. For example, with code 4 and unit_value
                    // 1024, a value of 2048 becomes 2.
                    switch (unitCalc)
                    {
                        case 1:
                            curValue = curValue + unitValue;
                            break;
                        case 2:
                            curValue = curValue - unitValue;
                            break;
                        case 3:
                            curValue = curValue * unitValue;
                            break;
                        case 4:
                            curValue = curValue / unitValue;
                            break;
                    }
                }

                double oaValue = ((DateTime)row["collect_time"]).ToOADate();
                // Finds the slot from the time offset. On a one-day range starting at midnight, a
                // value at 06:00 gives 0.25 / 0.004 = 62.5, which becomes slot 62.
                int nArrangeX = (int)((oaValue - startValue) / interval);
                // When several values fall in one slot, the chart keeps the largest.
                if (items[nArrangeX].YValue < curValue)
                {
                    items[nArrangeX].YValue = curValue;
                }
                FilterValue[nArrangeX] = 1;
                // Rows are taken in dataset order, so this holds the slot of the last row read;
                // slots after this one are not added to the series.
                nLastPoint = nArrangeX;

                if (curValue > maxValue)
                {
                    maxValue = curValue;
                }
                if (curValue < minValue)
                {
                    minValue = curValue;
                }
                sumValue += curValue;
            }
            // Slots 0 to nLastPoint are all added, including empty ones that stay at 0.
            for (int i = 0; i <= nLastPoint; i++)
            {
                if (FilterValue[i] > 0)
                {
                    double fValue = items[i].YValue;
                    // Only the plotted point is capped at 4e8. The min, max and average keep the
                    // values as converted.
                    if (fValue > 4e8) 
                    {
                        fValue = 4e8;
                    }
                    items[i].YValue = fValue;
                }
                chartSeriesCounter.Items.Add(items[i]);
            }
            _minValue = minValue;
            _maxValue = maxValue;
            // Averages the converted values over all rows, not over the slots.
            _aveValue = sumValue / dsCounterValue.Tables[0].Rows.Count;
        }
        else
        {
            // With no data, one zero point at the begin date is plotted and the statistics fields
            // are left unchanged.
            ChartSeriesItem itemZero = new ChartSeriesItem();
            itemZero.XValue = beginDate.ToOADate();
            itemZero.YValue = 0;
            chartSeriesCounter.Items.Add(itemZero);
        }
        RadChartCounter.AddChartSeries(chartSeriesCounter);
    }
}
