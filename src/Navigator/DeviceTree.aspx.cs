/*
 * Builds the navigator tree of folders, devices and sensors and keeps it in step with the
 * database. On the first request, Page_Load builds either the whole device map under root nodes
 * or, for users limited to their own devices, a flat list of their assigned devices. It then trims
 * the context menus and drag-and-drop by role. Later changes arrive as '|'-separated commands
 * through RadAjaxManager1_AjaxRequest and as drops through TreeView_NodeDrop. Every node's Value
 * carries a type and id that NodeInfo reads back, and FindTreeNode and the handlers use it to
 * locate nodes.
 */
using System;
using TORVINIA.WELTENO.DataStore;
using System.Web.SessionState;

public class Navigator_DeviceTree : System.Web.UI.Page, IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Telerik.WebControls.AjaxLoadingPanel AjaxLoadingPanel1;
    protected Telerik.WebControls.RadTreeView TreeView;
    protected System.Web.UI.WebControls.LinkButton HiddenRefreshAllButton;
    protected System.Web.UI.WebControls.TextBox CallbackParam;
    protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
    protected Telerik.WebControls.RadMenu RootMenu;
    protected Telerik.WebControls.RadMenu FolderMenu;
    protected Telerik.WebControls.RadMenuItem RadMenuItem1;
    protected Telerik.WebControls.RadMenu DeviceMenu;
    protected Telerik.WebControls.RadMenu SensorMenu;
    protected Telerik.WebControls.RadMenu WmiSensorMenu;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// The theme must be set in PreInit; without a Theme cookie the default theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            this.Page.Theme = themeCookie.Value;
        }
    }

    /// <summary>
    /// The tree is built only on the first request; on postbacks it is kept as posted back and
    /// changed only by the handlers below. An AdminType other than All or Own leaves the tree
    /// empty, while the menus are still set up.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            WebUser.AdminInfo loginUser = WebUser.CurrentUser;
            switch (loginUser.AdminType)
            {
            case WebUser.AdminInfo.MonitorType.All:
                LoadTreeViewForAll();
                break;
            case WebUser.AdminInfo.MonitorType.Own:
                LoadTreeViewForOwner();
                break;
            }
            InitUiByRole(loginUser);
        }
    }

    // 全体のデバイスの状態でツリーを構成する
    private void LoadTreeViewForAll()
    {
        // Each top-level row, one with parent_id -1, becomes a root node labelled with the
        // application name rather than its own display name, and rows are taken in display_name
        // order. Only a folder root gets its subtree loaded and expanded; any other top-level row
        // stays a root without children.
        TreeView.Nodes.Clear();
        System.Data.DataTable dt = GetDeviceMapTable();
        System.Data.DataRow[] folders = dt.Select("parent_id=-1", "display_name");

        foreach (System.Data.DataRow row in folders)
        {
            int device_id = (int)row["d_id"];
            int device_type = (int)row["item_type"];
            Telerik.WebControls.RadTreeNode newNode = new Telerik.WebControls.RadTreeNode(GlobalConfig.ApplicationName);
            newNode.Value = GetRootNodeValue(device_id);
            newNode.ImageUrl = "observer.gif";
            TreeView.Nodes.Add(newNode);

            // フォルダの場合は、自動でノードを展開する
            if (device_type == (int)Sosp.DeviceType.Folder)
            {
                LoadTreeViewForAll(dt, device_id, newNode);
                newNode.Expanded = true;
            }
        }
    }

    /// <summary>
    /// Loads the whole device map and gives it a composite primary key of parent_id and d_id, so a
    /// d_id may appear under several parents but only once under each; setting the key throws if
    /// the data breaks that rule.
    /// </summary>
    private static System.Data.DataTable GetDeviceMapTable()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Sosp.DeviceMapSelectAll(conn);
        System.Data.DataTable dtbl = ds.Tables[0];
        System.Data.DataColumn[] keys = new System.Data.DataColumn[2];
        keys[0] = dtbl.Columns["parent_id"];
        keys[1] = dtbl.Columns["d_id"];
        dtbl.PrimaryKey = keys;
        return dtbl;
    }

    /// <summary>
    /// Adds the children of the given parent below parentNode, sorted by item_type descending and
    /// then display_name. Folders recurse into their own children and devices get their sensors;
    /// any other item type becomes a leaf. The recursion relies on the parent_id links forming a
    /// tree.
    /// </summary>
    private void LoadTreeViewForAll(System.Data.DataTable dt, int parent, Telerik.WebControls.RadTreeNode parentNode)
    {
        System.Data.DataRow[] rows = dt.Select(string.Format("parent_id={0}", parent), "item_type DESC,display_name");
        foreach (System.Data.DataRow row in rows)
        {
            string display_name = (string)row["display_name"];
            int device_id = (int)row["d_id"];
            int device_type = (int)row["item_type"];

            Telerik.WebControls.RadTreeNode newNode = new Telerik.WebControls.RadTreeNode(display_name);
            newNode.Value = GetNodeValue(device_type, device_id);
            newNode.ImageUrl = GetImage(device_type);
            parentNode.Nodes.Add(newNode);

            if (device_type == (int)Sosp.DeviceType.Folder)
            {
                LoadTreeViewForAll(dt, device_id, newNode);
            }
            else if (device_type == (int)Sosp.DeviceType.Device)
            {
                AddSensorNodes(newNode, device_id);
            }
        }
    }

    /// <summary>
    /// Runs one sensor query per device. Each sensor node's value holds its id and UI plugin name.
    /// Its icon comes from the plugin's Sensor object, and monitoring counts as on only when the
    /// column equals 1.
    /// </summary>
    private void AddSensorNodes(Telerik.WebControls.RadTreeNode deviceNode, int deviceId)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Sosp.SensorSelectByDevice(conn, deviceId);
        foreach (System.Data.DataRow row in ds.Tables[0].Rows)
        {
            int sensor_id = (int)row["s_id"];
            string sensor_name = (string)row["sensor_name"];
            string ui_plugin_nm = (string) row["ui_plugin_name"];
            bool monitoring = ((int)row["monitoring"] == 1);
            Sensor sensor = Sensor.Create(ui_plugin_nm);
            Telerik.WebControls.RadTreeNode newNode = new Telerik.WebControls.RadTreeNode(sensor_name);
            newNode.Value = GetNodeValue(sensor_id, ui_plugin_nm);
            newNode.ImageUrl = sensor.GetImage(monitoring);
            deviceNode.Nodes.Add(newNode);
        }
    }

    /// <summary>
    /// Folders get folder.gif; every other type value gets device.gif.
    /// </summary>
    private string GetImage(int deviceType)
    {
        if (deviceType == (int)Sosp.DeviceType.Folder)
        {
            return "folder.gif";
        }
        else
        {
            return "device.gif";
        }
    }

    /// <summary>
    /// Any type other than Folder is encoded as "device", so item types beyond these two are
    /// treated as devices.
    /// </summary>
    private string GetNodeValue(int deviceType, int deviceId, string defined)
    {
        return NodeInfo.GetNodeInfoString((deviceType == (int)Sosp.DeviceType.Folder) ? "folder" : "device", deviceId, defined);
    }

    private string GetNodeValue(int deviceType, int deviceId)
    {
        return GetNodeValue(deviceType, deviceId, "");
    }

    /// <summary>
    /// Chosen over the two-int overload by its string parameter; the type is always "sensor", and
    /// the plugin name travels as the extra field.
    /// </summary>
    private string GetNodeValue(int sensorId, string sensorName)
    {
        return NodeInfo.GetNodeInfoString("sensor", sensorId, sensorName);
    }

    /// <summary>
    /// Root values are built directly rather than through NodeInfo: id 1 gives "root|1|".
    /// </summary>
    private string GetRootNodeValue(int deviceId)
    {
        return "root|" + deviceId.ToString() + "|";
    }

    // ログイン者が担当しているデバイスだけでツリーを構成する
    private void LoadTreeViewForOwner()
    {
        // Owner trees have a single root with the fixed id 1 and no folders; the assigned devices
        // sit directly beneath it, expanded.
        TreeView.Nodes.Clear();
        Telerik.WebControls.RadTreeNode newNode = new Telerik.WebControls.RadTreeNode(GlobalConfig.ApplicationName);
        newNode.Value = GetRootNodeValue(1);
        newNode.ImageUrl = "observer.gif";
        TreeView.Nodes.Add(newNode);
        AddDeviceNodesForOwner(newNode, 1);
        newNode.Expanded = true;
    }

    /// <summary>
    /// Devices come from the assignment list for the logged-in user's ID, each followed by its
    /// sensors; no assignments leaves the root empty.
    /// </summary>
    private void AddDeviceNodesForOwner(Telerik.WebControls.RadTreeNode parentNode, int parentId)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Sosp.DeviceSelectByWebAdmin(conn, WebUser.CurrentUser.ID);
        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (System.Data.DataRow row in ds.Tables[0].Rows)
            {
                int device_id = (int)row["d_id"];
                string device_name = (string)row["device_name"];
                string value = GetNodeValue((int)Sosp.DeviceType.Device, device_id);
                Telerik.WebControls.RadTreeNode newNode = new Telerik.WebControls.RadTreeNode(device_name, value);
                newNode.ImageUrl = GetImage((int)Sosp.DeviceType.Device);
                parentNode.Nodes.Add(newNode);
                AddSensorNodes(newNode, device_id);
            }
        }
    }

    /// <summary>
    /// Each step adjusts one menu or the tree for the user's role. DeviceMenu is the only shared
    /// target: InitCreateSensorMenu fills it and InitDeviceMenu trims it by item value.
    /// </summary>
    private void InitUiByRole(WebUser.AdminInfo loginUser)
    {
        InitCreateSensorMenu(loginUser.Role);
        InitRootMenu(loginUser.Role);
        InitFolderMenu(loginUser.Role);
        InitDeviceMenu(loginUser.Role);
        InitSensorMenu(loginUser.Role);
        InitDragAndDrop(loginUser);
    }

    /// <summary>
    /// Admins get one "add sensor" item per available sensor type, inserted at positions 0, 1, 2
    /// and so on, so the list keeps GetSensors order ahead of the existing items. Each value is
    /// "NewSensor_" plus the sensor name, for example "NewSensor_InetPro". Other roles have
    /// Separator1 removed from the device menu instead.
    /// </summary>
    private void InitCreateSensorMenu(WebUser.AdminInfo.AdminRole role)
    {
        if (role == WebUser.AdminInfo.AdminRole.Admin)
        {
            int i = 0;
            System.Data.DataView dvwSensor = Sensor.GetSensors();
            foreach (System.Data.DataRowView drw in dvwSensor)
            {
                Sensor sensor = Sensor.Create((string)drw["name"]);
                Telerik.WebControls.RadMenuItem addSensorMenu = new Telerik.WebControls.RadMenuItem();
                // The AddSensor resource is a format string whose {0} receives the sensor's
                // display name.
                addSensorMenu.Text = string.Format((string)GetLocalResourceObject("AddSensor"), sensor.DisplayName);
                addSensorMenu.Value = "NewSensor_" + sensor.Name;
                addSensorMenu.ImageUrl = "~/Images/DeviceTree/" + sensor.Image;
                DeviceMenu.Items.Insert(i++, addSensorMenu);
            }
        }
        else
        {
            Telerik.WebControls.RadMenuItem separator = DeviceMenu.FindItemByValue("Separator1");
            DeviceMenu.Items.Remove(separator);
        }
    }

    /// <summary>
    /// Removes each named item that exists; names with no matching item are skipped.
    /// </summary>
    private void DeleteMenuItems(Telerik.WebControls.RadMenu menu, string[] delMenuNames)
    {
        foreach (string menuName in delMenuNames)
        {
            Telerik.WebControls.RadMenuItem menu_item = menu.FindItemByValue(menuName);
            if (menu_item != null)
            {
                menu.Items.Remove(menu_item);
            }
        }
    }

    /// <summary>
    /// Leaves matching items visible but disabled; unknown names are skipped.
    /// </summary>
    private void DisableMenuItems(Telerik.WebControls.RadMenu menu, string[] disMenuNames)
    {
        foreach (string menuName in disMenuNames)
        {
            Telerik.WebControls.RadMenuItem menu_item = menu.FindItemByValue(menuName);
            if (menu_item != null)
            {
                menu_item.Enabled = false;
            }
        }
    }

    /// <summary>
    /// For non-admins the root menu loses its create items and separator, and Monitoring stays
    /// visible but disabled.
    /// </summary>
    private void InitRootMenu(WebUser.AdminInfo.AdminRole role)
    {
        // ルートは新規を全部削除
        if (role != WebUser.AdminInfo.AdminRole.Admin)
        {
            DeleteMenuItems(RootMenu, new string[]{"NewFolder","NewDevice","Separator1"});
            if (role != WebUser.AdminInfo.AdminRole.Admin)
            {
                DisableMenuItems(RootMenu, new string[]{"Monitoring"});
            }
        }
    }

    private void InitFolderMenu(WebUser.AdminInfo.AdminRole role)
    {
        // フォルダーは新規とフォルダー削除を削除
        if (role != WebUser.AdminInfo.AdminRole.Admin)
        {
            DeleteMenuItems(FolderMenu, new string[]{"NewFolder","NewDevice","DeleteFolder","Separator1"});
            if (role != WebUser.AdminInfo.AdminRole.Admin)
            {
                DisableMenuItems(FolderMenu, new string[]{"Monitoring"});
            }
        }
    }

    private void InitDeviceMenu(WebUser.AdminInfo.AdminRole role)
    {
        // デバイスはデバイス削除を削除
        if (role != WebUser.AdminInfo.AdminRole.Admin)
        {
            DeleteMenuItems(DeviceMenu, new string[] { "DeleteDevice", "Separator2" });
            if (role != WebUser.AdminInfo.AdminRole.Admin)
            {
                DisableMenuItems(DeviceMenu, new string[] { "Monitoring" });
            }
        }
    }

    private void InitSensorMenu(WebUser.AdminInfo.AdminRole role)
    {
        // Non-admins lose the delete item and its separator on both the ordinary and the WMI
        // sensor menus; monitoring items are not touched here.
        if (role != WebUser.AdminInfo.AdminRole.Admin)
        {
            DeleteMenuItems(SensorMenu, new string[] { "Separator1", "DeleteSensor" });
            DeleteMenuItems(WmiSensorMenu, new string[] { "Separator1", "DeleteSensor" });
        }
    }

    /// <summary>
    /// Dragging is on only for an Admin who sees all devices, the same condition TreeView_NodeDrop
    /// checks before moving anything.
    /// </summary>
    private void InitDragAndDrop(WebUser.AdminInfo loginUser)
    {
        if (loginUser.Role == WebUser.AdminInfo.AdminRole.Admin &&
            loginUser.AdminType == WebUser.AdminInfo.MonitorType.All)
        {
            TreeView.DragAndDrop = true;
        }
        else
        {
            TreeView.DragAndDrop = false;
        }
    }

    /// <summary>
    /// Unlike Page_Load, every AdminType other than All gets the owner view here.
    /// </summary>
    private void RefreshAll()
    {
        if (WebUser.CurrentUser.AdminType == WebUser.AdminInfo.MonitorType.All)
        {
            LoadTreeViewForAll();
        }
        else
        {
            LoadTreeViewForOwner();
        }
    }

    /// <summary>
    /// Clears the node's children and rebuilds them from a fresh copy of the device map, expanding
    /// the node afterwards. The label is updated only when exactly one row has that d_id, because
    /// the composite key lets a d_id occur more than once.
    /// </summary>
    private void RefreshSubTree(Telerik.WebControls.RadTreeNode parentNode)
    {
        parentNode.Nodes.Clear();

        NodeInfo info = new NodeInfo(parentNode.Value);
        System.Data.DataTable dt = GetDeviceMapTable();
        System.Data.DataRow[] rows = dt.Select(string.Format("d_id={0}", info.Id));
        if (rows.GetLength(0) == 1)
        {
            parentNode.Text = (string)rows[0]["display_name"];
        }
        LoadTreeViewForAll(dt, info.Id, parentNode);
        parentNode.Expanded = true;
    }

    /// <summary>
    /// Updates only the label of the matching folder node and leaves its children as they are. A
    /// folder missing from the tree, or a row count other than one, changes nothing.
    /// </summary>
    private void RefreshFolder(int folderId)
    {
        Telerik.WebControls.RadTreeNode node = FindTreeNode("folder", folderId);
        if (node != null)
        {
            System.Data.DataTable dt = GetDeviceMapTable();
            System.Data.DataRow[] rows = dt.Select(string.Format("d_id={0}", folderId));
            if (rows.GetLength(0) == 1)
            {
                node.Text = (string)rows[0]["display_name"];
            }
        }
    }

    /// <summary>
    /// A matching folder node is rebuilt in place. When no folder node matches, a root with the
    /// same id triggers a full rebuild; failing that, the selected node is rebuilt as a subtree.
    /// </summary>
    private void RefreshFolderWithChild(int folderId)
    {
        Telerik.WebControls.RadTreeNode node = FindTreeNode("folder", folderId);
        if (node == null)
        {
            node = FindTreeNode("root", folderId);
            if (node != null)
            {
                RefreshAll();
            }
            else
            {
                // 専用のフォルダーを監視している場合、ルートから監視できないので
                // カレントノードをルートとしてTreeを再構成する
                if (TreeView.SelectedNode != null)
                {
                    RefreshSubTree(TreeView.SelectedNode);
                }
            }
        }
        else
        {
            RefreshSubTree(node);
        }
    }

    /// <summary>
    /// Like RefreshFolder, but for a device node; only its label changes.
    /// </summary>
    private void RefreshDevice(int deviceId)
    {
        Telerik.WebControls.RadTreeNode node = FindTreeNode("device", deviceId);
        if (node != null)
        {
            System.Data.DataTable dt = GetDeviceMapTable();
            System.Data.DataRow[] rows = dt.Select(string.Format("d_id={0}", deviceId));
            if (rows.GetLength(0) == 1)
            {
                node.Text = (string)rows[0]["display_name"];
            }
        }
    }

    /// <summary>
    /// Same fallbacks as RefreshFolderWithChild; a found device gets its label reloaded and its
    /// sensor list rebuilt.
    /// </summary>
    private void RefreshDeviceWithChild(int deviceId)
    {
        Telerik.WebControls.RadTreeNode node = FindTreeNode("device", deviceId);
        if (node == null)
        {
            node = FindTreeNode("root", deviceId);
            if (node != null)
            {
                RefreshAll();
            }
            else
            {
                // 専用のフォルダーを監視している場合、ルートから監視できないので
                // カレントノードをルートとしてTreeを再構成する
                if (TreeView.SelectedNode != null)
                {
                    RefreshSubTree(TreeView.SelectedNode);
                }
            }
        }
        else
        {
            RefreshDevice(deviceId);
            RefreshSensor(node, deviceId);
        }
    }

    /// <summary>
    /// Replaces the device node's sensor children with a fresh list and expands the node.
    /// </summary>
    private void RefreshSensor(Telerik.WebControls.RadTreeNode deviceNode, int deviceId)
    {
        deviceNode.Nodes.Clear();
        AddSensorNodes(deviceNode, deviceId);
        deviceNode.Expanded = true;
    }

    /// <summary>
    /// Refreshes the label and icon of one sensor node from the database, so a changed name or
    /// monitoring flag shows up. Nothing changes unless the node exists and exactly one row comes
    /// back.
    /// </summary>
    private void RefreshSensor(int sensorId)
    {
        Telerik.WebControls.RadTreeNode node = FindTreeNode("sensor", sensorId);
        if (node != null)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
            System.Data.DataSet ds = Sosp.SensorSelectById(conn, sensorId);
            if (ds.Tables[0].Rows.Count == 1)
            {
                System.Data.DataRow row = ds.Tables[0].Rows[0];
                node.Text = (string)row["sensor_name"];
                string plugin_name = (string)row["ui_plugin_name"];
                bool monitoring = ((int)row["monitoring"] == 1);
                Sensor sensor = Sensor.Create(plugin_name);
                node.ImageUrl = sensor.GetImage(monitoring);
            }
        }
    }

    /// <summary>
    /// Scans every node in the tree and returns the first whose value decodes to the given type and
    /// id. Id 0 returns null without a scan.
    /// </summary>
    private Telerik.WebControls.RadTreeNode FindTreeNode(string nodeType, int nodeId)
    {
        if (nodeId == 0)
        {
            return null;
        }
        foreach (Telerik.WebControls.RadTreeNode obj in TreeView.GetAllNodes())
        {
            NodeInfo info = new NodeInfo(obj.Value);
            if (info.Type == nodeType && info.Id == nodeId)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Deletes the selected node's subtree from the database, removes it from the tree and selects
    /// its former parent. The notification is written after the connection closes, so it is skipped
    /// if the deletion throws. A folder gives FolderDelete and anything else gives DeviceDelete.
    /// </summary>
    private void DeleteDevice()
    {
        Telerik.WebControls.RadTreeNode selNode = TreeView.SelectedNode;
        if (selNode == null)
        {
            return;
        }
        NodeInfo info = new NodeInfo(selNode.Value);
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            DeleteDevice(conn, selNode);
            Telerik.WebControls.RadTreeNode parentNode = selNode.Parent;
            selNode.Remove();
            if (parentNode != null)
            {
                parentNode.Selected = true;
            }
        }
        finally
        {
            conn.Close();
        }
        Sosp.StaNotifyInsert(conn, (info.Type == "folder") ? Sosp.NotifyCode.FolderDelete : Sosp.NotifyCode.DeviceDelete, info.Id, WebUser.CurrentUser.Account);
    }

    /// <summary>
    /// Deletes depth-first, children before the node itself. Example: folder F holding device D
    /// with sensor S is deleted in the order S, D, F. Sensors go through DeleteSensor, which uses
    /// its own connection and writes its own notification; folders and devices are removed from the
    /// device map through the given connection.
    /// </summary>
    protected void DeleteDevice(System.Data.SqlClient.SqlConnection conn, Telerik.WebControls.RadTreeNode delNode)
    {
        foreach (Telerik.WebControls.RadTreeNode node in delNode.Nodes)
        {
            DeleteDevice(conn, node);
        }

        NodeInfo info = new NodeInfo(delNode.Value);
        if(info.Type == "sensor")
        {
            DeleteSensor(info.Id);
        }
        else
        {
            Sosp.DeviceMapDeleteById(conn, info.Id);
        }
    }

    /// <summary>
    /// Id 0 is ignored, and the notification follows only a deletion that did not throw.
    /// </summary>
    protected void DeleteSensor(int sensorId)
    {
        if (sensorId == 0)
        {
            return;
        }
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.SensorDeleteById(conn, null, sensorId);
        }
        finally
        {
            conn.Close();
        }

        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorDelete, sensorId, WebUser.CurrentUser.Account);
    }

    /// <summary>
    /// Removes the selected sensor from the database and the tree, then selects its parent and
    /// writes a SensorDelete notification.
    /// </summary>
    protected void DeleteSensor()
    {
        Telerik.WebControls.RadTreeNode selNode = TreeView.SelectedNode;
        if (selNode == null)
        {
            return;
        }
        NodeInfo info = new NodeInfo(selNode.Value);
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.SensorDeleteById(conn, null, info.Id);
            Telerik.WebControls.RadTreeNode parentNode = selNode.Parent;
            selNode.Remove();
            if (parentNode != null)
            {
                parentNode.Selected = true;
            }
        }
        finally
        {
            conn.Close();
        }
        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.SensorDelete, info.Id, WebUser.CurrentUser.Account);
    }

    /// <summary>
    /// The node must exist in the tree, because its children decide which devices change. After the
    /// update, a folder or device is refreshed with its children, and any other type rebuilds the
    /// whole tree.
    /// </summary>
    private void UpdateMonitorFlag(string nodeType, int nodeId, int monitoring)
    {
        Telerik.WebControls.RadTreeNode node;

        if (nodeType == "root")
        {
            node = FindTreeNode("root", nodeId);
            if (node == null)
            {
                return;
            }
        }
        else
        {
            node = FindTreeNode(nodeType, nodeId);
            if (node == null)
            {
                return;
            }
        }
        UpdateMonitorFlagDeviceRange(node, monitoring);
        if (nodeType == "folder")
        {
            RefreshFolderWithChild(nodeId);
        }
        else if (nodeType == "device")
        {
            RefreshDeviceWithChild(nodeId);
        }
        else // root
        {
            RefreshAll();
        }
    }

    /// <summary>
    /// Collects the device ids to change: a device node gives its own id, and a folder or root
    /// gives every device below it. An empty list does nothing; otherwise the flag is written for
    /// all ids in one call, and then each id gets a notification.
    /// </summary>
    private void UpdateMonitorFlagDeviceRange(Telerik.WebControls.RadTreeNode node, int monitoring)
    {
        string partId = "";
        NodeInfo info = new NodeInfo(node.Value);
        if (info.Type == "device")
        {
            partId += info.Id;
        }
        else
        {
            partId = GetChildNodeIds(node);
        }
        if (partId == "")
        {
            return;
        }
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.UpdateMonitorFlagDeviceRange(conn, null, partId, monitoring);
            // To Server への通知
            NotifyToServer(partId, monitoring);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Example: "4,7" writes two DeviceModify notifications, for devices 4 and 7, each through a
    /// new connection.
    /// </summary>
    private void NotifyToServer(string partId, int monitoring)
    {
        string[] ids = partId.Split(new char[]{','});
        foreach (string id in ids)
        {
            int node_id = int.Parse(id);
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
            Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.DeviceModify, node_id, WebUser.CurrentUser.Account);
        }
    }

    // 配下のデバイスのIDをカンマ区切りで返す
    private string GetChildNodeIds(Telerik.WebControls.RadTreeNode node)
    {
        // Walks the node's subtree in tree order, skipping sensors, and counts only nodes
        // currently in the tree. A comma is added only between non-empty parts, so empty folders
        // leave no stray commas. Example: a root with device 3, an empty folder and a folder
        // holding devices 5 and 6 gives "3,5,6".
        string partId = "";
        Telerik.WebControls.RadTreeNodeCollection children = node.Nodes;
        if (children == null)
        {
            return partId;
        }
        foreach (Telerik.WebControls.RadTreeNode child in children)
        {
            NodeInfo info = new NodeInfo(child.Value);
            if (info.Type == "folder")
            {
                string area = GetChildNodeIds(child);
                if (partId != "" && area != "")
                {
                    partId += ",";
                }
                partId += area;
                continue;
            }
            if (info.Type == "sensor")
            {
                continue;
            }
            if (partId != "")
            {
                partId += ",";
            }
            partId += info.Id;

        }

        return partId;
    }

    /// <summary>
    /// The argument is a command followed by '|'-separated values; for example,
    /// "UpdateMonitorFlagOn|folder|12" sets monitoring on for folder 12. Refresh commands run for
    /// every role. The rest run only for Admins and are otherwise ignored, as are unknown commands.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.WebControls.AjaxRequestEventArgs e)
    {
        string[] param = e.Argument.Split(new char[] { '|' });
        // Adding, deleting and switching monitoring are the Admin role's, as the menus offer them
        bool isAdmin = WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Admin;
        switch (param[0])
        {
        case "RefreshAll":
            RefreshAll();
            break;
        case "RefreshFolder":
            RefreshFolder(int.Parse(param[1]));
            break;
        case "RefreshFolderWithChild":
            RefreshFolderWithChild(int.Parse(param[1]));
            break;
        case "RefreshDevice":
            RefreshDevice(int.Parse(param[1]));
            break;
        case "RefreshDeviceWithChild":
            RefreshDeviceWithChild(int.Parse(param[1]));
            break;
        case "DeleteDevice":
            if (isAdmin)
            {
                DeleteDevice();
            }
            break;
        case "DeleteSensor":
            if (isAdmin)
            {
                DeleteSensor();
            }
            break;
        case "RefreshSensor":
            RefreshSensor(int.Parse(param[1]));
            break;
        case "InetPro":
        case "Windows":
        case "Linux":
        case "ManagedSwitch":
            if (isAdmin)
            {
                // The whole argument is passed on, so "InetPro" creates an InetPro sensor.
                CreateNewSensor(e.Argument);
            }
            break;
        case "UpdateMonitorFlagOn":
            if (isAdmin)
            {
                UpdateMonitorFlag(param[1], int.Parse(param[2]), 1);
            }
            break;
        case "UpdateMonitorFlagOff":
            if (isAdmin)
            {
                UpdateMonitorFlag(param[1], int.Parse(param[2]), 0);
            }
            break;
        }
    }

    /// <summary>
    /// Moves a folder or device under a root or folder once the role and CanBeDropped checks pass.
    /// The node is moved in the tree first, and then its parent is rewritten in the device map with
    /// SqlString.Null as the last argument. The destination is expanded even when the drop is
    /// refused.
    /// </summary>
    protected void TreeView_NodeDrop(Object o, Telerik.WebControls.RadTreeNodeEventArgs e)
    {
        Telerik.WebControls.RadTreeNode sourceNode = e.SourceDragNode;
        Telerik.WebControls.RadTreeNode destNode   = e.DestDragNode;
        NodeInfo sourceInfo = new NodeInfo(sourceNode.Value);
        NodeInfo destInfo = new NodeInfo(destNode.Value);
        WebUser.AdminInfo loginUser = WebUser.CurrentUser;
        
        // Only an Admin of all devices may drag, as InitDragAndDrop allows
        if(loginUser.Role == WebUser.AdminInfo.AdminRole.Admin &&
           loginUser.AdminType == WebUser.AdminInfo.MonitorType.All &&
           CanBeDropped(sourceNode, destNode))
        {
            if(destInfo.Type == "root" || destInfo.Type == "folder")
            {
                if(sourceInfo.Type == "folder" || sourceInfo.Type == "device")
                {
                    Telerik.WebControls.RadTreeNodeCollection sourceParentNodeCollection;
                    // A top-level node has no parent, so it is removed from the tree's own
                    // collection.
                    if(sourceNode.Parent != null)
                    {
                        sourceParentNodeCollection = sourceNode.Parent.Nodes;
                    }
                    else
                    {
                        sourceParentNodeCollection = sourceNode.TreeView.Nodes;
                    }
                    // ドラッグ元から削除
                    sourceParentNodeCollection.Remove(sourceNode);
                    // ドロップ先に追加
                    destNode.Nodes.Add(sourceNode);
                    // 更新
                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
                    try
                    {
                        conn.Open();
                        Sosp.DeviceMapUpdate(conn, null, sourceInfo.Id, destInfo.Id, System.Data.SqlTypes.SqlString.Null);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }
        destNode.Expanded = true;
    }

    /// <summary>
    /// Refuses a drop onto the current parent, which would change nothing, and onto the source
    /// itself or any of its descendants, which would create a cycle. Example: dragging A onto C in
    /// A/B/C walks C, B, A and stops at A.
    /// </summary>
    private bool CanBeDropped(Telerik.WebControls.RadTreeNode sourceNode, Telerik.WebControls.RadTreeNode destNode)
    {
        // ドラッグしたノードが ドロップしたノードにそのまま移動している場合も昇順にチェックしていく
        if(sourceNode.Parent == destNode)
        {
            return false;
        }
        while (destNode != null)
        {
            if (sourceNode == destNode)
            {
                return false;
            }
            destNode = destNode.Parent;
        }
        return true;
    }

    /// <summary>
    /// Requires a selected node, whose id serves as the device id for the new sensor. If the
    /// license allows the type, the sensor's initial config is saved, the device's sensors are
    /// reloaded and the new id goes to CallbackParam for the client. Otherwise CallbackParam gets
    /// "no_sensor".
    /// </summary>
    private void CreateNewSensor(string sensorName)
    {
        Telerik.WebControls.RadTreeNode selNode = TreeView.SelectedNode;
        if (selNode == null)
        {
            return;
        }

        License lic = new License();
        if (lic.CanCreateSensor(sensorName))
        {
            NodeInfo info = new NodeInfo(selNode.Value);
            Sensor sensor = Sensor.Create(sensorName);
            int sensorId = sensor.SaveInitialConfig(info.Id);
            RefreshSensor(selNode, info.Id);
            CallbackParam.Text = sensorId.ToString();
        }
        else
        {
            CallbackParam.Text = "no_sensor";
        }
    }
}
