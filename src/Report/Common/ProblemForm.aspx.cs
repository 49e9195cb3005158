/*
 * Collects the settings for a problem report and hands them to ProblemReport.aspx. On first load
 * it sets the begin date to today and sets up the sensor selector from the id and sensormask query
 * values, locking the selector when a positive id is given. On OK, the selected sensor table is
 * saved as XML under a new GUID, and the browser is redirected with that GUID, the report type,
 * the date and the checkbox state.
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

using System.Globalization;
using Telerik.WebControls;

using System.Xml.Serialization;

public partial class Report_Common_ProblemForm : System.Web.UI.Page
{
    protected string _sensorMask = "*";
	protected int _sensorId;

	/// <summary>
	/// Page.Theme can only be set this early, so the Theme cookie is read in PreInit.
	/// </summary>
	protected void Page_PreInit(Object sender, EventArgs e)
        {
                HttpCookie themeCookie = Request.Cookies["Theme"];
                if (themeCookie != null)
                    Page.Theme = themeCookie.Value;
        }

    protected void Page_Load(object sender, System.EventArgs e)
    {
		// These are read on every request, postbacks included, because the button handlers depend
		// on them.
		_sensorId = WebParam.GetIntParamValue("id");
		_sensorMask = WebParam.GetStrParamValue("sensormask");

        // Defaults apply only on first load, so the user's choices survive postbacks.
        if (!IsPostBack)
        {
            BeginDate.Culture = System.Globalization.CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = DateTime.Today;

            SelectSensorControl1.SensorMask = _sensorMask;

            if (_sensorId > 0)
			{
				SelectSensorControl1.SensorId = _sensorId;
				SelectSensorControl1.Disabled = true;
            }

            SelectSensorControl1.Refresh();
        }

    }

    protected void PrevButton_Click(object sender, System.EventArgs e)
    {
        string url = "../ReportList.aspx";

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

    protected void OkButton_Click(object sender, System.EventArgs e)
    {
        DataTable dtSensor = SelectSensorControl1.GetSensorTable();

        Guid guid = Guid.NewGuid();
        InsertIntoWebTemp(guid, dtSensor);

        int reportType;
        // The first two buttons map to 1 and 2; any other state falls through to 3.
        if (ReportTypeButton1.Checked)
            reportType = 1;
        else if (ReportTypeButton2.Checked)
            reportType = 2;
        else
            reportType = 3;

        // Only the GUID travels in the URL. The date is written in the current culture's short
        // format.
        string url = String.Format("ProblemReport.aspx?sensorlist={0}&reporttype={1}&begin={2}&pcchecked={3}",
                                                                                guid.ToString(),
                                                                                reportType,
                                                                                BeginDate.SelectedDate.ToShortDateString(),
                                                                                PcCheckBox.Checked ? "true" : "false" );
        Response.Redirect(url);
    }

    protected void InsertIntoWebTemp(Guid guid, System.Data.DataTable dtSensor)
    {
        DataSet root = new DataSet("Sensors");
        // The DataSet name becomes the root element of the XML from GetXml.
        root.Tables.Add(dtSensor);

        string xml = root.GetXml();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.WebTempInsert(conn, guid, xml);
        }
        finally
        {
            // The connection is closed even when Open or the insert throws.
            conn.Close();
        }
       
    }

}
