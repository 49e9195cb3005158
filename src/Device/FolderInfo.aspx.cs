/*
 * Edits the name of a device-map folder, either creating a new folder under a parent or renaming
 * an existing one. The query-string values "new", "parent" and "id" are read on every request and
 * decide which path runs. On first load the page sets the title and text box, reading the stored
 * name when editing, and disables saving for viewer users. Clicking Apply inserts or updates the
 * row through Sosp on a fresh connection, then records a script call naming the affected id in
 * _onloadFunction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA;
using TORVINIA.WELTENO.DataStore;

public class Device_FolderInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Controls
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Label TitleLabel;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.TextBox FolderTextBox;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.Label ErrorLabel;
    protected Telerik.WebControls.PageView PageView1;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected Help_HelpButtonControl HelpButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    #endregion

    #region Property
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    #endregion

    #region Global variable
    protected bool _new;
    protected int _parentId;
    protected int _folderId;
    protected string _onloadFunction;
    #endregion

    #region Init, Load and PreRender
    /// <summary>
    /// This runs in PreInit because ASP.NET accepts a Page.Theme change only up to this stage.
    /// Without a Theme cookie, the configured default theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, System.EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    /// <summary>
    /// These fields are filled before any postback event handler runs, so ApplyButton_Click sees
    /// the same mode and ids as the first request.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Only the exact lowercase string "true" selects create mode. Anything else, including a
        // missing parameter, means edit.
        _new = (WebParam.GetStrParamValue("new") == "true");
        _parentId = WebParam.GetIntParamValue("parent");
        _folderId = WebParam.GetIntParamValue("id");

        if (!Page.IsPostBack)
        {
            if (_new)
            {
                this.InitFolderConfig();
            }
            else
            {
                this.LoadFolderConfig();
            }
            this.FolderTextBox.Focus();
            this.InitUiByRole();
        }
    }
    #endregion

    /// <summary>
    /// This is called only on first load. The button's disabled state then carries across postbacks
    /// through view state.
    /// </summary>
    private void InitUiByRole()
    {
        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer)
        {
            this.ApplyButton.Enabled = false;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_new)
        {
            this.CreateFolderConfig();
        }
        else
        {
            this.UpdateFolderConfig();
        }
    }


    protected void InitFolderConfig()
    {
        this.TitleLabel.Text = (string)GetLocalResourceObject("TitleLabel.New");
    }

    protected void LoadFolderConfig()
    {
        this.TitleLabel.Text = (string)GetLocalResourceObject("TitleLabel.Edit");

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceMapSelectFolderById(conn, _folderId);
        // When no row matches the id, the title stays at the plain edit text and the text box
        // stays empty.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            this.FolderTextBox.Text = (string)dr["display_name"];
            // The name is HTML-encoded because Label text is written into the page as raw markup,
            // while the text box encodes its own value. For example, a folder named "Hall A" gives
            // the edit title followed by "(Hall A)".
            this.TitleLabel.Text = string.Format("{0} ({1})"
                , this.TitleLabel.Text, HttpUtility.HtmlEncode((string)dr["display_name"]));
        }
    }

    protected void CreateFolderConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        int newId = 0;
        // The finally block closes the connection even when the insert throws.
        try
        {
            conn.Open();
            Sosp.DeviceMapInsert(conn
                , null //trans
                , -1 //type
                , -1 //idx
                , -1 //parendId
                , _parentId //folderId
                , this.FolderTextBox.Text //name
                , (int)Sosp.DeviceType.Folder
                , out newId);

            this.FolderTextBox.Text = "";
            // For parent 7 this yields "PostProcessForCreate(7)". It is built from the parent id,
            // not from newId.
            this._onloadFunction = "PostProcessForCreate(" + _parentId.ToString() + ")";
        }
        finally
        {
            conn.Close();
        }
    }

    protected void UpdateFolderConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.DeviceMapUpdate(conn, null
                , this._folderId, SqlInt32.Null
                , (SqlString)this.FolderTextBox.Text);

            // For folder 12 this yields "PostProcessForUpdate(12)".
            this._onloadFunction = "PostProcessForUpdate(" + _folderId.ToString() + ")";

            // The title is rebuilt from the resource rather than appended to, so repeated saves
            // show only the latest name.
            TitleLabel.Text = string.Format("{0} ({1})"
                , (string)GetLocalResourceObject("TitleLabel.Edit")
                , HttpUtility.HtmlEncode(this.FolderTextBox.Text));
        }
        finally
        {
            conn.Close();
        }
    }
}
