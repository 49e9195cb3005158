/// <summary>
/// Builds a checkable tree of sensors grouped under devices, loaded from the database, and returns
/// the checked sensors as a DataTable. Refresh clears and rebuilds the tree: users who monitor
/// everything get the nested folder map, and others get a flat list of the devices tied to their
/// admin id. SensorMask, SensorId and Disabled are only read while Refresh builds the tree, so they
/// must be set before it is called. Each sensor leaf's Value packs "s_id|device name|device id",
/// which GetSensorTable and SelectSensors split apart. Devices and folders that end up with no
/// sensors beneath them are removed.
/// </summary>
public class Common_SelectSensorControl : System.Web.UI.UserControl
{
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Users with MonitorType.All see the full folder map; others only devices tied to their admin
    /// id.
    /// </summary>
    private bool IsMonitorAll
    {
        get
        {
            return WebUser.CurrentUser.AdminType == WebUser.AdminInfo.MonitorType.All;
        }
    }

    public System.Web.UI.WebControls.Unit Width
    {
        get
        {
            return SensorTree.Width;
        }
        set
        {
            SensorTree.Width = value;
        }
    }

    public System.Web.UI.WebControls.Unit Height
    {
        get
        {
            return SensorTree.Height;
        }
        set
        {
            SensorTree.Height = value;
        }
    }

    /// <summary>
    /// Gets or sets the sensor mask.
    /// </summary>
    /// <value>The sensor mask.</value>
    public string SensorMask
    {
        get
        {
            return _sensorMask;
        }
        set
        {
            _sensorMask = value;
        }
    }

    /// <summary>
    /// Write-only filter. The default of 0 shows every sensor that passes the mask. A positive id
    /// keeps only that sensor, checks it, and expands the devices and folders that contain it.
    /// </summary>
    public int SensorId
    {
        set
        {
            _sensorId = value;
        }
    }

    /// <summary>
    /// Read only by Refresh, so a change shows up on the next rebuild.
    /// </summary>
    public bool Disabled
    {
        set
        {
            _disabled = value;
        }
    }

    public bool CheckBoxes
    {
        get
        {
            return SensorTree.CheckBoxes;
        }
        set
        {
            SensorTree.CheckBoxes = value;
        }
    }
    /// <summary>
    /// Reads the tree's checked nodes. A leaf value of "12|Pump A|3" with text "Temp" gives the row
    /// s_id 12, device_name "Pump A", device_id 3 and sensor_name "Temp".
    /// </summary>
    public System.Data.DataTable GetSensorTable()
    {
        System.Data.DataTable sensorTable = new System.Data.DataTable("Sensor");
        sensorTable.Columns.Add("s_id", typeof(int));
        sensorTable.Columns.Add("device_name", typeof(string));
        sensorTable.Columns.Add("device_id", typeof(int));
        sensorTable.Columns.Add("sensor_name", typeof(string));
        // Keyed on s_id: a sensor checked in two places (its device under two folders) is added once.
        sensorTable.PrimaryKey = new System.Data.DataColumn[] { sensorTable.Columns["s_id"] };

        System.Collections.ArrayList checkedNodes = SensorTree.CheckedNodes;

        foreach (Telerik.WebControls.RadTreeNode checkedNode in checkedNodes)
        {
            // Only sensor leaves are built with a value. The root, folder and device nodes have
            // none and are skipped even when checked.
            if (checkedNode.Value != "")
            {
                string[] values = checkedNode.Value.Split('|');
                if (sensorTable.Rows.Find(int.Parse(values[0])) != null)
                {
                    continue;
                }
                System.Data.DataRow newRow = sensorTable.NewRow();
                newRow["s_id"] = int.Parse(values[0]);
                newRow["device_name"] = values[1];
                newRow["device_id"] = int.Parse(values[2]);
                newRow["sensor_name"] = checkedNode.Text;
                sensorTable.Rows.Add(newRow);
            }
        }
        return sensorTable;
    }
    /// <summary>
    /// Rebuilds the tree from scratch, so any checks the user made are lost. Call SelectSensors
    /// afterwards to restore checks.
    /// </summary>
    public void Refresh()
    {
        SensorTree.Nodes.Clear();

        if (IsMonitorAll)
        {
            GenerateTreeViewForAll();
        }
        else
        {
            GenerateTreeViewForOwner();
        }

        // Enabled is set on both branches, so a tree disabled by an earlier Refresh becomes usable
        // again once Disabled is false.
        if (_disabled)
        {
            SensorTree.Enabled = false;
        }
        else
        {
            SensorTree.Enabled = true;
        }
    }

    /// <summary>
    /// Only adds checks and never unchecks a node. Ids are compared as exact strings, so "05" does
    /// not match the sensor with id 5.
    /// </summary>
    public void SelectSensors(string sensorIds)
    {
        System.Collections.ArrayList nodes = SensorTree.GetAllNodes();

        foreach (Telerik.WebControls.RadTreeNode node in nodes)
        {
            if (node.Value != "")
            {
                string[] values = node.Value.Split('|');
                // sensorIds is the caller's ';'-separated list ("5;7;"): only ids in it are checked.
                if (System.Array.IndexOf(sensorIds.Split(';'), values[0]) >= 0)
                {
                    node.Checked = true;
                    // Expands every ancestor of a newly checked sensor so that it is visible in
                    // the tree.
                    ExpandParentNode(node);
                }
            }
        }
    }

    /// <summary>
    /// Walks up the tree recursively and stops at the root, whose Parent is null.
    /// </summary>
    protected void ExpandParentNode(Telerik.WebControls.RadTreeNode Node)
    {
        Telerik.WebControls.RadTreeNode pNode = Node.Parent;
        if (pNode != null)
        {
            pNode.Expanded = true;
            ExpandParentNode(pNode);
        }
    }

    /// <summary>
    /// Nodes for the full folder map are placed under a single root labelled with the application
    /// name.
    /// </summary>
    private void GenerateTreeViewForAll()
    {
        System.Data.DataTable dt = GetDeviceMapTable();

        Telerik.WebControls.RadTreeNode rootNode = new Telerik.WebControls.RadTreeNode(GlobalConfig.ApplicationName);
        rootNode.ImageUrl = "observer.gif";
        this.SensorTree.Nodes.Add(rootNode);

        // Map rows whose parent_id is 1 form the top level beneath the root.
        AddChildNodes(dt, rootNode, 1);

        rootNode.Expanded = true;
    }

    private void GenerateTreeViewForOwner()
    {
        Telerik.WebControls.RadTreeNode rootNode = new Telerik.WebControls.RadTreeNode(GlobalConfig.ApplicationName);
        rootNode.ImageUrl = "observer.gif";
        this.SensorTree.Nodes.Add(rootNode);

        AddDeviceNodes(rootNode, 1);

        rootNode.Expanded = true;
    }

    /// <summary>
    /// The key pairs parent_id with d_id, so the same d_id can appear under several parents without
    /// a key clash.
    /// </summary>
    private static System.Data.DataTable GetDeviceMapTable()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceMapSelectAll(conn);
        System.Data.DataTable dt = ds.Tables[0];
        dt.PrimaryKey = new System.Data.DataColumn[] { dt.Columns["parent_id"], dt.Columns["d_id"] };
        return dt;
    }

    /// <summary>
    /// Adds nodes depth-first. Each folder is filled completely before its own empty check runs.
    /// </summary>
    private void AddChildNodes(System.Data.DataTable dt, Telerik.WebControls.RadTreeNode parentNode, int parentId)
    {
        // Rows with parent_id equal to the given id are children; item_type DESC puts folders (2)
        // before devices (1), then sorts by display name.
        System.Data.DataRow[] rows = dt.Select(string.Format("parent_id={0}", parentId), "item_type DESC,display_name");

        foreach (System.Data.DataRow dr in rows)
        {
            int id = (int)dr["d_id"];
            int type = (int)dr["item_type"];
            string name = (string)dr["display_name"];

            // Device rows get sensor leaves. Every other item type is treated as a folder and
            // recursed into.
            if (type == (int)TORVINIA.WELTENO.DataStore.Sosp.DeviceType.Device) //Device
            {
                Telerik.WebControls.RadTreeNode node = new Telerik.WebControls.RadTreeNode(name);
                node.ImageUrl = "device.gif";
                parentNode.Nodes.Add(node);
                AddSensorNodes(node, id);

                // A device is removed when the mask or the SensorId filter left it with no
                // sensors.
                if (node.Nodes.Count == 0)
                {
                    node.Remove();
                }
                else if (this._sensorId > 0)
                {
                    node.Expanded = true;
                }
            }
            else //Folder
            {
                Telerik.WebControls.RadTreeNode node = new Telerik.WebControls.RadTreeNode(name);
                node.ImageUrl = "folder.gif";
                parentNode.Nodes.Add(node);
                AddChildNodes(dt, node, id);

                // A folder survives only if some descendant device kept at least one sensor. This
                // pruning runs all the way up the tree.
                if (node.Nodes.Count == 0)
                {
                    node.Remove();
                }
                else if (this._sensorId > 0)
                {
                    node.Expanded = true;
                }
            }
        }
    }

    /// <summary>
    /// Queries this device's sensors and adds a leaf for each one that passes both filters. The
    /// mask passes everything when it is "*", and otherwise only sensors whose ui_plugin_name
    /// matches it exactly.
    /// </summary>
    private void AddSensorNodes(Telerik.WebControls.RadTreeNode deviceNode, int deviceId)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.SensorSelectByDevice(conn, deviceId);

        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
        {
            int id = (int)dr["s_id"];
            string name = (string)dr["sensor_name"];
            string pluginName = (string)dr["ui_plugin_name"];

            if (this._sensorMask == "*" || this._sensorMask == pluginName)
            {
                // Passes every sensor when SensorId is 0, and only the matching id when SensorId
                // is positive.
                if ((this._sensorId > 0 && id == this._sensorId) || this._sensorId == 0)
                {
                    // The device name is copied from the parent node's text, so GetSensorTable can
                    // report it without another query.
                    string value = id.ToString() + "|" + deviceNode.Text + "|" + deviceId.ToString();
                    // The sensor instance is created from the plugin name and used here only to
                    // pick the leaf's icon.
                    Sensor sensor = Sensor.Create(pluginName);
                    Telerik.WebControls.RadTreeNode node = new Telerik.WebControls.RadTreeNode(name, value);
                    node.ImageUrl = sensor.GetImage(true);
                    deviceNode.Nodes.Add(node);

                    // Pre-checks the requested sensor, so GetSensorTable returns it without any
                    // user action.
                    if (id == this._sensorId)
                    {
                        node.Checked = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flat view: the current user's devices go directly under the root with no folders. The
    /// parentId argument is not read.
    /// </summary>
    private void AddDeviceNodes(Telerik.WebControls.RadTreeNode parentNode, int parentId)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.DeviceSelectByWebAdmin(conn, WebUser.CurrentUser.ID);

        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
        {
            int id = (int)dr["d_id"];
            string name = (string)dr["device_name"];
            Telerik.WebControls.RadTreeNode node = new Telerik.WebControls.RadTreeNode(name);
            node.ImageUrl = "device.gif";
            parentNode.Nodes.Add(node);
            AddSensorNodes(node, id);

            // Same pruning and expansion rules as for devices in the folder map.
            if (node.Nodes.Count == 0)
            {
                node.Remove();
            }
            else if (this._sensorId > 0)
            {
                node.Expanded = true;
            }
        }
    }
    /// <summary>
    /// "*" is the wildcard that AddSensorNodes treats as "every plugin".
    /// </summary>
    protected string _sensorMask = "*";
    protected Telerik.WebControls.RadTreeView SensorTree;
    protected int _sensorId;
    protected bool _disabled;
}
