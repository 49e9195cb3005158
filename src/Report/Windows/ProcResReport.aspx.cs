/*
 * Builds a sensor report page: it reads a sensor list id, a report type and a start date from the
 * request, loads a sensor table stored as XML in the database, and adds one chart user control per
 * sensor row to a placeholder. Page_Load works out the end date and the period label before any
 * chart is built, and charts are created only on the first request, not on postback. If no sensor
 * table is found, it sends the browser back one page and stops.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TORVINIA.WELTENO.DataStore;
using System.Data.SqlClient;

public class Report_Windows_ProcResReport : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected Localize Localize1;
    protected Localize Localize2;
    protected Label LabelTerm;
    protected PlaceHolder PlaceHolder1;
    protected HtmlForm form1;

    protected int _reportType = 1;  //1日  2周  3月
    protected DateTime _beginDate = DateTime.Today;
    /// <summary>
    /// Exclusive end of the report period; it is set only for report types 1 to 3 and otherwise
    /// keeps its default value.
    /// </summary>
    protected DateTime _endDate;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // A page theme can only be set during PreInit, so the cookie is read here rather than in
        // Page_Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebParam.GetStrParamValue("sensorlist");
        _reportType = WebParam.GetIntParamValue("reporttype");
        _beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));

        DataTable dtSensor = GetSensorTable();
        if (dtSensor == null)
        {
            string script = "<script language='JavaScript'>history.back();</script>";
            // The check keeps the same script key from being registered twice.
            if (!IsClientScriptBlockRegistered("clientScript"))
            {
                RegisterClientScriptBlock("clientScript", script);
            }
            return;
        }

        //计算时间跨度
        switch (_reportType)
        {
            case 1:
                _endDate = _beginDate.AddDays(1);
                LabelTerm.Text = _beginDate.ToShortDateString();
                break;
            case 2:
                _endDate = _beginDate.AddDays(7);
                // The end date is exclusive, so the label shows the sixth day after the start as
                // the last included day.
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + _beginDate.AddDays(6).ToShortDateString();
                break;
            case 3:
                _endDate = _beginDate.AddMonths(1);
                // AddMonths clamps to the shorter month, so a start on the 31st before a 30-day
                // month ends the period on the 30th.
                DateTime lastDate = _beginDate.AddMonths(1).AddDays(-1);
                LabelTerm.Text = _beginDate.ToShortDateString() + " ~ " + lastDate.ToShortDateString();
                break;
        }
           
        if (!IsPostBack)
        {
            CreateChart(dtSensor);
        }
    }

    /// <summary>
    /// 取出传感器列表
    /// </summary>
    private DataTable GetSensorTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string strSensorXML = Sosp.WebTempSelectValueById(conn, WebParam.GetGuidParamValue("sensorlist"));
        if (strSensorXML != "")
        {
            DataSet myData = new DataSet();
            myData.ReadXml(new System.IO.StringReader(strSensorXML));
            if (myData.Tables.Count > 0)
            {
                // Only the first table from the XML is used; any others are ignored.
                return myData.Tables[0];
            }
        }
        return null;
    }

    /// <summary>
    /// 生成图表
    /// </summary>
    private void CreateChart(DataTable dtSensor)
    {
        foreach (DataRow row in dtSensor.Rows)
        {
            CreateProcResChart(row, _reportType, _beginDate, _endDate);
        }
    }

    private void CreateProcResChart(DataRow rowSensor, int repotType, DateTime beginDate, DateTime endDate)
    {
        Control c1 = LoadControl("ProcResChartControl.ascx");
        Report_Windows_ProcResChartControl newUC = (Report_Windows_ProcResChartControl)c1;

        // Columns read from XML without a schema come back as strings, so the id is parsed.
        newUC.SensorId = int.Parse((string)rowSensor["s_id"]);
        newUC.SensorName = (string)rowSensor["sensor_name"];
        newUC.DeviceName = (string)rowSensor["device_name"];
        newUC.ReportType = repotType;
        newUC.BeginDate = beginDate;
        newUC.EndDate = endDate;

        PlaceHolder1.Controls.Add(newUC);
    }
}
