/*
 * Shows a pageable grid of problems for one folder, device or sensor, or for every device the
 * current web admin can see, and lets the user filter them and mark them reviewed. Page_Load reads
 * the scope and filter settings from URL parameters, falling back to values saved in session. On
 * the first request it fills the device and sensor combo boxes. When the grid asks for data,
 * ProblemGrid_NeedDataSource loads the problem rows for that scope and narrows them with a row
 * filter built from the controls. ApplyButton_Click writes the current control values back to the
 * same session keys, so a later visit without URL parameters reopens the same view.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using Telerik.WebControls;

public partial class View_Problem_Problems : System.Web.UI.Page
{
    /// <summary>
    /// Selects both the data query and the combo setup: "folder", "device" or "sensor", with any
    /// other value meaning all visible devices.
    /// </summary>
    protected string _type;
    /// <summary>
    /// Its meaning depends on _type: a folder id, a device id or a sensor id; it is ignored for the
    /// default scope.
    /// </summary>
    protected int _id;
    protected string _reviewed;
    protected int _recent;
    protected int _pageSize;

    /// <summary>
    /// A theme can only be assigned in PreInit or earlier, so the saved theme cookie is applied
    /// here rather than in Page_Load.
    /// </summary>
    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // URL parameter value
        _type = WebParam.GetStrParamValue("type", WebParam.GetSessionStrValue("type_problem", "all"));
        // The session keys read here are the same ones ApplyButton_Click writes, so filters chosen
        // on Apply carry over to requests that lack the URL parameters.
        _id = WebParam.GetIntParamValue("id", WebParam.GetSessionIntValue("id_problem", 0));
        _reviewed = WebParam.GetStrParamValue("reviewed", WebParam.GetSessionStrValue("reviewed_problem", "all"));
        _recent = WebParam.GetIntParamValue("recent", WebParam.GetSessionIntValue("recent_problem", 7));
        _pageSize = WebParam.GetIntParamValue("psize", WebParam.GetSessionIntValue("psize_problem", 20));
        // An Own account may open only its own device or sensor; it has no folders
        RoleManager1.CheckOwnDevice = _type == "folder" || _type == "device" || _type == "sensor";
        // Each id is passed only when the scope matches its kind; otherwise it is set to 0.
        RoleManager1.DeviceId = _type == "device" ? _id : 0;
        RoleManager1.SensorId = _type == "sensor" ? _id : 0;

        string isBack = WebParam.GetStrParamValue("back", "false");
        // With back=true the page index saved by ProblemGrid_NeedDataSource is restored; otherwise
        // the pidx parameter, default 0, is used.
        if (isBack == "true")
            ProblemGrid.CurrentPageIndex = WebParam.GetSessionIntValue("pidx_problem", 0);
        else
            ProblemGrid.CurrentPageIndex = WebParam.GetIntParamValue("pidx", 0);

        // The combos and text boxes are filled only on the first request, so on postbacks the
        // user's current entries are what the grid reads.
        if (!IsPostBack)
        {
            InitFilterUI();

            ReadStatusComboBox.SelectedValue = _reviewed;
            RecentDayTextBox.Text = _recent.ToString();
            PageTextBox.Text = _pageSize.ToString();
        }
    }

    protected void ProblemGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        DataSet data = null;
        // The limits are read from the text boxes rather than the fields, with the same defaults
        // of 7 and 20 as Page_Load, so edited values take effect on Refresh as well as on Apply.
        int recentDays = WebParam.GetIntValue(RecentDayTextBox.Text, 7);
        int pageSize = WebParam.GetIntValue(PageTextBox.Text, 20);

        // Dataset
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        switch (_type)
        {
            case "folder":
                data = Sosp.ProblemSelectByDeviceRange(conn, GetDeviceRange(), recentDays);
                break;
            case "device":
                data = Sosp.ProblemSelectByDevice(conn, _id, recentDays);
                break;
            case "sensor":
                data = Sosp.ProblemSelectBySensor2(conn, _id, recentDays);
                break;
            default:
                WebUser.AdminInfo adminUser = WebUser.CurrentUser;
                // Admins with MonitorType.All get every problem; all others get only the problems
                // tied to their own admin id.
                if (adminUser.AdminType == WebUser.AdminInfo.MonitorType.All)
                    data = Sosp.ProblemSelectAll2(conn, recentDays);
                else
                    data = Sosp.ProblemSelectByWebAdmin(conn, adminUser.ID, recentDays);
                break;

        }

        // Filter and Sort
        string reviewed = ReadStatusComboBox.SelectedValue;
        // Every combo item added by this page has a numeric value, so the parse relies on that; in
        // sensor scope both items are "0", which adds no device or sensor filter because the query
        // is already limited to that sensor.
        int deviceId = int.Parse(DeviceComboBox.SelectedValue);
        int sensorId = int.Parse(SensorComboBox.SelectedValue);
        string desc = DescTextBox.Text;

        string reviewedFilter = null;
        string deviceFilter = null;
        string sensorFilter = null;
        string descFilter = null;
        // Any value other than "reviewed" or "notreviewed", such as "all", leaves the review
        // status unfiltered.
        if (reviewed == "reviewed")
            reviewedFilter = "reviewed=1";
        else if (reviewed == "notreviewed")
            reviewedFilter = "reviewed=0";
        else
            reviewedFilter = "";

        if (deviceId != 0)
            deviceFilter = String.Format("d_id={0}", deviceId);
        else
            deviceFilter = "";

        if (sensorId != 0)
            sensorFilter = String.Format("s_id={0}", sensorId);
        else
            sensorFilter = "";

        if (desc == "")
            descFilter = "";
        else
            descFilter = String.Format("problem_desc LIKE '%{0}%'", EscapeLikeValue(desc));

        // The non-empty parts are joined with " and ", for example reviewed "notreviewed", device
        // 5 and text "50%" give: reviewed=0 and d_id=5 and problem_desc LIKE '%50[%]%'.
        String filter = "";
        if (reviewedFilter.Length > 0)
        {
            filter += reviewedFilter;
        }

        if (deviceFilter.Length > 0)
        {
            if (filter.Length > 0)
            {
                filter += " and ";
            }
            filter += deviceFilter;
        }

        if (sensorFilter.Length > 0)
        {
            if (filter.Length > 0)
            {
                filter += " and ";
            }
            filter += sensorFilter;
        }

        if (descFilter.Length > 0)
        {
            if (filter.Length > 0)
            {
                filter += " and ";
            }
            filter += descFilter;
        }

        // The loaded DataSet must contain a table named "Problem".
        DataTable dt = data.Tables["Problem"];
        if (filter.Length > 0)
        {
            // The filter is evaluated by the DataView over current rows with no sort, so rows keep
            // the order the query returned.
            DataView view = new DataView(dt, filter, "", DataViewRowState.CurrentRows );
            ProblemGrid.DataSource = view;
        }
        else
        {
            ProblemGrid.DataSource = dt;
        }
        
        // Set PageSize
        ProblemGrid.PageSize = pageSize;
        // Saving the page index here lets a later request with back=true reopen the grid on the
        // same page.
        HttpContext.Current.Session["pidx_problem"] = ProblemGrid.CurrentPageIndex;
    }

    /// <summary>
    /// Makes user text literal inside a DataView LIKE pattern: the wildcards and brackets are
    /// wrapped in brackets, and a quote is doubled so it cannot end the string literal. For
    /// example, it's 5% becomes it''s 5[%].
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char ch in value)
        {
            if (ch == '[' || ch == ']' || ch == '*' || ch == '%')
                sb.Append('[').Append(ch).Append(']');
            else if (ch == '\'')
                sb.Append("''");
            else
                sb.Append(ch);
        }
        return sb.ToString();
    }

    protected string GetSensorImage(string sensorName)
    {
        Sensor sensor = Sensor.Create(sensorName);
        return sensor.Image;
    }

    /// <summary>
    /// Only status 1 counts as reviewed; 0 and any other value get the not-reviewed image.
    /// </summary>
    protected string GetReviewImage(int status)
    {
        string image;
        if (status == 1)
            image = "reviewed.gif";
        else
            image = "notreviewed.gif";

        return image;
    }

    /// <summary>
    /// Stores every filter in session so that Page_Load and InitFilterUI restore it later, then
    /// returns to the first page, because the filtered result may have fewer pages.
    /// </summary>
    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        HttpContext.Current.Session["type_problem"] = _type;
        HttpContext.Current.Session["id_problem"] = _id;
        HttpContext.Current.Session["reviewed_problem"] = ReadStatusComboBox.SelectedValue;
        HttpContext.Current.Session["recent_problem"] = WebParam.GetIntValue(RecentDayTextBox.Text, 7);
        HttpContext.Current.Session["psize_problem"] = WebParam.GetIntValue(PageTextBox.Text, 20);
        HttpContext.Current.Session["desc_problem"] = DescTextBox.Text;
        HttpContext.Current.Session["pagesize_problem"] = WebParam.GetIntValue(PageTextBox.Text, 20);
        HttpContext.Current.Session["did_problem"] = int.Parse(DeviceComboBox.SelectedValue);
        HttpContext.Current.Session["sid_problem"] = int.Parse(SensorComboBox.SelectedValue);
        
        ProblemGrid.CurrentPageIndex = 0;
        ProblemGrid.Rebind();
    }

    protected void CheckButton_Click(object sender, System.EventArgs e)
    {
        string reviewer = "Web/" + WebUser.CurrentUser.Account;
        // Checkboxes that share the name userchk post as one comma-joined string, and each value
        // is "problemId|reviewedFlag", for example "12|0,15|1". Nothing is posted when no box is
        // checked.
        string checkedList = Request.Form["userchk"];
        if (checkedList != null)
        {
            SqlTransaction trans = null;
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // All updates run in one transaction, so if a SqlException occurs the whole batch
                // is rolled back and no problem in it is marked.
                trans = conn.BeginTransaction();
                string[] checkArray = checkedList.Split(',');
                foreach (string pair in checkArray)
                {
                    string[] kv = pair.Split('|');
                    int prob_id = int.Parse(kv[0]);
                    bool oldReviewed = kv[1] == "1";

                    // if olds reviewed is true, no changed
                    if (!oldReviewed)
                    {
                        // The reviewer is recorded as "Web/" plus the account name, and rows
                        // already reviewed are skipped, so the existing reviewer is kept.
                        Sosp.ProblemUpdateReviewed(conn, trans, prob_id, 1, reviewer, "");
                    }
                }
                trans.Commit();
            }
            catch (SqlException)
            {
                if (trans != null)
                    trans.Rollback();
            }
            finally
            {
                conn.Close();   
            }

            // rebind
            ProblemGrid.Rebind();
        }
    }

    /// <summary>
    /// Changing the device rebuilds the sensor list so it only offers that device's sensors.
    /// </summary>
    protected void DeviceComboBox_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
    {
        SetSensorComboBox(int.Parse(DeviceComboBox.SelectedValue));
    }

    /// <summary>
    /// Fills the device combo and the title for the current scope and restores the device saved in
    /// session. The sensor combo is then filled through SetSensorComboBox, except in sensor scope,
    /// where both combos hold one fixed, disabled item.
    /// </summary>
    private void InitFilterUI()
    {
        string allText = (string)GetLocalResourceObject("AllComboItemText");

        DataSet data = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            int deviceId;
            switch (_type)
            {
                case "folder":
                    // The "All" item with value "0" comes first, so a device id of 0 means that no
                    // device filter is applied.
                    DeviceComboBox.Items.Add(new RadComboBoxItem(allText, "0"));
                    string folderName;
                    data = SelectFolderById(_id, out folderName);
                    // SelectFolderById returns a DataSet with no tables when the folder lookup
                    // does not return exactly one row, so the loop is skipped and only "All"
                    // remains.
                    if (data.Tables.Count > 0)
                    {
                        foreach (DataRow row in data.Tables[0].Rows)
                        {
                            RadComboBoxItem item = new RadComboBoxItem((string)row["device_name"]);
                            item.Value = row["d_id"].ToString();
                            DeviceComboBox.Items.Add(item);
                        }
                    }
                    TitleLabel.Text = string.Format(
                        (string)GetLocalResourceObject("TitleText1"), folderName);
                    deviceId = WebParam.GetSessionIntValue("did_problem", 0);
                    DeviceComboBox.SelectedValue = deviceId.ToString();
                    SetSensorComboBox(deviceId);
                    break;
                case "device":
                    data = Sosp.DeviceSelectById(conn, _id);
                    string deviceName = GetDeviceName(conn, _id);
                    TitleLabel.Text = string.Format((string)GetLocalResourceObject("TitleText1"), deviceName);
                    DeviceComboBox.Items.Add(new RadComboBoxItem(
                        deviceName, _id.ToString()));
                    DeviceComboBox.SelectedValue = _id.ToString();
                    // The device is fixed by the URL, so the combo is locked to it.
                    DeviceComboBox.Enabled = false;
                    SetSensorComboBox(_id);
                    break;
                case "sensor":
                    string readSensorName;
                    string readDeviceName;
                    GetSensorName(conn, _id, out readDeviceName, out readSensorName);
                    TitleLabel.Text = string.Format(
                        (string)GetLocalResourceObject("TitleText2"), 
                        readDeviceName, readSensorName);
                    // Both items use the value "0" so that ProblemGrid_NeedDataSource adds no
                    // device or sensor filter here.
                    DeviceComboBox.Items.Add(new RadComboBoxItem(readDeviceName, "0"));
                    SensorComboBox.Items.Add(new RadComboBoxItem(readSensorName, "0"));
                    DeviceComboBox.SelectedIndex = 0;
                    SensorComboBox.SelectedIndex = 0;
                    DeviceComboBox.Enabled = false;
                    SensorComboBox.Enabled = false;
                    break;
                default:
                    TitleLabel.Text = (string)GetLocalResourceObject("TitleText3");
                    WebUser.AdminInfo adminUser = WebUser.CurrentUser;
                    if (adminUser.AdminType == WebUser.AdminInfo.MonitorType.All)
                        data = Sosp.DeviceSelectAll(conn);
                    else
                        data = Sosp.DeviceSelectByWebAdmin(conn, adminUser.ID);
                    
                    DeviceComboBox.Items.Add(new RadComboBoxItem(allText, "0"));
                    foreach (DataRow row in data.Tables[0].Rows)
                    {
                        RadComboBoxItem item = new RadComboBoxItem((string)row["device_name"]);
                        item.Value = row["d_id"].ToString();
                        DeviceComboBox.Items.Add(item);
                    }

                    deviceId = WebParam.GetSessionIntValue("did_problem", 0);
                    DeviceComboBox.SelectedValue = deviceId.ToString();
                    SetSensorComboBox(deviceId);

                    break;
            }
        }
        catch
        {
            // If any step above throws, the selection falls back to "All" and the sensor list is
            // reset to match.
            DeviceComboBox.SelectedValue = "0";
            SetSensorComboBox(0);
        }
    }

    /// <summary>
    /// The list always starts with "All" (value "0"). A non-zero device adds each of its sensors
    /// after it, and then the sensor saved in session is selected, falling back to "0" if setting
    /// it throws.
    /// </summary>
    private void SetSensorComboBox(int deviceId)
    {
        string allText = (string)GetLocalResourceObject("AllComboItemText");

        SensorComboBox.Items.Clear();
        if (deviceId == 0)
        {
            SensorComboBox.Items.Add(new RadComboBoxItem(allText, "0"));
        }
        else
        {
            SensorComboBox.Items.Add(new RadComboBoxItem(allText, "0"));

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet data = Sosp.SensorSelectByDevice(conn, deviceId);
            foreach (DataRow row in data.Tables[0].Rows)
            {
                RadComboBoxItem item = new RadComboBoxItem((string)row["sensor_name"]);
                item.Value = row["s_id"].ToString();
                SensorComboBox.Items.Add(item);
            }
        }

        // SelectedValue
        try
        {
            int sensorId = WebParam.GetSessionIntValue("sid_problem", 0);
            SensorComboBox.SelectedValue = sensorId.ToString();
        }
        catch
        {
            SensorComboBox.SelectedValue = "0";
        }
    }

    /// <summary>
    /// Returns an empty string when the device id has no row.
    /// </summary>
    private string GetDeviceName(SqlConnection conn, int deviceId)
    {
        string result = "";
        DataSet data = Sosp.DeviceSelectById(conn, deviceId);
        if (data.Tables[0].Rows.Count > 0)
        {
            result = (string)data.Tables[0].Rows[0]["device_name"];
        }
        return result;
    }

    /// <summary>
    /// Uses two separate lookups, and either name stays empty when its lookup finds no row.
    /// </summary>
    private void GetSensorName(SqlConnection conn, int sensorId, out string deviceName, 
        out string sensorName)
    {
        sensorName = "";
        deviceName = "";

        DataSet data = Sosp.SensorSelectById(conn, sensorId);
        if (data.Tables[0].Rows.Count > 0)
        {
            sensorName = (string)data.Tables[0].Rows[0]["sensor_name"];
        }

        DataSet dataDevice = Sosp.DeviceSelectBySensor(conn, sensorId);
        if (dataDevice.Tables[0].Rows.Count > 0)
        {
            deviceName = (string)dataDevice.Tables[0].Rows[0]["device_name"];
        }
    }


    /// <summary>
    /// Returns an empty DataSet with an empty folder name unless the folder lookup finds exactly
    /// one row; otherwise it returns every device found below the folder at any depth.
    /// </summary>
    private static DataSet SelectFolderById(int nodeValue, out string folderName)
    {
        folderName = "";
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = new DataSet();
        DataSet dsFolder = Sosp.DeviceMapSelectFolderById(conn, nodeValue);
        if (dsFolder.Tables[0].Rows.Count != 1)
            return ds;


        folderName = (string)dsFolder.Tables[0].Rows[0]["display_name"];
        ds = SelectChildDevicesByParentId(nodeValue);

        return ds;
    }

    /// <summary>
    /// Walks the folder tree depth first. Device entries are loaded and merged into the result, and
    /// folder entries are searched recursively. For example, folder 10 holding device 3 and folder
    /// 11, where folder 11 holds device 4, gives rows for devices 3 and 4 in one merged table.
    /// </summary>
    private static DataSet SelectChildDevicesByParentId(int parentId)
    {
        DataSet ds = new DataSet();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsTree = Sosp.DeviceMapSelectFolderByParentId(conn, parentId);
        if (dsTree.Tables[0].Rows.Count == 0)
            return ds;

        conn.Close();

        foreach (DataRow row in dsTree.Tables[0].Rows)
        {
            int d_id = (int) row["d_id"];
            int itemType = (int) row["item_type"];

            // 表示的是device
            if (itemType == (int)Sosp.DeviceType.Device)
            {
                ds.Merge(
                    Sosp.DeviceSelectById(conn, d_id));

                continue;
            }

            // 表示的是folder, 递归查询
            ds.Merge( SelectChildDevicesByParentId(d_id) );
        }
        return ds;
    }

    /// <summary>
    /// Joins the values of every device combo item with commas, the leading "All" item included.
    /// For example, items "0", "3" and "4" give "0,3,4".
    /// </summary>
    private string GetDeviceRange()
    {
        string result = "";
        foreach (RadComboBoxItem deviceItem in DeviceComboBox.Items)
        {
            if (result != "")
            {
                result += ",";
            }
            result += deviceItem.Value;
        }

        return result;
    }
    /// <summary>
    /// Reloads the grid with the current control values but saves nothing to session and keeps the
    /// current page index.
    /// </summary>
    protected void RefreshButton_Click(object sender, System.EventArgs e)
    {
        ProblemGrid.Rebind();
    }
}
