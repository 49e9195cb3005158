/*
 * Runs a four-tab wizard that creates a new scheduled report record or edits an existing one, then
 * redirects to ReportSchList.aspx. Page_Load reads the action and id on every request. On first
 * load it fills the sensor, report and e-mail recipient lists, and for "modify" it also replays
 * the stored row into each tab and locks the fields the update path never writes. The tabs hold,
 * in turn, the name and description, the sensor kind and report, the sensor selection with report
 * type and event filter, and the recipients. ButtonSubmit_Click turns these into a filled-in
 * report URL, a sensor or counter table serialized as XML, and a semicolon-joined alert id string,
 * and passes them to Sosp.ReportInsert or Sosp.ReportUpdate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Web.Profile;
using System.Data.SqlClient;
using System.Drawing;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;
using System.Xml;
using System.IO;

public partial class Report_ReportSchWizard : System.Web.UI.Page
{
    /// <summary>
    /// Report record id from the "id" request parameter; used to load the row in modify mode and as
    /// the key in the update branch.
    /// </summary>
    protected System.Guid _rpId;
    /// <summary>
    /// Defaults to "new". Only "modify" loads stored values on first load, but any value other than
    /// "new" takes the update branch in ButtonSubmit_Click.
    /// </summary>
    protected string _action;

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // The theme has to be assigned in PreInit, because ASP.NET rejects theme changes later in
        // the page lifecycle.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both values are read on postbacks too, because ButtonSubmit_Click chooses insert or
        // update from _action and updates by _rpId.
        _action = WebParam.GetStrParamValue("action", "new");
        _rpId = WebParam.GetGuidParamValue("id");

        if (!IsPostBack)
        {
            //
            // init
            //
            Page2Init();
            // The list-filling inits run before the modify branch because SelectSensor,
            // SelectReport and Page4Init(rpAlertIds) only select among items these calls have
            // already added.
            Page4Init();
            
            if (_action == "modify")
            {
                // Get info form database
                string rpName;
                string rpDesc;
                string rpSensorName;
                string rpReport;
                string rpUrl;
                string rpValue;
                int rpType;
                int rpDoc;
                string rpAlertIds;

                GetReportSch(out rpName, out rpDesc, out rpSensorName, out rpReport, out rpUrl, 
                             out rpValue, out rpType, out rpDoc, out rpAlertIds);

                Page1Init(rpName, rpDesc);
                Page2Init(rpSensorName, rpReport, rpUrl);
                // The parameterless Page3Init sets the sensor mask, refreshes the sensor control
                // and shows the event filter combos. Page3Init with values can only select sensors
                // and event settings once those controls are filled, so the two calls must stay in
                // this order.
                Page3Init();
                Page3Init(rpValue, rpType, rpDoc, rpUrl);
                Page4Init(rpAlertIds);

                // enable all tabs
                RadTabStrip1.Tabs[0].Enabled = true;
                // A stored record is complete, so every tab can be opened directly and the next
                // buttons below are not needed to unlock them.
                RadTabStrip1.Tabs[1].Enabled = true;
                RadTabStrip1.Tabs[2].Enabled = true;
                RadTabStrip1.Tabs[3].Enabled = true;

                // disable all next buttons
                ButtonNext1.Enabled = false;
                ButtonNext2.Enabled = false;
                ButtonNext3.Enabled = false;

                // disable first 3 controls
                TextBoxName.Enabled = false;
                // These are locked because the update branch of ButtonSubmit_Click writes only the
                // description, table XML, enabled flag and alerts; a changed name, sensor or
                // report would not be saved.
                RadComboBoxSensor.Enabled = false;
                RadComboBoxReport.Enabled = false;

                // disable sensor changeable controls
                ReportTypeButton1.Enabled = false;
                // Report type is locked for the same reason: ReportUpdate is not passed a type.
                ReportTypeButton2.Enabled = false;
                ReportTypeButton3.Enabled = false;
            }
        }
    }

    /// <summary>
    /// If no row matches _rpId, the out values keep these defaults: empty strings with type 1 and
    /// doc 1. Page3Init then sees an empty rp_value and selects no sensors.
    /// </summary>
    protected void GetReportSch(out string rpName, out string rpDesc, out string rpSensorName, 
                                out string rpReport, out string rpUrl, out string rpValue, out int rpType,
                                out int rpDoc, out string rpAlertIds)
    {
        rpName = "";
        rpDesc = "";
        rpSensorName = "";
        rpReport = "";
        rpUrl = "";
        rpValue = "";
        rpType = 1;
        rpDoc = 1;
        rpAlertIds = "";

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.ReportSelectById(conn, _rpId);
        // Only the first returned row is used.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            rpName = (string)row["rp_name"];
            rpDesc = (string)row["rp_desc"];
            rpSensorName = (string)row["rp_sensorname"];
            rpReport = (string)row["rp_report"];
            rpUrl = (string)row["rp_url"];
            rpValue = (string)row["rp_value"];
            rpType = (int)row["rp_type"];
            rpDoc = (int)row["rp_doc"];
            rpAlertIds = (string)row["rp_alertids"];    
        }
    }

    protected void Page1Init(string rpName, string rpDesc)
    {
        TextBoxName.Text = rpName;
        TextBoxDesc.Text = rpDesc;
    }
    /// <summary>
    /// The tab strip and the multipage are advanced in step so that tab index and page index stay
    /// aligned. For example, from tab 0 the strip moves to index 1, Tabs[1] is enabled and page 1
    /// is shown.
    /// </summary>
    protected void ButtonNext1_Click(object sender, EventArgs e)
    {
        // next tab
        RadTabStrip1.SelectedIndex++;
        RadTabStrip1.SelectedTab.Enabled = true;
        RadMultiPage1.SelectedIndex++;
    }
    /// <summary>
    /// Each sensor item shows a localized sensor name, and its value is another localized resource
    /// naming the XML file of reports for that sensor, which LoadReports maps and reads. Index 0 is
    /// selected first so that LoadReports fills the list for the first sensor.
    /// </summary>
    protected void Page2Init()
    {
        RadComboBoxSensor.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("InetProSensor"), (string)this.GetLocalResourceObject("InetProReport")));
        RadComboBoxSensor.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("WindowsSensor"), (string)this.GetLocalResourceObject("WindowsReport")));
        RadComboBoxSensor.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("LinuxSensor"), (string)this.GetLocalResourceObject("LinuxReport")));
        RadComboBoxSensor.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("ManagedSwitchSensor"), (string)this.GetLocalResourceObject("ManagedSwitchReport")));
        RadComboBoxSensor.SelectedIndex = 0;

        LoadReports();
    }
    /// <summary>
    /// Clear is needed because Page2Init() already loaded the default sensor's reports; without it,
    /// reports for both sensors would sit in one list.
    /// </summary>
    protected void Page2Init(string rpSensorName, string rpReport, string rpUrl)
    {
        SelectSensor(rpSensorName);
        RadComboBoxReport.Items.Clear();
        LoadReports();
        SelectReport(rpReport, rpUrl);
    }
    protected void SelectSensor(string rpSensorName)
    {
        // Matches by display text. With no match the earlier selection (index 0 from Page2Init)
        // stays.
        int pos = RadComboBoxSensor.FindItemIndexByText(rpSensorName);
        if (pos > -1)
        {
            RadComboBoxSensor.SelectedIndex = pos;
        }
    }
    protected void SelectReport(string rpReport, string rpUrl)
    {
        // Same text match for the report list; with no match the first report stays selected.
        int pos = RadComboBoxReport.FindItemIndexByText(rpReport);
        if (pos > -1)
        {
            RadComboBoxReport.SelectedIndex = pos;
        }
    }
    /// <summary>
    /// Appends rows without clearing, so every caller clears the report list first. Each row of the
    /// file's first table needs Name and ReportUrl columns. ReportUrl becomes the item value, a URL
    /// template whose placeholders (SENSORS, COUNTERS, REPORTTYPE, EVTFILE, EVTTYPE)
    /// ButtonSubmit_Click fills in.
    /// </summary>
    protected void LoadReports()
    {
        HttpContext context = HttpContext.Current;

        //
        // read report list from xml file
        //
        string filepathname = context.Request.MapPath(RadComboBoxSensor.SelectedValue);
        DataSet ds = new DataSet();
        ds.ReadXml(filepathname);
        DataTable dt = ds.Tables[0];
        foreach (DataRow row in dt.Rows)
        {
            RadComboBoxReport.Items.Add(new RadComboBoxItem((string)row["Name"], (string)row["ReportUrl"]));
        }
        RadComboBoxReport.SelectedIndex = 0;
        
    }
    protected void RadComboBoxSensor_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        // Reloads the report list to match the newly chosen sensor.
        RadComboBoxReport.Items.Clear();
        LoadReports();
    }
    protected void ButtonNext2_Click(object sender, EventArgs e)
    {
        // next tab
        RadTabStrip1.SelectedIndex++;
        RadTabStrip1.SelectedTab.Enabled = true;
        RadMultiPage1.SelectedIndex++;

        // Reconfigures tab 3 for whatever sensor and report are now chosen on tab 2.
        Page3Init();
    }
    protected void Page3Init()
    {
        // hide eventfilter
        tablerow2.Visible = false;

        // The sensor mask is chosen by substring tests on the displayed sensor name. The tests are
        // separate ifs, so if a name contained two keys the later one would win. With no match,
        // the mask keeps its previous value.
        string sensor = RadComboBoxSensor.SelectedItem.Text;
        string report = RadComboBoxReport.SelectedItem.Text;

        if (sensor.Contains("Internet Protocol"))
        {
            SelectSensorControl1.SensorMask = "InetPro";
        }

        if (sensor.Contains("Windows"))
        {
            SelectSensorControl1.SensorMask = "Windows";

            // The event filter row is shown only for a Windows sensor whose report text equals the
            // localized NTEventReport name. For any other combination it stays hidden by the line
            // above.
            if (report == (string)this.GetLocalResourceObject("NTEventReport"))
            {
                InitEventFilter();
            }
            
        }

        if (sensor.Contains("Linux"))
        {
            SelectSensorControl1.SensorMask = "Linux";
        }

        if (sensor.Contains("Managed Switch"))
        {
            SelectSensorControl1.SensorMask = "ManagedSwitch";
        }

        SelectSensorControl1.Refresh();
    }
    /// <summary>
    /// Refills both combos from the cached lists, using Name as display text and Value as item
    /// value. Table.Select() with no filter returns every row of the underlying table in table
    /// order, not the view's order.
    /// </summary>
    private void InitEventFilter()
    {
        tablerow2.Visible = true;

        //
        // event file combo box
        //
        EventFileCombo.Items.Clear();				

        DataView eventlogdata = this.EventLogData;
        foreach (DataRow row in eventlogdata.Table.Select())
        {
            EventFileCombo.Items.Add(new RadComboBoxItem((string)row["Name"], (string)row["Value"]));
        }

        //
        // event type combo box
        //
        EventTypeCombo.Items.Clear();

        DataView eventtypedata = this.EventTypeData;
        foreach (DataRow row in eventtypedata.Table.Select())
        {
            EventTypeCombo.Items.Add(new RadComboBoxItem((string)row["Name"], (string)row["Value"]));
        }
    }
    /// <summary>
    /// On first access it reads the XML file named by the EventTypeFile resource and stores a
    /// DataView over its first table in the application Cache, keyed by that file name. Later
    /// requests from any user get the same view until the cache drops it; the null check then
    /// reloads it.
    /// </summary>
    protected DataView EventTypeData
    {
        get
        {
            string filename = (string)GetLocalResourceObject("EventTypeFile");
            HttpContext context = HttpContext.Current;

            DataView dv = (DataView)context.Cache[filename];
            if (dv == null)
            {
                string filepathname = context.Request.MapPath(filename);
                DataSet ds = new DataSet();
                ds.ReadXml(filepathname);
                dv = new DataView(ds.Tables[0]);
                context.Cache[filename] = dv;
            }
            return dv;
        }
    }
    /// <summary>
    /// Works like EventTypeData but uses the EventLogFile resource, which lists the event files.
    /// </summary>
    protected DataView EventLogData
    {
        get
        {
            string filename = (string)GetLocalResourceObject("EventLogFile");
            HttpContext context = HttpContext.Current;

            DataView dv = (DataView)context.Cache[filename];
            if (dv == null)
            {
                string filepathname = context.Request.MapPath(filename);
                DataSet ds = new DataSet();
                ds.ReadXml(filepathname);
                dv = new DataView(ds.Tables[0]);
                context.Cache[filename] = dv;
            }
            return dv;
        }
    }
    /// <summary>
    /// rpValue is the XML stored by GetSensorTable or GetCounterTable. ReadXml infers its schema,
    /// so every column comes back as a string, hence the string casts. The result is a string such
    /// as "3;7;" for SelectSensors.
    /// </summary>
    protected void Page3Init(string rpValue, int rpType, int rpDoc, string rpUrl)
    {
        // table
        string stringSensorId = "";
        DataSet ds = new DataSet();
        XmlReaderSettings settings = new XmlReaderSettings();
        // DTDs are prohibited and no resolver is set, so reading the stored XML processes no DTD
        // and fetches no external resource.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        // An empty rp_value (no row for the id) or one saved without rows reads as an empty table,
        // so no sensor is selected.
        if (rpValue != "")
        {
            ds.ReadXml(XmlReader.Create(new StringReader(rpValue), settings));
        }
        // An empty table is added so that Tables[0] exists. Its default name "Table1" sends it to
        // the s_id branch, where zero rows leave the id string empty.
        if (ds.Tables.Count == 0)
        {
            ds.Tables.Add();
        }

        // Counter XML is recognized by the table name "Counter" set in MakeCounterTable. It holds
        // one row per counter, so a sensor repeats once per counter; two counters on sensor 3 give
        // "3;3;".
        if (ds.Tables[0].TableName == "Counter")
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                stringSensorId += (string)row["sensor_id"];
                stringSensorId += ";";
            }
        }
        else
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                stringSensorId += (string)row["s_id"];
                stringSensorId += ";";
            }
        }

        SelectSensorControl1.SelectSensors(stringSensorId);

        // report type
        switch(rpType)
        {
            case 1: ReportTypeButton1.Checked = true; break;
            case 2: ReportTypeButton2.Checked = true; break;
            case 3: ReportTypeButton3.Checked = true; break;
        }

        // special report
        string report = RadComboBoxReport.SelectedItem.Text;
        // The stored URL is absolute because submit prefixes basepath, which Uri requires. Its
        // query is split on '&'. For a piece such as "evttype=1", Substring(8) skips the
        // 8-character key and gives "1".
        if (report == (string)this.GetLocalResourceObject("NTEventReport"))
        {
            // event file
            Uri uri = new Uri(rpUrl);
            string query = uri.Query;
            string[] querylist = query.Split('&');

            foreach (string q in querylist)
            {
                if (q.IndexOf("evtfile=") > -1)
                {
                    string eventfile = q.Substring(8);
                    EventFileCombo.SelectedValue = eventfile;
                }

                if (q.IndexOf("evttype=") > -1)
                {
                    string eventtype = q.Substring(8);
                    EventTypeCombo.SelectedValue = eventtype;
                }
            }

            // These combos are locked because the update path does not rebuild the URL that holds
            // them.
            EventFileCombo.Enabled = false;
            EventTypeCombo.Enabled = false;
        }
    }
    protected void ButtonNext3_Click(object sender, EventArgs e)
    {
        // next tab
        RadTabStrip1.SelectedIndex++;
        RadTabStrip1.SelectedTab.Enabled = true;
        // Same step as ButtonNext1_Click, moving on to the recipients tab.
        RadMultiPage1.SelectedIndex++;
    }
    /// <summary>
    /// Lists only alerts whose template is Email. Each item value is alert_id as text, which
    /// Page4Init(rpAlertIds) and AddButton_Click rely on.
    /// </summary>
    protected void Page4Init()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.AlertSelectAll(conn);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            int id = (int)row["alert_id"];
            int typeId = (int)row["at_id"];

            // recv list
            if (typeId == (int)Sosp.AlertTemplate.Email)
            {
                RadComboBoxItem item = new RadComboBoxItem((string)row["alert_name"], id.ToString());
                RecvComboBox.Items.Add(item);
            }
        }
    }
    protected void Page4Init(string rpAlertIds)
    {
        // The stored string ends with ';', so the last piece is empty and matches no item. Ids
        // that are not in RecvComboBox, such as non-email alerts, are skipped as well. For
        // example, "4;9;" gives "4", "9" and "".
        string[] stringids = rpAlertIds.Split(';');

        foreach (string stringid in stringids)
        {
            RadComboBoxItem item = RecvComboBox.FindItemByValue(stringid);
            if (item != null)
            {
                RecvList.Nodes.Add(new RadTreeNode(item.Text, item.Value));
            }
        }
    }
    protected void AddButton_Click(object sender, EventArgs e)
    {
        // Nothing checks for duplicates: adding the same alert twice gives two nodes, and its id
        // appears twice in the saved alert string.
        int id = int.Parse(RecvComboBox.SelectedValue);
        string name = RecvComboBox.SelectedItem.Text;
        RecvList.Nodes.Add(new RadTreeNode(name, id.ToString()));
    }
    protected void DelButton_Click(object sender, EventArgs e)
    {
        // Only the selected node is removed; with no selection nothing happens.
        if (RecvList.SelectedNode != null)
        {
            RecvList.SelectedNode.Remove();
        }
    }
    protected void ButtonSubmit_Click(object sender, EventArgs e)
    {
        // base url
        Uri uri = new Uri(this.Context.Request.Url.ToString());
        string fullpath = uri.AbsoluteUri;
        int pos = fullpath.IndexOf(uri.Segments[uri.Segments.Length - 1]);
        string basepath = fullpath.Substring(0, pos);

        if (_action == "new")
        {
            // Records are always saved as enabled (1), in both branches.
            int enabled = 1;

            // report type 
            int type;
            // Type 3 is the fallback whenever neither of the first two buttons is checked.
            if (ReportTypeButton1.Checked)
                type = 1;
            else if (ReportTypeButton2.Checked)
                type = 2;
            else
                type = 3;

            string rpName = TextBoxName.Text;
            string rpDesc = TextBoxDesc.Text;
            string rpSensor = RadComboBoxSensor.SelectedItem.Text;
            string rpReport = RadComboBoxReport.SelectedItem.Text;

            string rpUrl = RadComboBoxReport.SelectedItem.Value;
            string alert = "";
            // Builds "4;9;" style text with a trailing ';', the form Page4Init(rpAlertIds) splits.
            foreach (RadTreeNode node in RecvList.Nodes)
            {
                alert += node.Value;
                alert += ";";
            }

            string tablexml = "";
            // If a template held both placeholders, the counter table would win because it is
            // assigned last. With neither, an empty string is stored, which Page3Init reads as no
            // sensors.
            if (rpUrl.Contains("SENSORS")) 
            {
                tablexml = this.GetSensorTable();
            }

            if (rpUrl.Contains("COUNTERS"))
            {
                tablexml = this.GetCounterTable();
            }


            // The same new Guid is written into the URL as the sensorlist or counterlist value and
            // is passed as the first argument to ReportInsert.
            Guid sensorlist = Guid.NewGuid();

            string sensorkey = string.Format("sensorlist={0}", sensorlist.ToString());
            rpUrl = rpUrl.Replace("SENSORS", sensorkey);

            string counterkey = string.Format("counterlist={0}", sensorlist.ToString());
            rpUrl = rpUrl.Replace("COUNTERS", counterkey);

            string reporttypekey = string.Format("reporttype={0}", type);
            rpUrl = rpUrl.Replace("REPORTTYPE", reporttypekey);

            // Event placeholders are filled only for the NT event report. Page3Init later reads
            // them back from the stored URL's query.
            if (rpReport == (string)this.GetLocalResourceObject("NTEventReport"))
            {
                string evtfilekey = string.Format("evtfile={0}", EventFileCombo.SelectedValue);
                rpUrl = rpUrl.Replace("EVTFILE", evtfilekey);

                string evttypekey = string.Format("evttype={0}", EventTypeCombo.SelectedValue);
                rpUrl = rpUrl.Replace("EVTTYPE", evttypekey);
            }

            // Prefixing basepath makes the stored URL absolute, which Page3Init needs for new
            // Uri(rpUrl).
            rpUrl = basepath + rpUrl;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                // The connection is opened only around the write and closed in finally, even if
                // the insert throws.
                conn.Open();
                Sosp.ReportInsert(conn, sensorlist, rpName, rpDesc, rpSensor, 
                                        rpReport, rpUrl, tablexml, type, 
                                        enabled, alert);
            }
            finally
            {
                conn.Close();
            }
        }
        else
        {
            // update

            int enabled = 1;

            string rpDesc = TextBoxDesc.Text;
            // Here rpUrl is the template from the report combo, not the stored URL. It only
            // decides which table is rebuilt from the current sensor selection.
            string rpUrl = RadComboBoxReport.SelectedItem.Value;
            string alert = "";
            foreach (RadTreeNode node in RecvList.Nodes)
            {
                alert += node.Value;
                alert += ";";
            }

            string tablexml = "";
            if (rpUrl.Contains("SENSORS"))
            {
                tablexml = this.GetSensorTable();
            }

            if (rpUrl.Contains("COUNTERS"))
            {
                tablexml = this.GetCounterTable();
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                Sosp.ReportUpdate(conn, _rpId, rpDesc, tablexml, enabled, alert);
            }
            finally
            {
                conn.Close();
            }
        }

        // redirect list page
        string url = "ReportSchList.aspx";
        // Passing true ends the response, so no code after the redirect runs.
        Response.Redirect(url, true);

    }
    /// <summary>
    /// Wraps the control's sensor table in a DataSet named "Sensors". Page3Init later reads this
    /// XML back and takes s_id from each row.
    /// </summary>
    protected string GetSensorTable()
    {
        DataTable dtSensor = SelectSensorControl1.GetSensorTable();
        DataSet ds = new DataSet("Sensors");
        ds.Tables.Add(dtSensor);

        return ds.GetXml();
    }
    /// <summary>
    /// For each selected sensor, this appends counter rows from four sources in a fixed order: WMI
    /// high-perf, WMI property, SNMP get, then internet protocol. The table is named "Counter", so
    /// Page3Init reads sensor_id from this XML instead of s_id.
    /// </summary>
    protected string GetCounterTable()
    {
        DataTable dtCounter = this.MakeCounterTable();
        DataTable dtSensor = SelectSensorControl1.GetSensorTable();

        foreach (DataRow row in dtSensor.Rows)
        {
            LoadWmiPerfItemBySensor((int)row["s_id"], ref dtCounter);
            LoadWmiPropItemBySensor((int)row["s_id"], ref dtCounter);
            LoadSnmpGetItemBySensor((int)row["s_id"], ref dtCounter);
            LoadInetProItemBySensor((int)row["s_id"], ref dtCounter);
        }

        DataSet ds = new DataSet("Counters");
        ds.Tables.Add(dtCounter);

        return ds.GetXml();
    }
    /// <summary>
    /// Defines the schema every Load...BySensor method fills. counter_type tells the four sources
    /// apart, and counter_id is the id within that source.
    /// </summary>
    protected DataTable MakeCounterTable()
    {
        DataTable dt = new DataTable("Counter");
        dt.Columns.Add("sensor_id", typeof(Int32));
        dt.Columns.Add("counter_type", typeof(string));
        dt.Columns.Add("counter_id", typeof(Int32));
        dt.Columns.Add("counter_name", typeof(string));
        dt.Columns.Add("counter_color", typeof(Int32));
        dt.Columns.Add("counter_unit", typeof(string));
        dt.Columns.Add("counter_var", typeof(string));
        return dt;
    }
    /// <summary>
    /// Adds one row per high-perf item of the sensor, tagged "highperf". counter_name gets "
    /// (instance)" appended only when the instance is non-empty, so "Load" with instance "0"
    /// becomes "Load (0)". Every row starts with red as an ARGB integer.
    /// </summary>
    protected void LoadWmiPerfItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        string instance;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.WmiHighPerfSelectBySensor(conn, sensorId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DataRow newrow = dtCounter.NewRow();
            newrow["sensor_id"] = sensorId;
            newrow["counter_type"] = "highperf";
            newrow["counter_id"] = (int)row["hp_id"];
            instance = (string)row["perf_instance"];
            if (instance == "")
            {
                newrow["counter_name"] = (string)row["perf_name"];
            }
            else
            {
                newrow["counter_name"] = String.Format("{0} ({1})", (string)row["perf_name"], (string)row["perf_instance"]);
            }
            newrow["counter_color"] = Color.Red.ToArgb();
            newrow["counter_unit"] = (string)row["perf_unit"];
            newrow["counter_var"] = (string)row["perf_var"];
            dtCounter.Rows.Add(newrow);
        }
    }
    /// <summary>
    /// Same pattern as LoadWmiPerfItemBySensor for WMI property items, tagged "property" and keyed
    /// by prop_id.
    /// </summary>
    protected void LoadWmiPropItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        string instance;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.WmiPropertySelectBySensor(conn, sensorId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DataRow newrow = dtCounter.NewRow();
            newrow["sensor_id"] = sensorId;
            newrow["counter_type"] = "property";
            newrow["counter_id"] = (int)row["prop_id"];
            instance = (string)row["wmi_instance"];
            if (instance == "")
            {
                newrow["counter_name"] = (string)row["prop_name"];
            }
            else
            {
                newrow["counter_name"] = String.Format("{0} ({1})", (string)row["prop_name"], (string)row["wmi_instance"]);
            }
            newrow["counter_color"] = Color.Red.ToArgb();
            newrow["counter_unit"] = (string)row["prop_unit"];
            newrow["counter_var"] = (string)row["prop_var"];
            dtCounter.Rows.Add(newrow);
        }
    }
    /// <summary>
    /// Same pattern for SNMP get items, tagged "snmpget" and keyed by sg_id.
    /// </summary>
    protected void LoadSnmpGetItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        string instance;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.SnmpGetSelectBySensor(conn, sensorId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DataRow newrow = dtCounter.NewRow();
            newrow["sensor_id"] = sensorId;
            newrow["counter_type"] = "snmpget";
            newrow["counter_id"] = (int)row["sg_id"];
            instance = (string)row["snmp_instance"];
            if (instance == "")
            {
                newrow["counter_name"] = (string)row["snmp_name"];
            }
            else
            {
                newrow["counter_name"] = String.Format("{0} ({1})", (string)row["snmp_name"], (string)row["snmp_instance"]);
            }
            newrow["counter_color"] = Color.Red.ToArgb();
            newrow["counter_unit"] = (string)row["snmp_unit"];
            newrow["counter_var"] = (string)row["snmp_var"];
            dtCounter.Rows.Add(newrow);
        }
    }
    /// <summary>
    /// Same pattern for internet protocol items, tagged "internet" and keyed by ip_id.
    /// </summary>
    protected void LoadInetProItemBySensor(int sensorId, ref DataTable dtCounter)
    {
        string instance;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.InternetProtocolSelectBySensor(conn, sensorId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DataRow newrow = dtCounter.NewRow();
            newrow["sensor_id"] = sensorId;
            newrow["counter_type"] = "internet";
            newrow["counter_id"] = (int)row["ip_id"];
            instance = (string)row["ip_instance"];
            if (instance == "")
            {
                newrow["counter_name"] = (string)row["ip_name"];
            }
            else
            {
                newrow["counter_name"] = String.Format("{0} ({1})", (string)row["ip_name"], (string)row["ip_instance"]);
            }
            newrow["counter_color"] = Color.Red.ToArgb();
            newrow["counter_unit"] = (string)row["ip_unit"];
            newrow["counter_var"] = (string)row["ip_var"];
            dtCounter.Rows.Add(newrow);
        }
    }
}
