/*
 * Builds the request for a performance counter report. On first load it shows either a sensor
 * picker, when the id parameter is 0, or a counter picker for one sensor, along with three
 * report-type radio buttons and a start date. On OK, the chosen counters are collected into one
 * seven-column table, either by querying four counter sources for each picked sensor or by copying
 * the counter picker's selection. That table is serialized to XML and stored under a new GUID. The
 * browser is then redirected to the report page with that GUID, the report type number and the
 * start date, so the counter list travels through the store rather than the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using TORVINIA.WELTENO.DataStore;
using System.Data.SqlClient;

public class Report_Common_PerfCounterForm : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image Image1;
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
    /// Set on every request, postbacks included, so the click handlers can read it. A value of 0
    /// selects the multi-sensor mode.
    /// </summary>
    protected int _sensorId;
    protected string _sensorMask = "*";

    protected void Page_PreInit(object sender, EventArgs e) 
    {
        // ASP.NET accepts a change to Page.Theme only up to PreInit, so the cookie has to be
        // applied here rather than in Page_Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load( object sender, EventArgs e)
    {
        // These reads sit outside the IsPostBack check because the button handlers run after
        // Page_Load on a postback and need the same id and mask.
        _sensorId = WebParam.GetIntParamValue("id");
        _sensorMask = WebParam.GetStrParamValue("sensormask");

        if(!IsPostBack) {
            // Setup happens only on the first load, so postbacks keep the user's date and picker
            // choices instead of resetting them.
            BeginDate.Culture = CultureInfo.CurrentCulture;
            BeginDate.SelectedDate = DateTime.Today;
            
            // A sensor id of 0 shows the sensor picker, filtered by the mask. Otherwise the
            // counter picker is shown for that one sensor, and the mask value is passed to it as
            // the sensor name.
            if(_sensorId == 0) {
                LabelSelect.Text = (string)GetLocalResourceObject("SelectSensors");
                SelectSensorControl1.Visible = true;
                SelectSensorControl1.SensorMask = _sensorMask;
                SelectSensorControl1.Refresh();
            }
            else {
                LabelSelect.Text = (string)GetLocalResourceObject("SelectCounters");
                SelectCounterControl1.Visible = true;
                SelectCounterControl1.SensorID = _sensorId;
                SelectCounterControl1.SensorName = _sensorMask;
                SelectCounterControl1.Refresh();
            }
        }
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        string urlString = "../ReportList.aspx";
        // A positive id returns to that sensor's report page. Otherwise the user goes back to the
        // report list. Both URLs carry the mask and the id.
        if(_sensorId > 0) {
            urlString = string.Format("../SensorReport.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);
        } 
        else{
            urlString = string.Format("../ReportList.aspx?sensormask={0}&id={1}", _sensorMask, _sensorId);            
        }
        Response.Redirect(urlString, true);
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        // Multi-sensor mode. The picked sensors' counters are read from the database instead of
        // being chosen one by one.
        if(_sensorId == 0) {
            DataTable dtCounter = MakeCounterTable();
            DataTable dtSensor = SelectSensorControl1.GetSensorTable();
            // Each sensor runs all four loaders in a fixed order, and every loader appends to the
            // same table. For example, two sensors with 3 and 1 counters in total give 4 rows.
            foreach(DataRow row in dtSensor.Rows) {
                LoadWmiPerfItemBySensor((int)row["s_id"], ref dtCounter);
                LoadWmiPropItemBySensor((int)row["s_id"], ref dtCounter);
                LoadSnmpGetItemBySensor((int)row["s_id"], ref dtCounter);
                LoadInetProItemBySensor((int)row["s_id"], ref dtCounter);
            }
            // The fresh GUID is the key for the stored XML and is passed on as counterlist.
            Guid uniqueId = Guid.NewGuid();
            InsertIntoWebTemp(uniqueId, dtCounter);

            int reportType;
            // Button1 maps to 1 and Button2 maps to 2. Anything else, including no button checked,
            // maps to 3.
            if(this.ReportTypeButton1.Checked) {
                reportType = 1;
            } 
            else if(this.ReportTypeButton2.Checked) {
                reportType = 2;
            }
            else {
                reportType = 3;
            }
            // The date is written with ToShortDateString, so its format follows the current
            // culture.
            string urlSting = string.Format("PerfCounterReport.aspx?counterlist={0}&reporttype={1}&begin={2}",
                uniqueId.ToString(), reportType, this.BeginDate.SelectedDate.ToShortDateString());
            Response.Redirect(urlSting);            
        }
        else {
            // Single-sensor mode. Each selected counter row is copied and stamped with _sensorId.
            // The casts throw if a source column is null or holds a different type.
            DataTable dtCounter = MakeCounterTable();
            DataTable dtSelectedCounter = this.SelectCounterControl1.SelectedCounterTable;
            foreach(DataRow row in dtSelectedCounter.Rows) {
                DataRow r = dtCounter.NewRow();
                r["sensor_id"] = _sensorId;
                r["counter_type"] = (string)row["counter_type"];
                r["counter_id"] = (int)row["counter_id"];
                r["counter_name"] = (string)row["counter_name"];
                r["counter_color"] = (int)row["counter_color"];
                r["counter_unit"] = (string)row["counter_unit"];
                r["counter_var"] = (string)row["counter_var"];
                dtCounter.Rows.Add(r);
            }

            Guid uniqueId = Guid.NewGuid();
            InsertIntoWebTemp(uniqueId, dtCounter);

            int reportType;
            if(this.ReportTypeButton1.Checked) {
                reportType = 1;
            }
            else if(this.ReportTypeButton2.Checked) {
                reportType = 2;
            }
            else {
                reportType = 3;
            }
            string urlSting = string.Format("PerfCounterReport.aspx?counterlist={0}&reporttype={1}&begin={2}",
                uniqueId.ToString(), reportType, this.BeginDate.SelectedDate.ToShortDateString());
            Response.Redirect(urlSting);
        }
    }

    /// <summary>
    /// This is the schema shared by both modes. Its table name and column names become the element
    /// names in the XML that InsertIntoWebTemp stores.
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

    protected void InsertIntoWebTemp(Guid guid, DataTable dtCounter)
    {
        // A DataTable can belong to only one DataSet, so the table passed in must not already be
        // in another. GetXml writes a Counters root with one Counter element per row and leaves
        // out columns whose value is null.
        DataSet dsCounter = new DataSet("Counters");
        dsCounter.Tables.Add(dtCounter);
        string countersXml = dsCounter.GetXml();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The finally block closes the connection even when Open or the insert throws.
        try {
            conn.Open();
            Sosp.WebTempInsert(conn, guid, countersXml);
        }
        finally {
            conn.Close();
        }
    }

    /// <summary>
    /// Each row from the first returned table becomes a "highperf" counter. If perf_instance is
    /// empty, the name is just perf_name; otherwise the instance is appended in parentheses, so
    /// "Processor Time" with instance "_Total" becomes "Processor Time (_Total)". The color is
    /// always red as an ARGB integer.
    /// </summary>
    protected void LoadWmiPerfItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsPerf = Sosp.WmiHighPerfSelectBySensor(conn, sensorId);
        foreach(DataRow row in dsPerf.Tables[0].Rows) {
            DataRow r = dtCounter.NewRow();
            r["sensor_id"] = sensorId;
            r["counter_type"] = "highperf";
            r["counter_id"] = (int)row["hp_id"];
            string instance = (string)row["perf_instance"];
            if(instance == "") {
                r["counter_name"] = (string)row["perf_name"];
            }
            else {
                r["counter_name"] = string.Format("{0} ({1})", (string)row["perf_name"], instance);
            }
            r["counter_color"] = System.Drawing.Color.Red.ToArgb();
            r["counter_unit"] = (string)row["perf_unit"];
            r["counter_var"] = (string)row["perf_var"];
            dtCounter.Rows.Add(r);
        }
    }

    /// <summary>
    /// Same row mapping as the high-performance loader, but for WMI properties: it uses prop_id and
    /// wmi_instance, and the type is "property".
    /// </summary>
    protected void LoadWmiPropItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsProp = Sosp.WmiPropertySelectBySensor(conn, sensorId);
        foreach(DataRow row in dsProp.Tables[0].Rows) {
            DataRow r = dtCounter.NewRow();
            r["sensor_id"] = sensorId;
            r["counter_type"] = "property";
            r["counter_id"] = (int)row["prop_id"];
            string instance = (string)row["wmi_instance"];
            if(instance == "") {
                r["counter_name"] = (string)row["prop_name"];
            }
            else {
                r["counter_name"] = string.Format("{0} ({1})", (string)row["prop_name"], instance);
            }
            r["counter_color"] = System.Drawing.Color.Red.ToArgb();
            r["counter_unit"] = (string)row["prop_unit"];
            r["counter_var"] = (string)row["prop_var"];
            dtCounter.Rows.Add(r);
        }
    }

    /// <summary>
    /// Same mapping for SNMP get items: it uses sg_id and snmp_instance, and the type is "snmpget".
    /// </summary>
    protected void LoadSnmpGetItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsProp = Sosp.SnmpGetSelectBySensor(conn, sensorId);
        foreach(DataRow row in dsProp.Tables[0].Rows) {
            DataRow r = dtCounter.NewRow();
            r["sensor_id"] = sensorId;
            r["counter_type"] = "snmpget";
            r["counter_id"] = (int)row["sg_id"];
            string instance = (string)row["snmp_instance"];
            if(instance == "") {
                r["counter_name"] = (string)row["snmp_name"];
            }
            else {
                r["counter_name"] = string.Format("{0} ({1})", (string)row["snmp_name"], instance);
            }
            r["counter_color"] = System.Drawing.Color.Red.ToArgb();
            r["counter_unit"] = (string)row["snmp_unit"];
            r["counter_var"] = (string)row["snmp_var"];
            dtCounter.Rows.Add(r);
        }
    }

    /// <summary>
    /// Same mapping for internet protocol items: it uses ip_id and ip_instance, and the type is
    /// "internet". This is the last loader, so its rows come after the other three for each sensor.
    /// </summary>
    protected void LoadInetProItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsProp = Sosp.InternetProtocolSelectBySensor(conn, sensorId);
        foreach(DataRow row in dsProp.Tables[0].Rows) {
            DataRow r = dtCounter.NewRow();
            r["sensor_id"] = sensorId;
            r["counter_type"] = "internet";
            r["counter_id"] = (int)row["ip_id"];
            string instance = (string)row["ip_instance"];
            if(instance == "") {
                r["counter_name"] = (string)row["ip_name"];
            }
            else {
                r["counter_name"] = string.Format("{0} ({1})", (string)row["ip_name"], instance);
            }
            r["counter_color"] = System.Drawing.Color.Red.ToArgb();
            r["counter_unit"] = (string)row["ip_unit"];
            r["counter_var"] = (string)row["ip_var"];
            dtCounter.Rows.Add(r);
        }
    }
}
