/*
 * Shows the Internet Protocol monitoring items of one sensor, identified by the query-string id
 * and name. On first load it fills the sensor image and label, builds the add menu from the
 * sensor's counter items, restores the grid page, and turns off editing for viewers or for a
 * sensor without a valid license. The grid gets its rows through NeedDataSource whenever it binds.
 * A delete removes the row by its ip_id key and then records a sensor-modify notification.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.IO;


public partial class Sensor_InetPro_MonitoringInfo : System.Web.UI.Page
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image SensorImage;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Label SensorLabel;
    protected Telerik.WebControls.RadGrid ItemGrid;
    protected System.Web.UI.WebControls.Button AddButton;
    protected System.Web.UI.WebControls.Button AnalysisButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected System.Web.UI.WebControls.Label LicenseErrorLabel;
    protected Telerik.WebControls.RadMenu AddItemMenu;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected int _sensorId;
    protected string _sensorName;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme has to be set in PreInit, because ASP.NET rejects a theme change later in the
        // page life cycle.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, because the grid's data and delete handlers
        // depend on _sensorId; a missing id gives 0 and a missing name gives an empty string.
        _sensorId = WebParam.GetIntParamValue("id", 0);
        _sensorName = WebParam.GetStrParamValue("name", "");

        if (!IsPostBack)
        {
            // When the sensor name is changed and refresh the current page, the sensor name will be the old one. 
            Sensor sensor = Sensor.Create(_sensorId);
            SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;
            string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);
            // The text is HTML-encoded because the name part comes from the query string; for
            // example, device "R1" and name "eth0" show as "R1/eth0".
            SensorLabel.Text = HttpUtility.HtmlEncode(string.Format("{0}/{1}", deviceDisplayName, _sensorName));

            InitAddButton(sensor);
            // Restores the grid page from the page parameter, with 0 as the first page.
            ItemGrid.CurrentPageIndex = WebParam.GetIntParamValue("page", 0);

            InitUiByRole();
            InitUiByLicense(sensor.Name);
        }
    }

    protected void InitAddButton(Sensor sensor)
    {
        CounterItemList validCounterList = sensor.GetCounterItemList("Internet Protocol");
        foreach (CounterItem counter in validCounterList)
        {
            Telerik.WebControls.RadMenuItem newItem = new Telerik.WebControls.RadMenuItem();
            newItem.Text = counter.Name;
            newItem.Value = counter.Name;
            // For counter "Ping", sensor 5 and name "a b", the link is
            // "PingConfig.aspx?new=true&sensor=5&name=a+b".
            newItem.NavigateUrl = GetEditPage(counter.Name) + "?new=true&sensor=" + _sensorId.ToString() + "&name=" + HttpUtility.UrlEncode(_sensorName);
            AddItemMenu.Items.Add(newItem);
        }
    }

    private void InitUiByRole()
    {
        RoleManager1.SensorId = _sensorId;

        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            AddButton.Enabled = false;
            // Viewers cannot add items and do not see the delete column.
            Telerik.WebControls.GridColumn column = ItemGrid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
            column.Visible = false;
        }
    }

    private void InitUiByLicense(string sensorName)
    {
        License license = new License();
        // The check uses the name stored with the sensor, not the name from the query string.
        if (!license.IsValidSensorLicense(sensorName))
        {
            LicenseErrorLabel.Visible = true;
            AddButton.Enabled = false;
        }
    }

    protected void ItemGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.InternetProtocolSelectBySensor(conn, _sensorId);
        ItemGrid.DataSource = ds;
    }

    protected void ItemGrid_DeleteCommand(object source, Telerik.WebControls.GridCommandEventArgs e)
    {
        // The delete column is hidden from viewers; a posted delete from one is ignored too.
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
            return;

        // The clicked row's ItemIndex picks its ip_id from the grid's data keys.
        int ipId = Convert.ToInt32(ItemGrid.MasterTableView.DataKeyValues[e.Item.ItemIndex]["ip_id"]);
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.InternetProtocolDelete(conn, null, ipId);
        }
        finally
        {
            // Closes the connection even if the delete throws.
            conn.Close();
        }
        // This line is reached only when the delete did not throw, because an exception leaves the
        // method after the finally block runs.
        TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
    }

    protected string GetEditPage(string ipName)
    {
        // For example, "Ping" maps to "PingConfig.aspx", a path relative to this page.
        return ipName + "Config.aspx";
    }

    protected string GetName(string ipName, string ipInstance)
    {
        // For "Ping" and "eth0" the result is "Ping(eth0)", and an empty instance gives plain
        // "Ping".
        if (ipInstance != "")
            return string.Format("{0}({1})", ipName, ipInstance);
        else
            return ipName;
    }
}
