/*
 * Collects the inputs for PortTransReport.aspx: the sensors to report on, one of three report
 * types and a start date. On first load it reads the sensor id and mask from the request, and it
 * preselects and locks the sensor selector when the id is above zero. OK stores the chosen sensors
 * as XML in a temporary store under a new GUID, then redirects with that GUID instead of the list
 * itself. Back returns to the sensor report or the report list, carrying the mask and id.
 */
using System;
using System.Globalization;

public partial class Report_Common_PortTransForm : System.Web.UI.Page
{
    protected string _sensorMask = "*";

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without a Theme cookie the configured theme stays.
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }



    protected int _sensorId;

    protected void Page_Load(object sender, EventArgs e)
    {

        // These are read on every request, postbacks included, so the click handlers below see
        // this request's id and mask.
        _sensorId = WebParam.GetIntParamValue("id");
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        if (!IsPostBack)
        {
            // Only the mask ManagedSwitch swaps in a different localized title; other masks keep
            // the markup's text.
            if (_sensorMask == "ManagedSwitch")
            {
                Localize1.Text = (string)GetLocalResourceObject("ManagedSwitchTitle");
            }

            BeginDate.Culture = CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = System.DateTime.Today;

            SelectSensorControl1.SensorMask = _sensorMask;

            // An id of zero or less leaves the selector free for the user; a positive id fixes the
            // selector to that sensor.
            if (_sensorId > 0)
            {
                SelectSensorControl1.SensorId = _sensorId;
                SelectSensorControl1.Disabled = true;
            }

            SelectSensorControl1.Refresh();
        }
    }


    protected void PrevButton_Click(object sender, EventArgs e)
    {
        string url = "../ReportList.aspx";

        // A positive id means the page was opened for one sensor, so Back goes to that sensor's
        // report.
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
        System.Data.DataTable dtSensor = SelectSensorControl1.GetSensorTable();
        System.Guid guid = System.Guid.NewGuid();


        // This runs before the redirect because only the GUID travels in the query string, keyed
        // to this stored XML.
        InsertIntoWebTemp(guid, dtSensor);

        int reportType;

        // Option 3 is also the fallback when neither of the first two buttons is checked.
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

        string strQuery = "PortTransReport.aspx?sensorlist={0}&reporttype={1}&begin={2}&sensormask={3}";
        // The date is written in the current culture's short date pattern, the same culture set on
        // the picker at first load.
        string url = string.Format(strQuery, new object[] { guid.ToString(), reportType, BeginDate.SelectedDate.ToShortDateString(), _sensorMask });
        Response.Redirect(url);
    }

    protected void InsertIntoWebTemp(System.Guid guid, System.Data.DataTable dtSensor)
    {
        System.Data.DataSet ds = new System.Data.DataSet("Sensors");
        // Add throws if the table already belongs to another DataSet; GetXml then wraps the rows
        // in a Sensors root element.
        ds.Tables.Add(dtSensor);
        string xmlSensor = ds.GetXml();

        using (System.Data.SqlClient.SqlConnection p_conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString))
        {

            p_conn.Open();

            try
            {
                TORVINIA.WELTENO.DataStore.Sosp.WebTempInsert(p_conn, guid, xmlSensor);
            }

            finally
            {

                p_conn.Close();

            }
        }
    }



}
