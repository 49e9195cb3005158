/*
 * Provides the chart controls that resource and load-average report pages load, one per sensor.
 * The page sets the write-only properties before adding the control. Page_Load then titles the
 * control and, on a first request, calls the subclass's DrawCharts. Each subclass fetches counter
 * tables for its sensor and hands them to Draw, which resolves a localized title and passes the
 * table and term to ReportCounterChart.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

/// <summary>
/// What the Windows resource and load-average report pages set on the chart control they load for each sensor
/// (the same properties as Report_Linux_ProcCountChartControl).
/// </summary>
public abstract class Report_ResChartControl : System.Web.UI.UserControl
{
    protected Label LabelTitle;

    protected int _sensorId;
    protected string _sensorName;
    protected string _deviceName;
    protected int _reportType;
    protected DateTime _beginDate;
    protected DateTime _endDate;

    /// <summary>
    /// Each property only has a setter; the loading page must assign all of them before the
    /// control's Load runs, or the title and queries use default values.
    /// </summary>
    public int SensorId { set { _sensorId = value; } }
    public string SensorName { set { _sensorName = value; } }
    public string DeviceName { set { _deviceName = value; } }
    public int ReportType { set { _reportType = value; } }
    public DateTime BeginDate { set { _beginDate = value; } }
    public DateTime EndDate { set { _endDate = value; } }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The title is set on every request. The charts are drawn only on a first request.
        LabelTitle.Text = string.Format("{0} / {1}", _deviceName, _sensorName);
        if (!IsPostBack)
            DrawCharts(new SqlConnection(GlobalConfig.ConnString));
    }

    protected abstract void DrawCharts(SqlConnection conn);

    protected void Draw(RadChart chart, string titleKey, DataSet counters)
    {
        // titleKey names an entry in this control's local resources, and only the first table of
        // the result is charted.
        ReportCounterChart.Draw(chart, (string)GetLocalResourceObject(titleKey), counters.Tables[0], _reportType, _beginDate, _endDate);
    }
}

/// <summary>Processor and memory use of the sensor's processes.</summary>
public class Report_Windows_ProcResChartControl : Report_ResChartControl
{
    protected RadChart RadChartCpu;
    protected RadChart RadChartMem;

    protected override void DrawCharts(SqlConnection conn)
    {
        // The counter procedures receive only the sensor id; ReportCounterChart limits the values
        // to the term.
        Draw(RadChartCpu, "RadChartCpuTitle", Sosp.ReportWinProcCpuCounter(conn, _sensorId));
        Draw(RadChartMem, "RadChartMemTitle", Sosp.ReportWinProcMemCounter(conn, _sensorId));
    }
}

/// <summary>Bytes received and sent by the sensor's network interfaces.</summary>
public class Report_Windows_NetResChartControl : Report_ResChartControl
{
    protected RadChart RadChartIn;
    protected RadChart RadChartOut;

    protected override void DrawCharts(SqlConnection conn)
    {
        Draw(RadChartIn, "RadChartInTitle", Sosp.ReportWinNetworkInCounter(conn, _sensorId));
        Draw(RadChartOut, "RadChartOutTitle", Sosp.ReportWinNetworkOutCounter(conn, _sensorId));
    }
}

/// <summary>Processor, memory and disk counters of the sensor, each with its samples in the term
/// and how many of them fell among problems.</summary>
public class Report_Windows_SysResChartControl : Report_ResChartControl
{
    protected RadChart RadChartCpu;
    protected RadChart RadChartMem;
    protected RadChart RadChartDisk;
    protected Label LabelCpu;
    protected Label LabelMem;
    protected Label LabelDisk;

    protected override void DrawCharts(SqlConnection conn)
    {
        // One set of three variables is shared by all three procedures. Each call overwrites it,
        // so each label must be formatted right after its own Draw.
        int total, good, poor;
        // The procedure call runs as an argument to Draw, so its out values are filled in before
        // the next line reads them.
        Draw(RadChartCpu, "RadChartCpuTitle", Sosp.ReportWinCpuStatus(conn, _sensorId, _beginDate, _endDate, out total, out good, out poor));
        // The StatusText resource receives the total samples as {0}, good as {1} and poor as {2}.
        LabelCpu.Text = string.Format((string)GetLocalResourceObject("StatusText"), total, good, poor);
        Draw(RadChartMem, "RadChartMemTitle", Sosp.ReportWinMemStatus(conn, _sensorId, _beginDate, _endDate, out total, out good, out poor));
        LabelMem.Text = string.Format((string)GetLocalResourceObject("StatusText"), total, good, poor);
        Draw(RadChartDisk, "RadChartDiskTitle", Sosp.ReportWinDiskStatus(conn, _sensorId, _beginDate, _endDate, out total, out good, out poor));
        LabelDisk.Text = string.Format((string)GetLocalResourceObject("StatusText"), total, good, poor);
    }
}

/// <summary>Load average of a Linux or switch sensor.</summary>
public class Report_Snmp_LoadAvChartControl : Report_ResChartControl
{
    protected RadChart RadChartLoad;

    protected override void DrawCharts(SqlConnection conn)
    {
        // Only the sensor id is passed; ReportCounterChart applies the term.
        Draw(RadChartLoad, "RadChartLoadTitle", Sosp.ReportUnixLoadAverage(conn, _sensorId));
    }
}
