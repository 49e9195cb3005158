/*
 * Creates or edits a web admin account and the list of devices it may see. On first load it fills
 * the role and user type combo boxes from the database and, in edit mode, fills the fields from
 * the stored row. It also builds the device tree and the list of devices already linked to the
 * user. The role and type choices switch the device tab on or off, and the add and remove buttons
 * move devices between the tree and the list. On OK the account is saved first, then its device
 * links are deleted and rewritten from the list only for a restricted user.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

public partial class Admin_WsUser_UserForm : System.Web.UI.Page
{
    /// <summary>
    /// Recomputed from the request on every load, including postbacks, so OkButton_Click sees the
    /// same mode and id the form was opened with.
    /// </summary>
    protected bool _editMode;
    protected int _waId;

    //設定Theme要在PreInit裡做
    protected void Page_PreInit(object sender, EventArgs e)
    {
        //Theme設定：取得cookies裡的Theme來決定使用的Theme
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // For a new user the id falls back to 0, which is then passed to DeviceSelectByWebAdmin in
        // LoadUserDevice.
        _waId = WebParam.GetIntParamValue("id", 0);
        // Any action other than "new", including none at all, opens the page in edit mode.
        if (WebParam.GetStrParamValue("action") == "new")
        {
            _editMode = false;
        }
        else
        {
            _editMode = true;
        }
        
        // Lists and selections are built only on the first request, so postback handlers read what
        // the user picked instead of a freshly reset form.
        if (!IsPostBack)
        {
            // Both combo boxes must be filled before SelectRole and SelectUserType run, because
            // those search the loaded items by value.
            InitRadComboBoxRole();
            InitRadComboBoxUserType();

            if (_editMode)
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                DataSet ds = Sosp.WebAdminSelectById(conn, _waId);
                // The fields are filled only when exactly one row matches; otherwise they stay
                // empty while the page remains in edit mode.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    TextBoxAccount.Text = (string) row["wa_account"];
                    TextBoxName.Text = (string) row["wa_name"];
                    // Role is applied before user type, so the handler run by SelectUserType
                    // decides last whether Tabs[1] is enabled.
                    SelectRole(((int) row["wr_id"]).ToString());
                    SelectUserType(((int) row["wt_id"]).ToString());
                }

                // In edit mode the account name cannot be changed and the password may be left
                // blank.
                PasswdLabel.Visible = true;
                TextBoxAccount.Enabled = false;
                if (TextBoxAccount.Text == "admin") //Role=WelteNo Administrator的帳號不能修改Role
                {
                    RadComboBoxRole.Enabled = false;
                }
                RequiredFieldValidator1.Enabled = false;
            }
            else
            {
                PasswdLabel.Visible = false;
                TextBoxAccount.Enabled = true;
                // Defaults are chosen by position in the lists, so they depend on the row order
                // returned by the select-all queries; setting SelectedIndex here does not run the
                // change handlers.
                RadComboBoxRole.SelectedIndex = 2;
                RadComboBoxUserType.SelectedIndex = 1;
                // The return value is ignored; OkButton_Click checks CanCreateUser again when
                // saving.
                CheckLicense(true);
            }
            LoadTreeViewForAll();
            LoadUserDevice();
            TextBoxAccount.Focus();
        }
    }

    /// <summary>
    /// canCreate chooses which license property is tested; on failure ErrorLabel is shown and
    /// OkButton disabled, and the method returns false.
    /// </summary>
    private bool CheckLicense(bool canCreate)
    {
        License license = new License();
        bool valid;
        if (canCreate)
            valid = license.CanCreateUser;
        else
            valid = license.IsValidUserLicense;

        if (!valid)
        {
            ErrorLabel.Visible = true;
            OkButton.Enabled = false;
            return false;
        }

        return true;
    }

    private void InitRadComboBoxRole()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.WebAdminRoleSelectAll(conn);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            // Shown as "name (desc)" with wr_id as the value, which SelectRole matches against and
            // OkButton_Click parses back to an int.
            string text = (string) row["wr_name"] + " (" + (string) row["wr_desc"] + ")";
            string value = ((int) row["wr_id"]).ToString();
            RadComboBoxRole.Items.Add(new RadComboBoxItem(text, value));
        }        
    }

    /// <summary>
    /// Selects the first item whose value equals keyValue, then runs the change handler with null
    /// arguments, which it does not read; if nothing matches, the handler still runs on the current
    /// selection.
    /// </summary>
    private void SelectRole(string keyValue)
    {
        foreach (RadComboBoxItem item in RadComboBoxRole.Items)
        {
            if (item.Value == keyValue)
            {
                item.Selected = true;
                break;
            }
        }
        RadComboBoxRole_SelectedIndexChanged(null, null);
    }

    /// <summary>
    /// Works on list positions, not ids: the first role forces the first user type and locks it,
    /// which keeps the device tab off. Any other role unlocks the type and enables the tab unless
    /// the type is at index 0.
    /// </summary>
    protected void RadComboBoxRole_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        if (RadComboBoxRole.SelectedIndex == 0)//"WelteNo Administrator"則將RadComboBoxUserType的值設成和"系統所有者"
        {
            RadComboBoxUserType.SelectedIndex = 0;
            RadComboBoxUserType.Enabled = false;
            RadTabStrip1.Tabs[1].Enabled = false;
        }
        else
        {
            RadComboBoxUserType.Enabled = true;
            if (RadComboBoxUserType.SelectedIndex == 0)
                RadTabStrip1.Tabs[1].Enabled = false;
            else
                RadTabStrip1.Tabs[1].Enabled = true;
        }
    }

    private void InitRadComboBoxUserType()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.WebAdminTypeSelectAll(conn);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            string text = (string) row["wt_name"];
            string value = ((int) row["wt_id"]).ToString();
            RadComboBoxUserType.Items.Add(new RadComboBoxItem(text, value));
        }     
    }

    private void SelectUserType(string keyValue)
    {
        foreach (RadComboBoxItem item in RadComboBoxUserType.Items)
        {
            if (item.Value == keyValue)
            {
                item.Selected = true;
                break;
            }
        }
        RadComboBoxUserType_SelectedIndexChanged(null, null);
    }

    /// <summary>
    /// Unlike the role handler, which enables the tab for any type but index 0, this enables
    /// Tabs[1] only for index 1.
    /// </summary>
    protected void RadComboBoxUserType_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        if (RadComboBoxUserType.SelectedIndex == 1)//"限定顯示"則開啟RadTabStrip1.Tabs[1]：選擇物件
        {
            RadTabStrip1.Tabs[1].Enabled = true;
        }       
        else
        {
            RadTabStrip1.Tabs[1].Enabled = false;
        }
    }


    /// <summary>
    /// Each linked device becomes a node whose value is its d_id string, the same form tree leaves
    /// carry, so DeviceAddButton_Click can spot duplicates by value.
    /// </summary>
    private void LoadUserDevice()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectByWebAdmin(conn, _waId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            RadTreeNode node = new RadTreeNode((string) row["device_name"], ((int) row["d_id"]).ToString());
            node.ImageUrl = "device.gif";
            ListBoxDevice.Nodes.Add(node);
        }   
    }

    /// <summary>
    /// Rows with parent_id -1 are the tops. Each gets a root labeled with the application name and
    /// an empty value, so the add button skips it, and its children are loaded recursively.
    /// </summary>
    private void LoadTreeViewForAll()
    {
        RadTreeViewDevice.Nodes.Clear();
        DataTable dt = GetDeviceMapTable();
	    DataRow[] parentRows = dt.Select("parent_id=-1", "display_name");
        foreach (DataRow parentRow in parentRows)
        {
            string deviceName = GlobalConfig.ApplicationName;
            int deviceId = (int) parentRow["d_id"];
            int deviceType = (int) parentRow["item_type"];
            {
                RadTreeNode root = new RadTreeNode(deviceName);
                root.Value = "";
                root.ImageUrl = "observer.gif";
                RadTreeViewDevice.Nodes.Add(root);
                LoadTreeViewForAll(dt, deviceId, root);
                root.Expanded = true;
            }
       }
    }

    private static DataTable GetDeviceMapTable()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceMapSelectAll(conn);
        DataTable dt = ds.Tables[0];
        // The key is the (parent_id, d_id) pair, so one device can sit under several parents;
        // setting it fails if two rows repeat the same pair.
        dt.PrimaryKey = new DataColumn[] {dt.Columns["parent_id"], dt.Columns["d_id"]};
        return dt;
    }
    
    /// <summary>
    /// Adds the children of parent sorted by item_type descending, then name, and descends only
    /// into folders.
    /// </summary>
    private void LoadTreeViewForAll(DataTable dt, int parent, RadTreeNode parentNode)
    {
        //folder要放在前面
        DataRow[] rows = dt.Select(String.Format("parent_id={0}", parent), "item_type DESC,display_name");
        foreach (DataRow row in rows)
        {
            string name = (string) row["display_name"];
            int deviceId = (int) row["d_id"];
            int deviceType = (int) row["item_type"];
            RadTreeNode node = new RadTreeNode(name);
            // Folders get an empty value, so they are never added to ListBoxDevice even when
            // checked.
            node.Value = GetNodeValue(deviceType, deviceId);
            node.ImageUrl = GetImage(deviceType);
            parentNode.Nodes.Add(node);
            if (deviceType == (int)Sosp.DeviceType.Folder) //device group
            {
                LoadTreeViewForAll(dt, deviceId, node);
            }
        }
    }

    private string GetImage(int deviceType)
    {
        string image = null;
        switch (deviceType)
        {
            case (int)Sosp.DeviceType.Folder: //DEVICE_CATEGORY
                image = "folder.gif";    
                break;
            default:
                image = "device.gif";    
                break;
        }
        return image;
    }

    private string GetNodeValue(int deviceType, int deviceId)
    {
        switch (deviceType)
        {
            case (int)Sosp.DeviceType.Folder: //DEVICE_CATEGORY
                return String.Empty;
            default:
                return deviceId.ToString();
        }
    }
    
    /// <summary>
    /// Builds a tagged value, e.g. 5 gives "root|5|".
    /// </summary>
    private string GetRootNodeValue(int deviceId)
    {
        return "root|" + deviceId + "|";
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        ErrorLabel.Visible = false;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // waId starts as the query id and is replaced through the out argument of WebAdminInsert,
        // so the device rows below attach to the newly created user.
        int waId = _waId;
        int retValue;
        try
        {
            // Parsing happens before Open, and Close in the finally block is harmless if Open was
            // never reached.
            int roleId = Int32.Parse(RadComboBoxRole.SelectedValue);
            int typeId = Int32.Parse(RadComboBoxUserType.SelectedValue);

            conn.Open();
            if (_editMode)
            {
                // A blank password box sends an empty string; otherwise the typed text is
                // encrypted before the update.
                string password = "";
                if (TextBoxPwd.Text.Length > 0)
                    password = TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt(TextBoxPwd.Text);

                Sosp.WebAdminUpdate(conn, waId, TextBoxAccount.Text, password, TextBoxName.Text, roleId, typeId);
            }
            else
            {
                string passwd = TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt(TextBoxPwd.Text);
                License license = new License();
                // If the license refuses, the method returns before device links are touched and
                // without redirecting, so the error stays visible.
                if (license.CanCreateUser)
                    Sosp.WebAdminInsert(conn, TextBoxAccount.Text, passwd, TextBoxName.Text, roleId, typeId, out waId);
                else
                {
                    ErrorLabel.Visible = true;
                    return;
                }
            }
        }
        finally
        {
            conn.Close();
        }

        try
        {
            conn.Open();
            // All links are deleted first, so a user who is no longer restricted ends up with
            // none.
            Sosp.WebAdminDeviceDelete(conn, waId);
            int roleId = Int32.Parse(RadComboBoxRole.SelectedValue);
            int typeId = Int32.Parse(RadComboBoxUserType.SelectedValue);

            // These compare wr_id and wt_id values, not list positions as the handlers do: role 3
            // with type 2 writes one row per listed device, while role 1 writes none.
            if (roleId != 1 && typeId == 2) //不是SonM Administrator並且限定顯示
            {
                foreach (RadTreeNode node in ListBoxDevice.Nodes)
                {
                    // Listed node values are d_id strings from LoadUserDevice or from tree leaves,
                    // so they parse as ints.
                    int deviceId = Int32.Parse(node.Value);
                    Sosp.WebAdminDeviceInsert(conn, waId, deviceId);
                }
            }
        }
        finally
        {
            conn.Close();
        }       

        Response.Redirect("UserList.aspx", true);
    }

    protected void CancelButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserList.aspx", true);
    }

    /// <summary>
    /// Adds each checked node that has a value and is not already listed, then unchecks every
    /// checked node, folders included.
    /// </summary>
    protected void DeviceAddButton_Click(object sender, EventArgs e)
    {
        ArrayList arrNodes = RadTreeViewDevice.CheckedNodes;

        foreach (RadTreeNode node in arrNodes)
        {
            if (node.Value != "")
            {
                RadTreeNode listedNode = ListBoxDevice.Nodes.FindNodeByValue(node.Value);
                if (listedNode == null)
                {
                    RadTreeNode newNode = new RadTreeNode(node.Text, node.Value);
                    newNode.ImageUrl = "device.gif";
                    ListBoxDevice.Nodes.Add(newNode);
                }
            }

            node.Checked  =false;
        }

    }

    /// <summary>
    /// Changes only the on-page list; nothing is stored until OK is clicked.
    /// </summary>
    protected void DeviceDelButton_Click(object sender, EventArgs e)
    {
        if (ListBoxDevice.SelectedNode == null )
            return;

        ListBoxDevice.Nodes.Remove(ListBoxDevice.SelectedNode);
    }
}
