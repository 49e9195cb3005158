/*
 * Collects a sensor selection, a report type and a start date, then hands them to
 * LoadAvReport.aspx. On first load it reads the id and sensormask query values, locks the sensor
 * picker to one sensor when id is positive, and defaults the date to today. On OK the selected
 * sensor rows are stored as XML under a new GUID, and only that GUID travels in the redirect URL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using TORVINIA.WELTENO.DataStore;

using Telerik.WebControls;

public class Report_Snmp_LoadAvForm : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected Localize Localize2;
    protected Common_SelectSensorControl SelectSensorControl1;
    protected Localize Localize5;
    protected RadioButton ReportTypeButton1;
    protected RadioButton ReportTypeButton2;
    protected RadioButton ReportTypeButton3;
    protected Localize Localize6;
    protected RadDatePicker BeginDate;
    protected Button OkButton;
    protected Button PrevButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected int _sensorId;
    protected string _sensorMask = "*";

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme has to be applied here, because ASP.NET refuses Theme changes after PreInit.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // These are read on every request, postbacks included, because fields are not kept between
        // requests and the button handlers that run after Load need them.
        _sensorId = WebParam.GetIntParamValue("id");
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        if (!IsPostBack)
        {
            BeginDate.Culture = System.Globalization.CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = DateTime.Today;

            SelectSensorControl1.SensorMask = _sensorMask;

            if (_sensorId > 0)
            {
                SelectSensorControl1.SensorId = _sensorId;
                // A sensor given by a positive id is fixed in the picker, so the report covers
                // only that sensor.
                SelectSensorControl1.Disabled = true;
            }
            SelectSensorControl1.Refresh();
        }
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        string url = "../ReportList.aspx";
        // A positive id leads back to that sensor's report page, otherwise to the report list;
        // both carry the mask and id so the previous page can restore its state.
        if (_sensorId > 0)
        {
            url = string.Format("../SensorReport.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }
        else
        {
            url = string.Format("../ReportList.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }
        Response.Redirect(url, true);
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        DataTable dtSensor = SelectSensorControl1.GetSensorTable();
        Guid sensorGuid = Guid.NewGuid();
        InsertIntoWebTemp(sensorGuid, dtSensor);
        int reportType;
        // Type 3 is the fallback, so it is chosen whenever neither of the first two buttons is
        // checked.
        if (ReportTypeButton1.Checked)
        {
            reportType = 1;
        }
        else if (ReportTypeButton2.Checked)
        {
            reportType = 2;
        }
        else
        {
            reportType = 3;
        }
        // The date is written as a short date in the current culture, matching the culture set on
        // the picker at first load.
        string url = string.Format("LoadAvReport.aspx?sensorlist={0}&reporttype={1}&begin={2}", sensorGuid.ToString(), reportType, BeginDate.SelectedDate.ToShortDateString());
        Response.Redirect(url);
    }

    //将传感器列表插入到WebTemp表
    protected void InsertIntoWebTemp(Guid guid, DataTable dtSensor)
    {
        DataSet dsSensor = new DataSet("Sensors");
        // Wrapping the table in a DataSet named Sensors makes GetXml produce one document with
        // Sensors as its root element.
        dsSensor.Tables.Add(dtSensor);
        string sensorXml = dsSensor.GetXml();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.WebTempInsert(conn, guid, sensorXml);
        }
        finally
        {
            // The connection is closed even when the insert throws.
            conn.Close();
        }
    }

}
