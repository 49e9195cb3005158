/*
 * Builds the load-average report and the form that starts the Windows resource reports. The form
 * stores the chosen sensor table under a new Guid and then redirects. The report page reads that
 * table back by the Guid in "sensorlist" and loads one chart control per sensor row. The report
 * page also works out the term from "reporttype" and "begin".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.WELTENO.DataStore;

/// <summary>
/// The load-average report LoadAvForm sends its sensors to (Snmp/LoadAvReport.aspx), written as
/// its siblings ProcResReport and NetResReport: one chart control per sensor of the list.
/// </summary>
public class Report_Snmp_LoadAvReport : System.Web.UI.Page
{
    protected Label LabelTerm;
    protected PlaceHolder PlaceHolder1;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Page.Theme can only be set during PreInit, so the cookie's theme is applied here or not
        // at all.
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        int reportType = WebParam.GetIntParamValue("reporttype");
        DateTime beginDate = DateTime.Parse(WebParam.GetStrParamValue("begin"));
        // Type 1 covers one day, type 2 seven days, and any other value one calendar month from
        // begin.
        DateTime endDate = reportType == 1 ? beginDate.AddDays(1) : reportType == 2 ? beginDate.AddDays(7) : beginDate.AddMonths(1);
        // The end date is exclusive, so the label shows the day before it; a monthly term starting
        // on the 1st is labelled up to the last day of that month.
        LabelTerm.Text = reportType == 1 ? beginDate.ToShortDateString()
            : beginDate.ToShortDateString() + " ~ " + endDate.AddDays(-1).ToShortDateString();

        // The sensor list is XML held in temporary storage under the Guid the form created; an
        // empty string leaves the DataSet with no tables.
        string xml = Sosp.WebTempSelectValueById(new SqlConnection(GlobalConfig.ConnString), WebParam.GetGuidParamValue("sensorlist"));
        DataSet ds = new DataSet();
        if (xml != "")
            ds.ReadXml(new StringReader(xml));
        if (ds.Tables.Count == 0)
        {
            // With no list, the browser is sent back a page; this check runs before the postback
            // test, so postbacks are covered too.
            ClientScript.RegisterClientScriptBlock(GetType(), "clientScript", "<script type='text/javascript'>history.back();</script>");
            return;
        }
        if (IsPostBack)
            return;
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            Report_Snmp_LoadAvChartControl chart = (Report_Snmp_LoadAvChartControl)LoadControl("LoadAvChartControl.ascx");
            // The XML round trip stores s_id as text, so it is parsed back into an int.
            chart.SensorId = int.Parse((string)row["s_id"]);
            chart.SensorName = (string)row["sensor_name"];
            chart.DeviceName = (string)row["device_name"];
            chart.ReportType = reportType;
            chart.BeginDate = beginDate;
            chart.EndDate = endDate;
            PlaceHolder1.Controls.Add(chart);
        }
    }
}

/// <summary>
/// The sensor form of the Windows system, process and network resource reports
/// (Windows/ResForm.aspx?report=SysRes|ProcRes|NetRes): LoadAvForm's choices, handed to the
/// viewer the catalogue's link names.
/// </summary>
public class Report_Windows_ResForm : Report_Snmp_LoadAvForm
{
    protected void ViewButton_Click(object sender, EventArgs e)
    {
        string report = WebParam.GetStrParamValue("report");
        // Any value other than ProcRes or NetRes, including a missing one, falls back to SysRes,
        // so the redirect goes to one of three report pages.
        if (report != "ProcRes" && report != "NetRes")
            report = "SysRes";
        // A new Guid on each click keys this sensor table in temporary storage, and the report
        // page reads it back from the sensorlist parameter.
        Guid sensorGuid = Guid.NewGuid();
        InsertIntoWebTemp(sensorGuid, SelectSensorControl1.GetSensorTable());
        int reportType = ReportTypeButton1.Checked ? 1 : ReportTypeButton2.Checked ? 2 : 3;
        // The begin date travels as a short date string, and the report page reads it back with
        // DateTime.Parse.
        Response.Redirect(string.Format("{0}Report.aspx?sensorlist={1}&reporttype={2}&begin={3}",
            report, sensorGuid, reportType, BeginDate.SelectedDate.ToShortDateString()));
    }
}
