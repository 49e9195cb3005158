/*
 * Builds an event report page with one chart control per sensor. Page_Load reads the report type,
 * start date, event log file, event type and a flag from request parameters. It then loads a
 * sensor list stored as XML, works out the end of the period and its label, and on first load adds
 * one chart control per sensor row to PlaceHolder1. If no sensor table can be read, it emits a
 * script that sends the browser back instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TORVINIA.WELTENO.DataStore;

public class Report_Windows_EventReport : System.Web.UI.Page
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected Label LabelTerm;
    protected PlaceHolder PlaceHolder1;
    protected HtmlForm form1;

    protected int _reportType = 1;
    protected DateTime _beginDate = DateTime.Today;
    protected DateTime _endDate;
    protected string _evtLogFile = "All";
    protected int _evtType;
    protected bool _pcChecked = true;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme has to be set in PreInit, because ASP.NET rejects changes to Page.Theme after
        // this stage.
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebParam.GetStrParamValue("sensorlist");    // not used
        _reportType = WebParam.GetIntParamValue("reporttype");
        // DateTime.Parse throws on text it cannot read as a date, so a bad begin value ends the
        // request with an exception.
        _beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
        _evtLogFile = WebParam.GetStrParamValue("evtfile");
        _evtType = WebParam.GetIntParamValue("evttype");
        // Only the exact lowercase string "true" sets the flag; any other value clears it.
        _pcChecked = WebParam.GetStrParamValue("pcchecked") == "true" ? true : false;

        DataTable sensorTable = GetSensorTable();
        if (sensorTable == null)
        {
            string script = "<script language='JavaScript'>history.back();</script>";
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", script);
            }

            return;
        }

        // _endDate is the exclusive end of the period. For a weekly report starting on day D, the
        // end is D+7 and the label shows D to D+6. Any other report type leaves _endDate at
        // DateTime.MinValue and the label unchanged.
        switch (_reportType)
        {
            case 1:
                {
                    _endDate = _beginDate.AddDays(1);
                    LabelTerm.Text = _beginDate.ToShortDateString();
                    break;
                }
            case 2:
                {
                    _endDate = _beginDate.AddDays(7);
                    LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();
                    break;
                }
            case 3:
                {
                    _endDate = _beginDate.AddMonths(1);
                    DateTime lastDate = _beginDate.AddMonths(1).AddDays(-1);
                    LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + lastDate.ToShortDateString();
                    break;
                }
        }

        // Charts are created only on the first request, so a postback renders none.
        if (!IsPostBack)
        {
            foreach (DataRow dr in sensorTable.Rows)
            {
                CreateEventChart(
                    int.Parse((string)dr["s_id"])
                    , (string)dr["device_name"]
                    , (string)dr["sensor_name"]
                    , _reportType
                    , _beginDate
                    , _endDate
                    , _pcChecked
                );
            }
        }
    }

    /// <summary>
    /// Returns the first table read from the stored XML, or null when the XML string is empty or
    /// yields no tables.
    /// </summary>
    private DataTable GetSensorTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string xmlString = Sosp.WebTempSelectValueById(conn, WebParam.GetGuidParamValue("sensorlist"));
        if (xmlString != "")
        {
            DataSet sensorSet = new DataSet();
            sensorSet.ReadXml(new StringReader(xmlString));
            if (sensorSet.Tables.Count > 0)
            {
                return sensorSet.Tables[0];
            }
            else
            {
                return null;
            }
        }

        return null;
    }

    private void CreateEventChart(int sensorId, string deviceName, string sensorName, int reportType, DateTime beginDate, DateTime endDate, bool pcChecked)
    {
        // http://support.microsoft.com/default.aspx?scid=kb;en-us;317275
        Control control = LoadControl("EventChartControl.ascx");
        // Throws InvalidCastException if the loaded control is not of this type.
        Report_Windows_EventChartControl ctrl = (Report_Windows_EventChartControl)control;

        ctrl.SensorId = sensorId;
        ctrl.SensorName = sensorName;
        ctrl.DeviceName = deviceName;
        ctrl.ReportType = reportType;
        ctrl.BeginDate = beginDate;
        ctrl.EndDate = endDate;
        // These three values come from page fields, not from the method's parameters.
        ctrl.EvtLogFile = _evtLogFile;
        ctrl.EvtType = _evtType;
        ctrl.PcChecked = _pcChecked;

        PlaceHolder1.Controls.Add(ctrl);
    }
}
