/*
 * Builds a system resource report page from query parameters: a report type, a start date and a
 * GUID that keys a stored XML sensor list. Page_Load loads that list, works out the end of the
 * report period and a label for it, and on the first request adds one chart control per sensor row
 * to PlaceHolder1. If no sensor list can be read, the page sends the browser back instead. The
 * theme comes from a cookie before the page loads.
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
using System.Xml;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;

public partial class Report_Windows_SysResReport : System.Web.UI.Page
{
    /// <summary>
    /// These defaults are overwritten in Page_Load before any chart is created.
    /// </summary>
    protected int _reportType = 1;
    protected DateTime _beginDate = DateTime.Today;
    protected DateTime _endDate;

    /// <summary>
    /// The theme must be set in PreInit; ASP.NET rejects changes to Page.Theme later in the life
    /// cycle.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebParam.GetStrParamValue("sensorlist");
        _reportType = WebParam.GetIntParamValue("reporttype");
        _beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));

        // Retrieve sensor list
        DataTable dtSensor = GetSensorTable();
        if (dtSensor == null)
        {
            // Go back
            string sLocBack = "<script language='JavaScript'>history.back();</script>";
            // The check keeps the back-navigation script from being registered twice under the
            // same key.
            if(!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", sLocBack);
            }
            return;
        }

        // Determine end day
        switch (_reportType)
        {
            case 1:
                // The end is exclusive: it is the midnight after the reported day.
                _endDate = _beginDate.AddDays(1);
                LabelTerm.Text = _beginDate.ToShortDateString();
                break;
            case 2:
                // A week begins on 3/1 and ends at midnight on 3/8, but the label shows 3/1 ~ 3/7.
                _endDate = _beginDate.AddDays(7);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();
                break;
            case 3:
                // AddMonths clamps to the month's length, so Jan 31 gives an exclusive end of Feb
                // 28 in a non-leap year and a labelled end of Feb 27.
                _endDate = _beginDate.AddMonths(1);
                DateTime endTime = _beginDate.AddMonths(1).AddDays(-1);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + endTime.ToShortDateString();
                break;
        }

        // Charts are added only on the first request, so postbacks do not rebuild them here.
        if (!IsPostBack)
        {
            CreateChart(dtSensor);
        }
    }

    private DataTable GetSensorTable()
    {
        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        // An empty stored value leads to a null return, which triggers the back-navigation in
        // Page_Load.
        string sensorXML = Sosp.WebTempSelectValueById(sqlConn, WebParam.GetGuidParamValue("sensorlist"));
        if (sensorXML != "")
        {
            DataSet ds = new DataSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            // Without a schema, ReadXml infers every column as a string, which the casts in
            // CreateSysResChart rely on.
            ds.ReadXml(XmlReader.Create(new System.IO.StringReader(sensorXML), settings));
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
        }

        return null;
    }

    private void CreateChart(DataTable dtSensor)
    {
        foreach (DataRow rowSensor in dtSensor.Rows)
        {
            CreateSysResChart(rowSensor, _reportType, _beginDate, _endDate);
        }
    }

    private void CreateSysResChart(DataRow rowSensor, int repotType, DateTime beginDate, DateTime endDate)
    {
        System.Web.UI.Control ctrlReport = LoadControl("SysResChartControl.ascx");
        Report_Windows_SysResChartControl sysreschart = (Report_Windows_SysResChartControl)ctrlReport;

        // The s_id column must hold integer text, or int.Parse throws.
        sysreschart.SensorId = int.Parse((string)rowSensor["s_id"]);
        sysreschart.SensorName = (string)rowSensor["sensor_name"];
        sysreschart.DeviceName = (string)rowSensor["device_name"];

        sysreschart.ReportType = repotType;
        sysreschart.BeginDate = beginDate;
        sysreschart.EndDate = endDate;

        PlaceHolder1.Controls.Add(sysreschart);
    }
}
