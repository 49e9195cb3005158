/*
 * Shows event-log records for one folder, device or sensor, or for every device the signed-in
 * admin may watch, chosen by the "type" and "id" query values. On the first request InitFilterUI
 * sets the title and fills the device, sensor, log and event-type combo boxes. Whenever the grid
 * asks for data, EventGrid_NeedDataSource loads the last N days of rows for that scope and narrows
 * them with a DataView row filter built from the combo boxes and the description box. Apply and
 * Refresh only rebind the grid. Event-type and log lists come from XML files held in the
 * application cache.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.WebControls;

public partial class View_Event_Events : System.Web.UI.Page
{
    protected Label LabelTitle;
    protected Localize Localize2;
    protected Localize Localize3;
    protected RadComboBox DeviceComboBox;
    protected Localize Localize4;
    protected RadComboBox SensorComboBox;
    protected Localize Localize1;
    protected RadComboBox LogComboBox;
    protected Localize Localize10;
    protected RadComboBox TypeComboBox;
    protected Localize Localize5;
    protected Localize Localize6;
    protected TextBox RecentDayTextBox;
    protected Localize Localize7;
    protected RangeValidator RangeValidator2;
    protected Localize Localize8;
    protected TextBox DescTextBox;
    protected Localize Localize9;
    protected TextBox PageTextBox;
    protected RangeValidator RangeValidator1;
    protected Button ApplyButton;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected Telerik.WebControls.RadGrid EventGrid;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected LinkButton RefreshButton;
    protected HtmlForm form1;
    protected Admin_WsUser_RoleManager RoleManager1;

    /// <summary>
    /// Query-string selection that decides which rows the grid loads and how the filter UI is
    /// built; Page_Load reads it again on every request because page fields do not survive a
    /// postback.
    /// </summary>
    protected string _type;
    protected int _id;
    protected int _recent = 7;

    /// <summary>
    /// The theme has to be set here, since ASP.NET accepts Page.Theme only up to PreInit; with no
    /// "Theme" cookie the configured theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    /// <summary>
    /// Reads the selection before anything else, because both the role check and the later
    /// NeedDataSource call depend on it.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        _type = WebParam.GetStrParamValue("type", "");
        _id = WebParam.GetIntParamValue("id", 0);
        _recent = WebParam.GetIntParamValue("recent", 7);
        // An Own account may open only its own device or sensor; it has no folders
        RoleManager1.CheckOwnDevice = _type == "folder" || _type == "device" || _type == "sensor";
        // Only the id that matches the type is passed on; for example type=sensor, id=5 gives
        // DeviceId 0 and SensorId 5, and a folder gives 0 for both.
        RoleManager1.DeviceId = _type == "device" ? _id : 0;
        RoleManager1.SensorId = _type == "sensor" ? _id : 0;

        // On postbacks the combo boxes keep their items and selections, so building them again
        // here would reset the user's choices.
        if (!IsPostBack)
        {
            InitFilterUI();
        }
    }    
    
    /// <summary>
    /// Telerik raises this when the grid needs rows, including after every Rebind, so the query and
    /// the filter are rebuilt from the current control values each time; 7 and 20 are passed as
    /// defaults for the day count and the page size.
    /// </summary>
    protected void EventGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        System.Data.DataSet ds = null;

        int recentDay = WebParam.GetIntValue(RecentDayTextBox.Text, 7);
        int pageSize = WebParam.GetIntValue(PageTextBox.Text, 20);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // Init Grid Datasource according to user request
        switch (_type)
        {
            case "folder":
                // GetDeviceRange joins every device item value, including the leading "0" of the
                // All item, so a folder with devices 12 and 15 gives "0,12,15".
                ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectByDeviceRange(conn, GetDeviceRange(), recentDay);
                break;
            case "device":
                ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectByDevice(conn, _id, recentDay);
                break;
            case "sensor":
                ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectBySensor(conn, _id, recentDay);
                break;
            // Without a recognised type the scope is the admin's rights: every event, or only the
            // events of devices assigned to that admin.
            default:

                WebUser.AdminInfo user = WebUser.CurrentUser;
                if (user.AdminType == WebUser.AdminInfo.MonitorType.All)
                    ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectAll(conn, recentDay);
                else
                    ds = TORVINIA.WELTENO.DataStore.Sosp.WmiEventValueSelectByWebAdmin(conn, user.ID, recentDay);

                break;
        }

        // Extra Filter for Log, Type, Description
        string logValue = LogComboBox.SelectedValue;
        string typeString = TypeComboBox.SelectedValue;
        // Combo values are always "0" or an id written by InitFilterUI or SetSensorComboBox; in
        // device and sensor mode the fixed items carry "0", so no extra id filter is added and the
        // scope comes from the query alone.
        int deviceId = int.Parse(DeviceComboBox.SelectedValue);
        int sensorId = int.Parse(SensorComboBox.SelectedValue);
        string desc = DescTextBox.Text;

        // The literal "All" means no log filter; any other value is quoted, with single quotes
        // doubled so they stay inside the DataView string literal.
        string logFilter;
        if (logValue == "All")
            logFilter = "";
        else
            logFilter = String.Format("evt_logfile='{0}'", (logValue ?? "").Replace("'", "''"));

        string eventTypeFilter;
        // "0" means every event type; other values go in unquoted as a number, so the type list
        // entries must hold numeric values.
        if (typeString == "0")
            eventTypeFilter = "";
        else
            eventTypeFilter = String.Format("event_type={0}", typeString);

        string deviceFilter;
        if (deviceId != 0)
            deviceFilter = String.Format("d_id={0}", deviceId);
        else
            deviceFilter = "";

        string sensorFilter;
        if (sensorId != 0)
            sensorFilter = String.Format("s_id={0}", sensorId);
        else
            sensorFilter = "";

        string descriptionFilter;
        // The text is matched anywhere in the description; for example "50%" becomes event_desc
        // LIKE '%50[%]%'.
        if (desc == "")
            descriptionFilter = "";
        else
            descriptionFilter = String.Format("event_desc LIKE '%{0}%'", EscapeLikeValue(desc));

        // Non-empty parts are joined with " and "; a log value App with type 2 gives
        // "evt_logfile='App' and event_type=2".
        string filter = "";
        if (logFilter.Length > 0)
            filter += logFilter;
        if (eventTypeFilter.Length > 0)
        {
            if (filter.Length > 0)
                filter += " and " ;
            filter += eventTypeFilter;
        }

        if (deviceFilter.Length > 0)
        {
            if (filter.Length > 0)
                filter += " and " ;
            filter += deviceFilter;
        }

        if (sensorFilter.Length > 0)
        {
            if (filter.Length > 0)
                filter += " and " ;
            filter += sensorFilter;
        }

        if (descriptionFilter.Length > 0)
        {
            if (filter.Length > 0)
                filter += " and ";
            filter += descriptionFilter;
        }

        // All four queries above are expected to return a table named "WmiEventValue".
        DataTable dt = ds.Tables["WmiEventValue"];

        if (filter.Length > 0)
        {
            // The view filters current rows with no sort, leaving the underlying table unchanged.
            DataView dw = new DataView(dt, filter, "", DataViewRowState.CurrentRows);
            EventGrid.DataSource = dw;
        }
        else
        {
            EventGrid.DataSource = dt;
        }

        // Page size is applied on every bind, so a new value takes effect on the next Apply.
        EventGrid.PageSize = pageSize;
    }

    /// <summary>
    /// Makes text fit inside a single-quoted DataColumn LIKE literal: the wildcards * and % and the
    /// bracket characters are wrapped in brackets, and quotes are doubled; for example a*b' becomes
    /// a[*]b''. Null gives an empty string.
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        if (value == null)
            return "";

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char ch in value)
        {
            if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                sb.Append('[').Append(ch).Append(']');
            else if (ch == '\'')
                sb.Append("''");
            else
                sb.Append(ch);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Rebind makes the grid raise NeedDataSource, which reads the filter controls again.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        EventGrid.Rebind();
    }

    /// <summary>
    /// Picking the All item (value 0) leaves only the All sensor entry; any other device loads its
    /// sensors.
    /// </summary>
    protected void DeviceComboBox_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
    {
        SetSensorComboBox(int.Parse(DeviceComboBox.SelectedValue));
    }    

    /// <summary>
    /// Builds the title and device list for the current type, then the log and type lists; the
    /// device list always starts with a value-"0" item, which the end of the method selects.
    /// </summary>
    private void InitFilterUI()
    {
        string allComboItemText = (string)this.GetLocalResourceObject("AllComboItemText");

        System.Data.DataSet ds = null;
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        switch (_type)
        {
            // For an unknown folder, SelectFolderById returns a data set with no tables and an
            // empty name, so the Tables.Count check below is needed.
            case "folder":
                // Init Device DropDownBox
                DeviceComboBox.Items.Add(new RadComboBoxItem(allComboItemText, "0"));
                SetSensorComboBox(0);

                string folderName;

                ds = SelectFolderById(_id, out folderName);
                LabelTitle.Text = String.Format((string)this.GetLocalResourceObject("TitleDeviceEvent"), folderName);

                if (ds.Tables.Count > 0)
                {   // All devices under this folder
                    foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                    {
                        RadComboBoxItem item = new RadComboBoxItem((string)dr["device_name"]);
                        item.Value = dr["d_id"].ToString();
                        DeviceComboBox.Items.Add(item);
                    }
                }
                break;
            case "device":
                ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectById(sc, _id);
                string deviceName = GetDeviceName(sc, _id);
                LabelTitle.Text = String.Format((string)this.GetLocalResourceObject("TitleDeviceEvent"), deviceName);

                // The single device item carries "0" rather than the id, so no d_id filter is
                // added; the sensor list is still loaded for this device.
                DeviceComboBox.Items.Add(new RadComboBoxItem(deviceName, "0"));
                DeviceComboBox.Enabled = false;
                SetSensorComboBox(_id);
                
                break;
            case "sensor":
                string sensorName;
                string deviceName2;
                GetSensorName(sc, _id, out deviceName2, out sensorName);
                LabelTitle.Text = String.Format((string)this.GetLocalResourceObject("TitleSensorEvent"), deviceName2, sensorName);

                // Both lists are locked to fixed "0" items, so in sensor mode filtering rests only
                // on log, type and description.
                DeviceComboBox.Items.Add(new RadComboBoxItem(deviceName2, "0"));
                SensorComboBox.Items.Add(new RadComboBoxItem(sensorName, "0"));
                SensorComboBox.SelectedIndex = 0;
                DeviceComboBox.Enabled = false;
                SensorComboBox.Enabled = false;
                break;
            // Uses the same admin-rights split as the default case of NeedDataSource, so the
            // device list matches the events shown.
            default:
                LabelTitle.Text = (string)this.GetLocalResourceObject("TitleAllEvent");

                WebUser.AdminInfo user = WebUser.CurrentUser;
                if (user.AdminType == WebUser.AdminInfo.MonitorType.All)
                    ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectAll(sc);
                else
                    ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectByWebAdmin(sc, user.ID);

                DeviceComboBox.Items.Add(new RadComboBoxItem(allComboItemText, "0"));
                SetSensorComboBox(0);

                foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                {
                    RadComboBoxItem item = new RadComboBoxItem((string)dr["device_name"]);
                    item.Value = dr["d_id"].ToString();
                    DeviceComboBox.Items.Add(item);
                }

                break;
        }

        DeviceComboBox.Items[0].Selected = true;
        InitEventFilter();
    }

    /// <summary>
    /// Loads the event-type XML file named in the local resources once and keeps a view of its
    /// first table in the application cache, keyed by that relative path; if the cache drops the
    /// entry, the next call reads the file again.
    /// </summary>
    protected System.Data.DataView EventTypeData
    {
        get
        {
            string file = (string)this.GetLocalResourceObject("EventTypeFile");

            HttpContext ctx = HttpContext.Current;

            System.Data.DataView dw = (System.Data.DataView)ctx.Cache[file];
            if (dw != null)
                return dw;

            string inputFile = ctx.Request.MapPath(file);

            System.Data.DataSet ds = new System.Data.DataSet();
            ds.ReadXml(inputFile);

            dw = new System.Data.DataView(ds.Tables[0]);

            ctx.Cache[file] = dw;

            return dw;
        }
    }

    /// <summary>
    /// Same caching scheme as EventTypeData, for the event-log list file.
    /// </summary>
    protected System.Data.DataView EventLogData
    {
        get
        {
            string file = (string)this.GetLocalResourceObject("EventLogFile");

            HttpContext ctx = HttpContext.Current;

            System.Data.DataView dw = (System.Data.DataView)ctx.Cache[file];
            if (dw != null)
                return dw;

            string inputFile = ctx.Request.MapPath(file);

            System.Data.DataSet ds = new System.Data.DataSet();
            ds.ReadXml(inputFile);

            dw = new System.Data.DataView(ds.Tables[0]);

            ctx.Cache[file] = dw;

            return dw;
        }
    }

    /// <summary>
    /// Table.Select() with no filter returns every row; the first row of each file becomes the
    /// default selection, so it should hold the "All" or "0" value that turns the filter off.
    /// </summary>
    private void InitEventFilter()
    {
        System.Data.DataView dw = EventLogData;
        foreach (System.Data.DataRow dr in dw.Table.Select())
        {
            LogComboBox.Items.Add(new RadComboBoxItem((string)dr["Name"], (string)dr["Value"]));
        }

        LogComboBox.SelectedIndex = 0;

        dw = EventTypeData;
        foreach (System.Data.DataRow dr in dw.Table.Select())
        {
            TypeComboBox.Items.Add(new RadComboBoxItem((string)dr["Name"], (string)dr["Value"]));
        }

        TypeComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// The list is cleared first because a device change on postback would otherwise add sensors to
    /// the old items; index 0 is always the All item with value "0".
    /// </summary>
    private void SetSensorComboBox(int deviceId)
    {
        SensorComboBox.Items.Clear();

        if (deviceId == 0)
        {
            SensorComboBox.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("AllComboItemText"), "0"));
        }
        else
        {
            SensorComboBox.Items.Add(new RadComboBoxItem((string)this.GetLocalResourceObject("AllComboItemText"), "0"));

            SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
            System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.SensorSelectByDevice(sc, deviceId);
            foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
            {
                RadComboBoxItem item = new RadComboBoxItem((string)dr["sensor_name"]);
                item.Value = dr["s_id"].ToString();
                SensorComboBox.Items.Add(item);
            }
        }

        SensorComboBox.Items[0].Selected = true;
    }

    /// <summary>
    /// Returns an empty string when the device is not found.
    /// </summary>
    private string GetDeviceName(SqlConnection conn, int deviceId)
    {
        string deviceName = "";
        
        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectById(conn, deviceId);

        if (ds.Tables[0].Rows.Count > 0)
            deviceName = (string)ds.Tables[0].Rows[0]["device_name"];

        return deviceName;
    }

    /// <summary>
    /// Uses two lookups, by sensor and then by the device that owns it; either name stays empty
    /// when its row is missing.
    /// </summary>
    private void GetSensorName(SqlConnection conn, int sensorId, out string deviceName, out string sensorName)
    {
        sensorName = "";
        deviceName = "";

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.SensorSelectById(conn, sensorId);

        if (ds.Tables[0].Rows.Count > 0)
            sensorName = (string)ds.Tables[0].Rows[0]["sensor_name"];

        System.Data.DataSet ds2 = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectBySensor(conn, sensorId);
        
        if (ds2.Tables[0].Rows.Count > 0)
            deviceName = (string)ds2.Tables[0].Rows[0]["device_name"];
    }

    /// <summary>
    /// Looks up the first row whose numeric Value matches; for example 2 gives the filter "Value=2"
    /// and returns its Name, or an empty string when nothing matches.
    /// </summary>
    protected string GetEventType(int evtType)
    {
        System.Data.DataView dw = EventTypeData;

        System.Data.DataRow[] rows = dw.Table.Select(String.Format("Value={0}", evtType));

        if (rows.GetLength(0) > 0)
            return (string)rows[0]["Name"];
        
        return "";
    }

    /// <summary>
    /// Same lookup as GetEventType, returning the Image column.
    /// </summary>
    protected string GetEventImage(int evtType)
    {
        System.Data.DataView dw = EventTypeData;

        System.Data.DataRow[] rows = dw.Table.Select(String.Format("Value={0}", evtType));

        if (rows.GetLength(0) > 0)
            return (string)rows[0]["Image"];
        else
            return "";
    }

    /// <summary>
    /// An empty category is shown as the localized "EmtpyCategory" resource text.
    /// </summary>
    protected string GetCategory(string category)
    {
        if (category.Length < 1)
            return (string)this.GetLocalResourceObject("EmtpyCategory");

        return category;
    }

    /// <summary>
    /// Empty users are shown as "N/A", and the built-in NT AUTHORITY\SYSTEM account is shortened to
    /// "SYSTEM".
    /// </summary>
    protected string GetUser(string user)
    {
        if (user.Length < 1)
            return "N/A";
        
        string result = user;

        if (result == "NT AUTHORITY\\SYSTEM")
            result = "SYSTEM";

        return result;
    }

    /// <summary>
    /// The folder must match exactly one row; otherwise the caller gets an empty data set and an
    /// empty folder name.
    /// </summary>
    private static System.Data.DataSet SelectFolderById(int nodeValue, out string folderName)
    {
        folderName = "";
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds2 = new System.Data.DataSet();

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceMapSelectFolderById(sc, nodeValue);

        if (ds.Tables[0].Rows.Count != 1)
            return ds2;

        folderName = (string)ds.Tables[0].Rows[0]["display_name"];
          
        ds2 = SelectChildDevicesByParentId(nodeValue);

        return ds2;
    }

    /// <summary>
    /// Walks the folder tree depth first: device children are fetched and merged, and folder
    /// children are searched recursively. Merge combines same-named tables, so the devices end up
    /// in one table that the caller reads as Tables[0]. A folder with no children returns a data
    /// set with no tables.
    /// </summary>
    private static System.Data.DataSet SelectChildDevicesByParentId(int parentId)
    {
        // Results
        System.Data.DataSet result = new System.Data.DataSet();

        // Select all child    
        System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceMapSelectFolderByParentId(sc, parentId);

        if (ds.Tables[0].Rows.Count == 0)
            return result;

        // Release Connection
        sc.Close();

        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
        {
            // Both columns are cast directly to int, so they must hold non-null integers.
            int childId = (int)dr["d_id"];
            int itemType = (int)dr["item_type"];

            if (itemType == (int)TORVINIA.WELTENO.DataStore.Sosp.DeviceType.Device)
            {   // Device
                result.Merge(TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectById(sc, childId));
            }
            else
            {   // Folder
                result.Merge(SelectChildDevicesByParentId(childId));
            } 
        }

        return result;
    }
        
    /// <summary>
    /// Builds the comma-separated id list from the device combo box, as it stands after
    /// InitFilterUI and view-state restore, with no trailing comma.
    /// </summary>
    private string GetDeviceRange()
    {
        string range = "";
        foreach (RadComboBoxItem item in DeviceComboBox.Items)
        {
            if (range != "")
                range += ",";
            
            range += item.Value;
        }

        return range;
    }

    /// <summary>
    /// Does the same as Apply: it reloads with the current filters, so new events within the day
    /// range appear.
    /// </summary>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        EventGrid.Rebind();
    }
}
