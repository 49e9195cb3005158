/*
 * Shows one WMI sensor's catalog tree and, for the selected tree node, a two-column Name/Value
 * property grid. On the first request, Page_Load reads the id and name parameters, builds the tree
 * through Sensor, and disables the add and delete buttons for the Viewer role or an invalid sensor
 * license. Clicking a node rebinds PropGrid, whose NeedDataSource handler parses the node value
 * and fills the table from one of three database lookups chosen by node kind. _sensorId and
 * _sensorName are re-read on every request, so the postback handlers that run after Page_Load see
 * the current values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;

public class Sensor_Wmi_MonitoringInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image SensorImage;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Label SensorLabel;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected Telerik.WebControls.RadTreeView CatalogTreeView;
    protected System.Web.UI.WebControls.Button AddButton;
    protected System.Web.UI.WebControls.Button DelButton;
    protected System.Web.UI.WebControls.Button RefreshButton;
    protected Help_HelpButtonControl HelpButton;
    protected System.Web.UI.WebControls.Button AnalysisButton;
    protected System.Web.UI.WebControls.Label LicenseErrorLabel;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected Telerik.WebControls.RadGrid PropGrid;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Telerik.WebControls.AjaxLoadingPanel AjaxLoadingPanel1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected DefaultProfile Profile
    {
        get 
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax) this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// When the Theme cookie is missing, the theme configured for the page stays in effect.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // set theme before control created, otherwise theme does not take effects
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected int _sensorId;
    protected string _sensorName;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing id yields 0 and a missing name yields an empty string, so the label then ends
        // in a bare slash.
        _sensorId = WebParam.GetIntParamValue("id", 0);
        _sensorName = WebParam.GetStrParamValue("name", "");

        if(!IsPostBack)
        {
            Sensor sensor = Sensor.Create(_sensorId);

            SensorImage.ImageUrl = "~/Images/Sensor/" + sensor.Image;

            string deviceDisplayName = sensor.GetDeviceDisplayName(_sensorId);
            // Both parts are HTML-encoded separately and joined with a slash, e.g. device "SRV01"
            // and name "CPU" give "SRV01/CPU".
            SensorLabel.Text = string.Format("{0}/{1}", HttpUtility.HtmlEncode(deviceDisplayName), HttpUtility.HtmlEncode(_sensorName));

            // The tree is built here only on the first request; postbacks leave it to the refresh
            // handler.
            sensor.BuildCatalogTree(_sensorId, CatalogTreeView);
            InitUiByRole();
            // The license is checked against the stored sensor's Name, not the name from the
            // request.
            InitUiByLicense(sensor.Name);
        }
    }

    private void InitUiByRole()
    {
        // The role manager control receives the sensor id before any role checks are applied.
        this.RoleManager1.SensorId = this._sensorId;
        // Only the Viewer role is restricted here; every other role keeps the buttons as
        // rendered.
        if(WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            AddButton.Enabled = false;
            DelButton.Enabled = false;
        }
    }

    private void InitUiByLicense(string sensorName)
    {
        License license = new License();

        // This check and the role check only ever disable the buttons, so a failure in either one
        // wins regardless of call order.
        if(!license.IsValidSensorLicense(sensorName))
        {
            LicenseErrorLabel.Visible = true;
            AddButton.Enabled = false;
            DelButton.Enabled = false;
        }
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        Sensor sensor = Sensor.Create(_sensorId);

        CatalogTreeView.Nodes.Clear(); // clear nodes to avoid duplication

        // update catalog in real time
        sensor.BuildCatalogTree(_sensorId, this.CatalogTreeView);
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.WebControls.AjaxRequestEventArgs e)
    {
        // Only the "DeleteItem" argument is handled; any other argument does nothing.
        if(e.Argument == "DeleteItem")
        {
            Telerik.WebControls.RadTreeNode selNode = CatalogTreeView.SelectedNode;
            
            if(selNode != null)
            {
                Sensor sensor = Sensor.Create(_sensorId);

                // remove selection items only
                sensor.RemoveItemsFromCatalogTree(selNode);

                selNode.Remove();
            }
        }
    }

    protected void PropGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        // The columns are added unconditionally, so with no selection or an unknown kind the grid
        // binds to an empty table rather than to null.
        DataTable dt = new DataTable("Properties");
        dt.Columns.Add("Name");
        dt.Columns.Add("Value");

        Telerik.WebControls.RadTreeNode selNode = CatalogTreeView.SelectedNode;

        if (selNode != null)
        {
            Sensor sensor = Sensor.Create(_sensorId);
            // NodeInfo splits the node value into a kind (Defined) and a numeric Id that selects
            // the database row.
            NodeInfo nodeInfo = new NodeInfo(selNode.Value);

            switch (nodeInfo.Defined)
            {
                case "highperf":
                    GetHighperfProperties(dt, nodeInfo.Id, sensor);
                    break;
                case "property":
                    GetPropertyProperties(dt, nodeInfo.Id, sensor);
                    break;
                case "event":
                    GetEventProperties(dt, nodeInfo.Id, sensor);
                    break;
                // Node kinds other than these three, such as category nodes, add no rows.
                default:
                    break;
            }
        }

        PropGrid.DataSource = dt;
    }

    protected void CatalogTreeView_NodeClick(object o, Telerik.WebControls.RadTreeNodeEventArgs e)
    {
        if (CatalogTreeView.SelectedNode != null)
        {
            // Rebind makes the grid raise NeedDataSource again, which reloads the table for the
            // newly selected node.
            PropGrid.Rebind();
        }
    }

    /// <summary>
    /// Adds six rows in a fixed order: counter, variable, description, unit, data type and scale.
    /// Only the first returned row is used, and an empty result adds nothing.
    /// </summary>
    private void GetHighperfProperties(DataTable dt, int id, Sensor sensor)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataset = Sosp.WmiHighPerfSelectById(conn, id);

        if (dataset.Tables[0].Rows.Count > 0)
        {
            DataRow srcRow = dataset.Tables[0].Rows[0];
            string perf = (string)srcRow["perf_name"];

            DataRow row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropCounter");
            row["Value"] = perf;
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropVar");
            row["Value"] = (string)srcRow["perf_var"];
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropDesc");
            // The description is not stored in the row; it is looked up from the counter name
            // through the sensor.
            row["Value"] = sensor.GetCounterDesc(perf);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropUnit");
            row["Value"] = (string)srcRow["perf_unit"];
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropDataType");
            row["Value"] = (string)srcRow["perf_value_type"];
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropScale");
            // The format keeps at least one decimal and at most seven, e.g. 1 becomes "1.0", 0.001
            // stays "0.001" and 0.123456789 rounds to "0.1234568".
            row["Value"] = string.Format("{0:0.0######}", (double)srcRow["perf_scale"]);
            dt.Rows.Add(row);
        }
    }

    /// <summary>
    /// Same pattern as the high-performance lookup, but with four rows; property records supply no
    /// variable or data type.
    /// </summary>
    private void GetPropertyProperties(DataTable dt, int id, Sensor sensor)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataset = Sosp.WmiPropertySelectById(conn, id);

        if (dataset.Tables[0].Rows.Count > 0)
        {
            DataRow srcRow = dataset.Tables[0].Rows[0];
            string property = (string)srcRow["prop_name"];

            DataRow row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropCounter");
            row["Value"] = property;
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropDesc");
            row["Value"] = sensor.GetCounterDesc(property);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropUnit");
            row["Value"] = (string)srcRow["prop_unit"];
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["Name"] = (string)this.GetLocalResourceObject("PropScale");
            row["Value"] = string.Format("{0:0.0######}", (double)srcRow["prop_scale"]);
            dt.Rows.Add(row);
        }
    }

    /// <summary>
    /// Event records yield only two rows, the event name and its description.
    /// </summary>
    private void GetEventProperties(DataTable dt, int id, Sensor sensor)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataset = Sosp.WmiEventSelectById(conn, id);

        if (dataset.Tables[0].Rows.Count > 0)
        {
            DataRow srcRow = dataset.Tables[0].Rows[0];
            string eventName = (string)srcRow["evt_name"];

            DataRow dstRow = dt.NewRow();
            dstRow["Name"] = (string)this.GetLocalResourceObject("PropEvent");
            dstRow["Value"] = eventName;
            dt.Rows.Add(dstRow);

            dstRow = dt.NewRow();
            dstRow["Name"] = (string)this.GetLocalResourceObject("PropDesc");
            // Event descriptions go through the same lookup that counters and properties use.
            dstRow["Value"] = sensor.GetCounterDesc(eventName);
            dt.Rows.Add(dstRow);
        }
    }
}
