/*
 * Builds a real-time counter report page from a counter list and a report period passed as request
 * parameters. Page_Load loads the counter table from stored XML, derives the period end and the
 * heading label from the begin date, and on the first request adds one chart control per counter
 * row to the placeholder. Each chart gets the row plus sensor and device names looked up by the
 * row's sensor id. If no counter table is found, the browser is sent back one page instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.WELTENO.DataStore;

public partial class Report_InetPro_RttReport : System.Web.UI.Page
{
    /// <summary>
    /// Selects the period: 1 is a day, 2 a week, 3 a month.
    /// </summary>
    protected int _reportType = 1;
    protected DateTime _beginDate = DateTime.Today;
    /// <summary>
    /// Exclusive end of the period, set by the switch in Page_Load; any other report type leaves it
    /// at DateTime's default.
    /// </summary>
    protected DateTime _endDate;


    /// <summary>
    /// A theme can only be assigned during PreInit, so the cookie value is applied here as the
    /// theme name.
    /// </summary>
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(Object sender, EventArgs e)
    {        
        string counterlist   = WebParam.GetStrParamValue("counterlist");
        _reportType         = WebParam.GetIntParamValue("reporttype");
        // DateTime.Parse throws if the begin parameter is missing or not a date.
        _beginDate          = DateTime.Parse(WebParam.GetStrParamValue("begin"));

        DataTable dtCounter = GetCounterTable();

        if (dtCounter == null)
        {
            string str =
                "<script language='JavaScript'>history.back();</script>";

            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", str);
            }
            return;
        }

        // The label shows the last included day, one day before the exclusive end. For example, a
        // weekly report from a Monday ends at the next Monday but is labelled Monday ~ Sunday.
        switch (_reportType)
        {
            case 1:     // 일간
                _endDate = _beginDate.AddDays(1);
                LabelTerm.Text = _beginDate.ToShortDateString();
                break;
            case 2:     // 주간
                _endDate = _beginDate.AddDays(7);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();

                break;
            case 3:     // 월간
                _endDate = _beginDate.AddMonths(1);
                DateTime endDate = _beginDate.AddMonths(1).AddDays(-1);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + endDate.ToShortDateString();
                break;
        }


        // Charts are built only on the initial request, not on postbacks.
        if (!IsPostBack)
        {
            LoadCounterData(dtCounter);
        }
    }


    #region method

    /// <summary>
    /// Looks up stored text by the counterlist GUID and reads it as a DataSet in XML form. Returns
    /// the first table, or null if the text is empty or holds no table.
    /// </summary>
    private DataTable GetCounterTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        string s = Sosp.WebTempSelectValueById(conn, WebParam.GetGuidParamValue("counterlist"));

        if (s != "")
        {
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(s));
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns the device name only when exactly one row matches, and an empty string otherwise.
    /// </summary>
    private string GetDeviceName(int sensorId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet dsDevice = Sosp.DeviceSelectBySensor(conn, sensorId);

        if (dsDevice.Tables[0].Rows.Count == 1)
        {
            DataRow row = dsDevice.Tables[0].Rows[0];

            return (string)row["device_name"];
        }

        return "";
    }

    private void GetSensorInfo(int sensorId, out string sensorName, out string pluginName)
    {
        // Both outputs stay empty unless exactly one sensor row is found.
        sensorName = pluginName = "";

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet dsSensor = Sosp.SensorSelectById(conn, sensorId);

        if (dsSensor.Tables[0].Rows.Count == 1)
        {
            DataRow row = dsSensor.Tables[0].Rows[0];

            sensorName = (string)row["sensor_name"];
            pluginName = (string)row["ui_plugin_name"];
        }
    }

    private void LoadCounterData(DataTable dtCounter)
    {       
        foreach (DataRow counter in dtCounter.Rows)
        {        
            CreateRttChart(counter, _reportType, _beginDate, _endDate);
        }
    }

    /// <summary>
    /// 차트를 생성한다.
    /// </summary>
    private void CreateRttChart(DataRow rowCounter, int repotType, DateTime beginDate, DateTime endDate)
    {
        Control cntr = LoadControl("../Common/CounterChartControl.ascx");
        Report_Common_CounterChartControl chart = (Report_Common_CounterChartControl)cntr;

        // The XML-loaded table holds sensor_id as a string, so it is parsed here. A non-numeric
        // value throws.
        int sensorId = int.Parse( (string)rowCounter["sensor_id"] );

        string sensorName, pluginName;
        GetSensorInfo(sensorId, out sensorName, out pluginName);

        string deviceName = GetDeviceName(sensorId);

        chart.RowCounter    = rowCounter;
        chart.SensorName    = sensorName;
        chart.DeviceName    = deviceName;
        chart.ReportType    = repotType;
        chart.BeginDate     = beginDate;
        chart.EndDate       = endDate;

        PlaceHolder1.Controls.Add(chart);
    }
    #endregion

}
