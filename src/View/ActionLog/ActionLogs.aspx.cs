/*
 * Shows a grid of action-log entries scoped by the "type" and "id" request values: a folder, a
 * device, a sensor, or everything the current admin may monitor. The grid can be filtered by
 * device, sensor, recent days, message text and page size. On first load InitFilterUI sets the
 * title and fills the device and sensor combo boxes. Each time the grid needs data, it fetches
 * rows for the scope and narrows them in memory with a DataView built from those controls. The
 * folder scope takes its device range from the device combo's item values, so the combo must be
 * filled before the grid binds.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Drawing;
using System.Data.SqlClient;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

public class View_ActionLog_ActionLogs : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Label LabelTitle;
    protected Localize Localize2;
    protected Localize Localize3;
    protected RadComboBox DeviceComboBox;
    protected Localize Localize4;
    protected RadComboBox SensorComboBox;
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
    protected RadAjaxManager RadAjaxManager1;
    protected RadGrid RadGrid1;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected LinkButton RefreshButton;
    protected HtmlForm form1;
    protected Admin_WsUser_RoleManager RoleManager1;

    protected string _type;
    protected int _id;
    protected DefaultProfile Profile { get { return (DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }
    /// <summary>
    /// Applies the theme named in the "Theme" cookie; this has to happen in PreInit, because
    /// ASP.NET does not accept a theme change at a later stage.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            this.Page.Theme = themeCookie.Value;
        }

    }
    /// <summary>
    /// _type and _id are read on every request, postbacks included, because both the grid's data
    /// handler and InitFilterUI switch on them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        _type = WebParam.GetStrParamValue("type");
        _id = WebParam.GetIntParamValue("id", 0);
        // An Own account may open only its own device or sensor; it has no folders
        RoleManager1.CheckOwnDevice = _type == "folder" || _type == "device" || _type == "sensor";
        // Only the id that matches the scope is passed on and the other stays 0; for example,
        // type=sensor&id=7 gives DeviceId 0 and SensorId 7.
        RoleManager1.DeviceId = _type == "device" ? _id : 0;
        RoleManager1.SensorId = _type == "sensor" ? _id : 0;

        // Filling the combos only on the first load keeps the user's selections across postbacks;
        // refilling them would reset both to item 0.
        if (!this.IsPostBack)
        {
            this.InitFilterUI();
        }
    }
    /// <summary>
    /// Fetches rows for the page scope and then applies the filter controls in memory. For example,
    /// device 3, sensor All and text "50%" give the row filter "d_id=3 and action_result_msg LIKE
    /// '%50[%]%'", while all-default controls bind the whole ActionLog table.
    /// </summary>
    protected void ItemGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DataSet ds=null;
        // 7 days and 20 rows per page are the fallbacks passed to WebParam.GetIntValue for these
        // text boxes.
        int days = WebParam.GetIntValue(this.RecentDayTextBox.Text, 7);
        int pageItems = WebParam.GetIntValue(this.PageTextBox.Text, 20);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        switch (_type)
        {
            case "folder":
                // Folder logs are queried by the comma-joined values of the device combo, such as
                // "0,12,15".
                ds = Sosp.ActionLogSelectByDeviceRange(conn, this.GetDeviceRange(), days);
                break;
            case "device":
                ds = Sosp.ActionLogSelectByDevice2(conn, _id, days);
                break;
            case "sensor":
                ds = Sosp.ActionLogSelectBySensor2(conn, _id, days);
                break;
            // Any other or missing type lists logs for every device when the admin's type is All,
            // and otherwise only logs tied to that admin's ID.
            default:
                WebUser.AdminInfo admin = WebUser.CurrentUser;
                if (admin.AdminType == WebUser.AdminInfo.MonitorType.All)
                {
                    ds = Sosp.ActionLogSelectAll2(conn, days);
                }
                else
                {
                    ds = Sosp.ActionLogSelectByWebAdmin(conn, admin.ID, days);
                }
                break;
        }


        // Value 0 is the All item in both combos, so 0 adds no condition for that column.
        // int.Parse depends on a selected item, which InitFilterUI and SetSensorComboBox always
        // set.
        int deviceId = int.Parse(this.DeviceComboBox.SelectedValue);
        int sensorId = int.Parse(this.SensorComboBox.SelectedValue);
        string desc = this.DescTextBox.Text;

        string deviceFilter, sensorFilter, descFilter;

        if (deviceId != 0)
        {
            deviceFilter = string.Format("d_id={0}", deviceId);
        }
        else
        {
            deviceFilter = "";
        }

        if (sensorId != 0)
        {
            sensorFilter = string.Format("s_id={0}", sensorId);
        }
        else
        {
            sensorFilter = "";
        }

        if (desc == "")
        {
            descFilter = "";
        }
        else
        {
            // The user's text is escaped first, so that quotes and wildcard characters in it
            // cannot change the DataView expression.
            descFilter = string.Format("action_result_msg LIKE '%{0}%'", EscapeLikeValue(desc));
        }

        // Each non-empty part is appended in the order device, sensor, text, with " and " placed
        // only between parts; "s_id=9" alone gives exactly "s_id=9".
        string filterStr="";
        if (deviceFilter.Length > 0)
        {
            if (filterStr.Length > 0)
            {
                filterStr += " and ";
            }
            filterStr += deviceFilter;
        }

        if (sensorFilter.Length > 0)
        {
            if (filterStr.Length > 0)
            {
                filterStr += " and ";
            }
            filterStr += sensorFilter;
        }

        if (descFilter.Length > 0)
        {
            if (filterStr.Length > 0)
            {
                filterStr += " and ";
            }
            filterStr += descFilter;
        }

        DataTable dt = ds.Tables["ActionLog"];
        // Filtering happens only on the rows already fetched for the scope; when no condition is
        // set, the table itself is bound.
        if (filterStr.Length > 0)
        {
            DataView dv = new DataView(dt, filterStr, "", DataViewRowState.CurrentRows);

            this.RadGrid1.DataSource = dv;
        }
        else
        {
            this.RadGrid1.DataSource = dt;
        }

        // The page size is set on every data request, so a changed page-size box takes effect at
        // the next bind.
        this.RadGrid1.PageSize = pageItems;


    }

    /// <summary>
    /// Makes text safe inside a quoted LIKE literal of a DataColumn expression. The characters *, %
    /// and the brackets are each wrapped in brackets so they match themselves, and a single quote
    /// is doubled so it cannot close the literal; for example, a'b% becomes a''b[%].
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c == '*' || c == '%' || c == '[' || c == ']')
            {
                sb.Append('[').Append(c).Append(']');
            }
            else if (c == '\'')
            {
                sb.Append("''");
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Builds a Sensor from its name with Sensor.Create and returns that object's Image value.
    /// </summary>
    protected string GetSensorImage(string sensorName)
    {
        Sensor sensor = Sensor.Create(sensorName);
        return sensor.Image;
    }

    /// <summary>
    /// Status 1 maps to the info icon; every other value, including 0 and negatives, maps to the
    /// error icon.
    /// </summary>
    protected string GetLogImage(int status)
    {
        if (status == 1)
        {
            return "event_info.gif";
        }
        else
        {
            return "event_error.gif";
        }
    }

    /// <summary>
    /// Goes back to page 0 because the new filters may produce fewer pages than the current page
    /// index.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        this.RadGrid1.CurrentPageIndex = 0;
        this.RadGrid1.Rebind();
    }

    /// <summary>
    /// Reloads the sensor list for the chosen device; value 0 (All) leaves only the All sensor
    /// item.
    /// </summary>
    protected void DeviceComboBox_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        this.SetSensorComboBox(int.Parse(this.DeviceComboBox.SelectedValue));
    }

    /// <summary>
    /// Sets the title and fills the combos for the scope. The device and sensor scopes show only
    /// their own name under value "0" and disable the combo, so the scope query alone limits the
    /// rows and the in-memory filter adds no condition for them.
    /// </summary>
    private void InitFilterUI()
    {
        string objName;
        string sensorName;

        string allStr = (string)GetLocalResourceObject("AllComboItem");

        DataSet ds=null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        switch (_type)
        {
            case "folder":
                {
                    this.DeviceComboBox.Items.Add(new  RadComboBoxItem(allStr,"0"));
                    this.SetSensorComboBox(0);

                    // Devices are collected recursively through subfolders. When the id does not
                    // match exactly one folder row, ds has no tables, so only the All item remains
                    // and the title gets an empty name.
                    ds = SelectFolderById(_id,out objName);
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            RadComboBoxItem rci = new RadComboBoxItem((string)row["device_name"]);
                            rci.Value = row["d_id"].ToString();
                            this.DeviceComboBox.Items.Add(rci);
                        }
                    }

                    LabelTitle.Text = string.Format((string)GetLocalResourceObject("TitleDeviceAction"), objName);
                    break;
                }
            case "device":

                ds=Sosp.DeviceSelectById(conn,_id);
                objName = this.GetDeviceName(conn, _id);

                LabelTitle.Text = string.Format((string)GetLocalResourceObject("TitleDeviceAction"), objName);

                this.DeviceComboBox.Items.Add(new RadComboBoxItem(objName, "0"));
                this.DeviceComboBox.Enabled = false;
                // The sensor list comes from the real device id, while the device combo item holds
                // 0, so no device condition is added to the filter.
                this.SetSensorComboBox(_id);

                break;
            case "sensor":
                GetSensorName(conn, _id, out objName, out sensorName);

                LabelTitle.Text = string.Format((string)GetLocalResourceObject("TitleSensorAction"), objName, sensorName);

                this.DeviceComboBox.Items.Add(new RadComboBoxItem(objName, "0"));
                this.SensorComboBox.Items.Add(new RadComboBoxItem(sensorName, "0"));
                this.SensorComboBox.SelectedIndex = 0;

                this.DeviceComboBox.Enabled = false;
                this.SensorComboBox.Enabled = false;

                break;
            default:
                LabelTitle.Text = (string)GetLocalResourceObject("TitleAllAction");
                WebUser.AdminInfo admin = WebUser.CurrentUser;
                if (admin.AdminType == WebUser.AdminInfo.MonitorType.All)
                {
                    ds = Sosp.DeviceSelectAll(conn);
                }
                else
                {
                    ds = Sosp.DeviceSelectByWebAdmin(conn, admin.ID);
                }
                this.DeviceComboBox.Items.Add(new RadComboBoxItem(allStr, "0"));
                this.SetSensorComboBox(0);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    RadComboBoxItem rci = new RadComboBoxItem((string)row["device_name"]);
                    rci.Value = row["d_id"].ToString();
                    this.DeviceComboBox.Items.Add(rci);
                }

                break;
        }

        // Item 0 is either All or the single scoped name, with value "0"; selecting it gives the
        // grid handler's int.Parse a value from the first bind onward.
        this.DeviceComboBox.Items[0].Selected = true;
    }
    /// <summary>
    /// Rebuilds the sensor combo: an All item with value "0" always comes first, followed by the
    /// device's sensors with their s_id values when deviceId is not 0, and item 0 ends up selected.
    /// </summary>
    private void SetSensorComboBox(int deviceId)
    {
        this.SensorComboBox.Items.Clear();

        if (deviceId == 0)
        {
			{
				this.SensorComboBox.Items.Add(new RadComboBoxItem((string)GetLocalResourceObject("AllComboItem"), "0"));
			}

        }
        else
        {
            this.SensorComboBox.Items.Add(new RadComboBoxItem((string)GetLocalResourceObject("AllComboItem"), "0"));

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Sosp.SensorSelectByDevice(conn, deviceId);

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                RadComboBoxItem rci = new RadComboBoxItem((string)row["sensor_name"]);
                rci.Value = row["s_id"].ToString();
                this.SensorComboBox.Items.Add(rci);
            }
        }
        this.SensorComboBox.Items[0].Selected = true;
    }

    /// <summary>
    /// Returns an empty string when no device row matches, so the title then shows a blank name.
    /// </summary>
    private string GetDeviceName(SqlConnection conn, int deviceId)
    {
        string objName = "";

        DataSet ds = Sosp.DeviceSelectById(conn, deviceId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            objName = (string)ds.Tables[0].Rows[0]["device_name"];
        }

        return objName;
    }

    /// <summary>
    /// The sensor name and the device name come from two separate queries on the sensor id; either
    /// name stays empty when its query returns no rows.
    /// </summary>
    private void GetSensorName(SqlConnection conn, int sensorId, out string deviceName, out string sensorName)
    {
        sensorName = "";
        deviceName = "";

        DataSet ds = Sosp.SensorSelectById(conn, sensorId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            sensorName = (string)ds.Tables[0].Rows[0]["sensor_name"];
        }

        DataSet ds2 = Sosp.DeviceSelectBySensor(conn, sensorId);
        if (ds2.Tables[0].Rows.Count > 0)
        {
            deviceName = (string)ds2.Tables[0].Rows[0]["device_name"];
        }
    }

    //查询一个虚拟节点下的设备
    private static DataSet SelectFolderById(int nodeValue, out string folderName)
    {
        // Exactly one folder row is required; any other count returns an empty DataSet and leaves
        // the folder name empty.
        folderName = "";

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet retSet = new DataSet();
        DataSet ds = Sosp.DeviceMapSelectFolderById(conn, nodeValue);
        if (ds.Tables[0].Rows.Count != 1)
        {
            return retSet;
        }

        folderName = (string)ds.Tables[0].Rows[0]["display_name"];
        retSet = SelectChildDevicesByParentId(nodeValue);

        return retSet;
    }

    /// <summary>
    /// Walks the folder tree depth-first. Device children are merged into the result and folder
    /// children are expanded by recursion, so devices from every nesting level end up merged into
    /// one set; a folder with no children returns an empty DataSet.
    /// </summary>
    private static DataSet SelectChildDevicesByParentId(int parentId)
    {
        DataSet retSet = new DataSet();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds2 = Sosp.DeviceMapSelectFolderByParentId(conn, parentId);
        if (ds2.Tables[0].Rows.Count == 0)
        {
            return retSet;
        }
        conn.Close();
        foreach (DataRow dr in ds2.Tables[0].Rows)
        {
            int id = (int)dr["d_id"];
            int nodeType = (int)dr["item_type"];
            if (nodeType == (int)Sosp.DeviceType.Device)//树节点内容为设备，把这个设备的信息添加到retSet中
            {
                retSet.Merge(Sosp.DeviceSelectById(conn, id));
            }
            else
            {//树节点为文件夹，则添加这个文件夹下的子设备
                retSet.Merge(SelectChildDevicesByParentId(id));
            }
        }

        return retSet;
    }

    /// <summary>
    /// Joins every device combo value with commas, including the leading "0" All item; items 0, 12
    /// and 15 give "0,12,15".
    /// </summary>
    private string GetDeviceRange()
    {
        string deviceRange = "";
        foreach (RadComboBoxItem item in this.DeviceComboBox.Items)
        {
            if (deviceRange != "")
            {
                deviceRange += ",";
            }
            deviceRange += item.Value;
        }
        return deviceRange;
    }

    /// <summary>
    /// Rebinds with the current filters but keeps the page index, so the user stays on the same
    /// page.
    /// </summary>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        this.RadGrid1.Rebind();
    }

}
