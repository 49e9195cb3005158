/*
 * Collects a list of counters, a report type and a start date, then hands them to RttReport.aspx.
 * When the "id" query value is zero, the user picks sensors and each sensor's internet protocol
 * rows become counters. Otherwise the user picks counters of that one sensor. In both modes
 * OkButton_Click builds a table with MakeCounterTable, stores it as XML under a new GUID through
 * InsertIntoWebTemp, and redirects with that GUID. The sensor fields are read again from the query
 * string in Page_Load on every request, so the click handlers, which run after Page_Load, can use
 * them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
using TORVINIA.WELTENO.DataStore;

public class Report_InetPro_RttForm : System.Web.UI.Page, IRequiresSessionState
{
    protected Image Image1;
    protected Localize Localize1;
    protected Label LabelSelect;
    protected Common_SelectSensorControl SelectSensorControl1;
    protected Common_SelectCounterControl SelectCounterControl1;
    protected Localize Localize2;
    protected RadioButton ReportTypeButton1;
    protected RadioButton ReportTypeButton2;
    protected RadioButton ReportTypeButton3;
    protected Localize Localize3;
    protected Telerik.WebControls.RadDatePicker BeginDate;
    protected Button OkButton;
    protected Button PrevButton;
    protected HtmlForm form1;

    /// <summary>
    /// Zero selects the multi-sensor mode; any other value is the single sensor whose counters are
    /// offered.
    /// </summary>
    protected int _sensorId;
    /// <summary>
    /// The "*" default lasts only until Page_Load overwrites it from the "sensormask" query value.
    /// </summary>
    protected string _sensorMask = "*";

    protected new System.Web.Profile.DefaultProfile Profile
    { 
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    
    protected new ASP.global_asax ApplicationInstance
    { 
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    
    /// <summary>
    /// ASP.NET lets a page theme be set only in PreInit or earlier. Without the cookie the
    /// configured default theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Page fields are not kept between requests, so these are re-read on postbacks too, before
        // any button handler runs.
        _sensorId = WebParam.GetIntParamValue("id");
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        // Only the first request sets defaults and fills the selectors; on postback the user's
        // date and selections come back from view state.
        if (!IsPostBack)
        {
            BeginDate.Culture = CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = DateTime.Today;

            if (_sensorId == 0)
            {
                LabelSelect.Text = (string)GetLocalResourceObject("SelectSensors");
                SelectSensorControl1.Visible = true;
                // The sensor list is limited to the "InetPro" mask, whatever mask came in the
                // query string.
                SelectSensorControl1.SensorMask = "InetPro";
                SelectSensorControl1.Refresh();
            }
            else
            {
                LabelSelect.Text = (string)GetLocalResourceObject("SelectCounters");
                SelectCounterControl1.Visible = true;
                SelectCounterControl1.SensorID = _sensorId;
                SelectCounterControl1.SensorName = _sensorMask;
                SelectCounterControl1.Refresh();
            }
        }
    }

    protected void PrevButton_Click(object sender, System.EventArgs e)
    {
        string url = "../ReportList.aspx";

        // Back leads to the single-sensor report list when a sensor was given, otherwise to the
        // general report list.
        if (_sensorId > 0)
        {
            url = String.Format("../SensorReport.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }
        else
        {
            url = String.Format("../ReportList.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        }
    
        Response.Redirect(url, true);
    }
    
    protected void OkButton_Click(object sender, System.EventArgs e)
    {
        if (_sensorId == 0)
        {
            // Insert into WebTemp
            DataTable dt = MakeCounterTable();
            DataTable dtSensors = SelectSensorControl1.GetSensorTable();
            foreach (DataRow dr0 in dtSensors.Rows)
            {
                SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
                // Each selected sensor's rows give one counter each, keyed by the sensor's s_id.
                DataSet ds = Sosp.InternetProtocolSelectBySensor(cn, (int)dr0["s_id"]);
                foreach (DataRow dr1 in ds.Tables[0].Rows)
                {
                    DataRow drNew = dt.NewRow();

                    drNew["sensor_id"] = (int)dr0["s_id"];
                    drNew["counter_type"] = "internet";
                    drNew["counter_id"] = (int)dr1["ip_id"];
                    string ins = (string)dr1["ip_instance"];
                    // Example: ip_name "Ping" with ip_instance "host1" gives "Ping (host1)"; an
                    // empty instance gives just "Ping".
                    if (ins == "")
                    {
                        drNew["counter_name"] = (string)dr1["ip_name"];
                    }
                    else
                    {
                        drNew["counter_name"] = String.Format("{0} ({1})", (string)dr1["ip_name"], ins);
                    }
                    // Counters gathered across sensors have no color of their own, so all of them
                    // are drawn red.
                    drNew["counter_color"] = System.Drawing.Color.Red.ToArgb();
                    drNew["counter_unit"] = (string)dr1["ip_unit"];
                    drNew["counter_var"] = (string)dr1["ip_var"];

                    dt.Rows.Add(drNew);
                }
            }
            
            // Create guid
            Guid guid = Guid.NewGuid();
            
            // Insert to web_temp
            InsertIntoWebTemp(guid, dt);

            // Report type
            int rt;
            // Report type 3 is the fallback whenever neither of the first two buttons is checked.
            if (ReportTypeButton1.Checked)
            {
                rt = 1;
            }
            else if (ReportTypeButton2.Checked)
            {
                rt = 2;
            }
            else
            {
                rt = 3;
            }
            
            // Next page
            string url = String.Format("RttReport.aspx?counterlist={0}&reporttype={1}&begin={2}",
                guid.ToString(), rt, BeginDate.SelectedDate.ToShortDateString());
            
            // The next page gets only the GUID; it must read the counter list from storage under
            // that key. The date is written in the current culture's short format.
            Response.Redirect(url);
        }
        else
        {
            // Insert into WebTemp
            DataTable dt = MakeCounterTable();
            // The selected counters are copied field by field, but sensor_id always comes from the
            // query-string sensor.
            DataTable dt2 = SelectCounterControl1.SelectedCounterTable;
            foreach (DataRow dr in dt2.Rows)
            {
                DataRow drNew = dt.NewRow();
                
                drNew["sensor_id"] = _sensorId;
                drNew["counter_type"] = (string)dr["counter_type"];
                drNew["counter_id"] = (int)dr["counter_id"];
                drNew["counter_name"] = (string)dr["counter_name"];
                drNew["counter_color"] = (int)dr["counter_color"];
                drNew["counter_unit"] = (string)dr["counter_unit"];
                drNew["counter_var"] = (string)dr["counter_var"];

                dt.Rows.Add(drNew);
            }

            // Create guid
            Guid guid = Guid.NewGuid();

            // Insert to web_temp
            InsertIntoWebTemp(guid, dt);

            // Report type
            int rt;
            if (ReportTypeButton1.Checked)
            {
                rt = 1;
            }
            else if (ReportTypeButton2.Checked)
            {
                rt = 2;
            }
            else
            {
                rt = 3;
            }

            // Next page
            string url = String.Format("RttReport.aspx?counterlist={0}&reporttype={1}&begin={2}",
                guid.ToString(), rt, BeginDate.SelectedDate.ToShortDateString());

            Response.Redirect(url);
        }
    }

    /// <summary>
    /// The table is wrapped in a DataSet named "Counters", so the XML looks like
    /// &lt;Counters&gt;&lt;Counter&gt;&lt;sensor_id&gt;…&lt;/sensor_id&gt;…&lt;/Counter&gt;&lt;/Counters&gt;.
    /// A DataTable can belong to only one DataSet, so a table made by MakeCounterTable can be
    /// passed here only once.
    /// </summary>
    protected void InsertIntoWebTemp(Guid guid, DataTable dtCounter)
    {
        DataSet ds = new DataSet("Counters");
        ds.Tables.Add(dtCounter);
        string strData = ds.GetXml();

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // The connection is closed in finally, so it is released even if the insert throws.
            cn.Open();
            Sosp.WebTempInsert(cn, guid, strData);
        }
        finally
        {
            cn.Close();
        }
    }

    /// <summary>
    /// The column names and types must match the fields OkButton_Click fills. The table name
    /// "Counter" becomes the row element in the stored XML.
    /// </summary>
    protected DataTable MakeCounterTable()
    {
        DataTable dt = new DataTable("Counter");
        dt.Columns.Add("sensor_id", typeof(int));
        dt.Columns.Add("counter_type", typeof(string));
        dt.Columns.Add("counter_id", typeof(int));
        dt.Columns.Add("counter_name", typeof(string));
        dt.Columns.Add("counter_color", typeof(int));
        dt.Columns.Add("counter_unit", typeof(string));
        dt.Columns.Add("counter_var", typeof(string));

        return dt;
    }
}
