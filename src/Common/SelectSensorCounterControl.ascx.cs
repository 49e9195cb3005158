/*
 * Builds a checkable tree of folders, devices, sensors and, on demand, their counters, and reports
 * which counters were checked. Refresh chooses between the full device-map tree and a flat list of
 * the current user's devices, and both paths add sensor nodes through AddSensorNodes. Sensor nodes
 * start with server-side expansion, so the first expand raises SensorCounterTree_NodeExpand, which
 * fills in the counters. SelectedCounterTable then reads the checked counter nodes back. Every
 * node's Value is a NodeInfo string, which carries the type and id that each step relies on.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using Telerik.WebControls;

public class Common_SelectSensorCounterControl : System.Web.UI.UserControl
{
    protected RadTreeView SensorCounterTree;
    protected RadAjaxPanel RadAjaxPanel1;
    protected System.Web.UI.WebControls.Image Image1;
    protected AjaxLoadingPanel AjaxLoadingPanel1;
    protected bool _disabled;

    #region Profile & Application
    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)base.Context.Profile;
        }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)base.Context.ApplicationInstance;
        }
    }
    #endregion

    protected void Page_PreInit(Object sender, EventArgs e)
    {
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Width and Height pass straight through to the tree, so sizing this control sizes the tree.
    /// </summary>
    public Unit Width
    {
        get
        {
            return SensorCounterTree.Width;
        }
        set
        {
            SensorCounterTree.Width = value;
        }
    }
    public Unit Height
    {
        get
        {
            return SensorCounterTree.Height;
        }
        set
        {
            SensorCounterTree.Height = value;
        }
    }
    public void Refresh()
    {
        WebUser.AdminInfo curUser = WebUser.CurrentUser;
        // Only users of MonitorType.All get the full folder tree; every other user sees just their
        // assigned devices.
        if (curUser.AdminType == WebUser.AdminInfo.MonitorType.All)
            LoadTreeViewForAll();
        else
            LoadTreeViewForOwner();
    }

    public DataTable SelectedCounterTable
    {
        get
        {
            // A new table is built on every read, so callers get a snapshot of the current check
            // state.
            DataTable dt = new DataTable("Counter");
            dt.Columns.Add("counter_type", typeof(string));
            dt.Columns.Add("counter_id", typeof(int));

            ArrayList nodes = SensorCounterTree.CheckedNodes;
            foreach (RadTreeNode node in nodes)
            {
                NodeInfo nodeInfo = new NodeInfo(node.Value);
                // Checked folder, device, sensor and root nodes add no row; with no counter
                // checked the result has both columns and no rows.
                if (nodeInfo.Type == "counter")
                {
                    DataRow dr = dt.NewRow();
                    // Only the text before the first colon of Defined is kept, for example
                    // "cpu:total" gives counter_type "cpu"; text without a colon is kept whole.
                    string[] items = nodeInfo.Defined.Split(':');
                    dr["counter_type"] = items[0];
                    dr["counter_id"] = nodeInfo.Id;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
    }

    public class CounterInfo
    {
        public string CounterType;
        public int CounterId;
    }

    #region Tree View
    /// <summary>
    /// Each top-level row (parent_id -1) becomes a root labelled with the application name rather
    /// than its own display_name, and only a root of folder type gets children and starts expanded.
    /// </summary>
    private void LoadTreeViewForAll()
    {
        SensorCounterTree.Nodes.Clear();
        DataTable dt = GetDeviceMapTable();
        DataRow[] drRows = dt.Select("parent_id=-1", "display_name");
        foreach (DataRow dr in drRows)
        {
            int deviceMapId = (int)dr["d_id"];
            int deviceMapType = (int)dr["item_type"];
            RadTreeNode node = new RadTreeNode(GlobalConfig.ApplicationName);
            node.Value = NodeInfo.GetNodeInfoString("root", deviceMapId);
            node.ImageUrl = "DeviceTree/observer.gif";
            SensorCounterTree.Nodes.Add(node);
            if (deviceMapType == (int)Sosp.DeviceType.Folder)
            {
                LoadTreeViewForAll(dt, deviceMapId, node);
                node.Expanded = true;
            }
        }
    }
    private static DataTable GetDeviceMapTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceMapSelectAll(conn);
        DataTable dt = ds.Tables[0];
        // The table is keyed on the (parent_id, d_id) pair, so setting this key throws if the
        // query returns two rows with the same pair.
        dt.PrimaryKey = new DataColumn[2] { dt.Columns["parent_id"], dt.Columns["d_id"] };
        return dt;
    }

    private void LoadTreeViewForAll(DataTable dt, int parent, RadTreeNode parentNode)
    {
        // Siblings are ordered by item_type from highest to lowest code, then by display_name
        // within each type.
        DataRow[] drRows = dt.Select(string.Format("parent_id={0}", parent), "item_type DESC,display_name");
        foreach (DataRow dr in drRows)
        {
            String text = (string)dr["display_name"];
            int deviceMapId = (int)dr["d_id"];
            int deviceMapType = (int)dr["item_type"];

            RadTreeNode node = new RadTreeNode(text);
            // Any item_type other than 2 gets the device label and icon here.
            node.Value = NodeInfo.GetNodeInfoString((deviceMapType == 2 ? "folder" : "device"), deviceMapId);
            node.ImageUrl = (deviceMapType == 2 ? "DeviceTree/folder.gif" : "DeviceTree/device.gif");
            parentNode.Nodes.Add(node);

            // Folders recurse into their children and devices get sensor children; a row of any
            // other type stays a leaf.
            if (deviceMapType == (int)Sosp.DeviceType.Folder)
                LoadTreeViewForAll(dt, deviceMapId, node);
            else if (deviceMapType == (int)Sosp.DeviceType.Device)
                AddSensorNodes(node, deviceMapId);
        }
    }

    /// <summary>
    /// Runs one query per device. The icon comes from the sensor plugin named in the row and
    /// reflects whether the sensor is monitoring.
    /// </summary>
    private void AddSensorNodes(RadTreeNode deviceNode, int deviceId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.SensorSelectByDevice(conn, deviceId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            int sensorId = (int)dr["s_id"];
            String text = (string)dr["sensor_name"];
            string pluginName = (string)dr["ui_plugin_name"];
            bool monitoring = ((int)dr["monitoring"]) == 1;
            Sensor sensor = Sensor.Create(pluginName);

            RadTreeNode node = new RadTreeNode(text);
            node.Value = NodeInfo.GetNodeInfoString("sensor", sensorId, pluginName);
            node.ImageUrl = "Sensor/" + sensor.GetImage(monitoring);
            deviceNode.Nodes.Add(node);
            // Server-side expansion is what makes the first expand post back to
            // SensorCounterTree_NodeExpand, where counters are loaded.
            node.ExpandMode = ExpandMode.ServerSide;
        }
    }

    private void LoadTreeViewForOwner()
    {
        SensorCounterTree.Nodes.Clear();
        RadTreeNode rootNode = new RadTreeNode(GlobalConfig.ApplicationName);
        // The owner tree always uses root id 1, whatever device map the database holds.
        rootNode.Value = NodeInfo.GetNodeInfoString("root", 1);
        rootNode.ImageUrl = "DeviceTree/observer.gif";
        SensorCounterTree.Nodes.Add(rootNode);
        AddDeviceNodesForOwner(rootNode, 1);
        rootNode.Expanded = true;
    }

    private void AddDeviceNodesForOwner(RadTreeNode parentNode, int parentId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Devices are chosen by the current user's ID, so they all sit directly under the given
        // node with no folders between them.
        DataSet ds = Sosp.DeviceSelectByWebAdmin(conn, WebUser.CurrentUser.ID);
        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                int deviceId = (int)dr["d_id"];
                String text = (string)dr["device_name"];
                string value = NodeInfo.GetNodeInfoString("device", deviceId);
                RadTreeNode node = new RadTreeNode(text, value);
                node.ImageUrl = "DeviceTree/device.gif";
                parentNode.Nodes.Add(node);
                AddSensorNodes(node, deviceId);
            }
        }
    }
    #endregion
    /// <summary>
    /// Only sensor nodes react to expansion; expanding any other node type does nothing here.
    /// </summary>
    protected void SensorCounterTree_NodeExpand(object o, RadTreeNodeEventArgs e)
    {
        RadTreeNode node = e.NodeClicked;
        NodeInfo nodeInfo = new NodeInfo(node.Value);
        if (nodeInfo.Type == "sensor")
        {
            int sensorID = nodeInfo.Id;
            // The sensor is created again from its id, because the node keeps only its NodeInfo
            // string between requests.
            Sensor sensor = Sensor.Create(sensorID);
            sensor.BuildCounterTree(sensorID, node, false, "Sensor/");
            // After the counters are added, expansion switches to the client side, so later
            // expands happen in the browser without posting back and the counters are not built
            // twice.
            node.ExpandMode = ExpandMode.ClientSide;
            node.Expanded = true;
        }
    }
}
