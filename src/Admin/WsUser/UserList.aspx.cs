/*
 * Lists web-admin accounts in a RadGrid and lets the user delete them. The grid gets its rows from
 * NeedDataSource, which reads the "WebAdmin" table, and each delete command removes the record
 * whose id sits in that row's wa_id cell. While rows bind, the delete button is hidden on the row
 * whose account is "admin". A theme named by the "Theme" cookie is applied before init.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.WebControls;

public class Admin_WsUser_UserList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Controls

    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected RadGrid RadGrid1;
    protected Button AddButton;
    protected Help_HelpButtonControl HelpButton;
    protected HtmlForm form1;

    #endregion

    #region Properties

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return Context.Profile as System.Web.Profile.DefaultProfile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return Context.ApplicationInstance as ASP.global_asax; }
    }

    #endregion

    #region Page Event

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Theme can only be set in PreInit; if the "Theme" cookie is absent, Cookies[] returns
        // null and the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    #endregion

    protected void RadGrid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.WebAdminSelectAll(conn);
        // The table name must match the one filled by WebAdminSelectAll, or the grid gets no
        // table.
        RadGrid1.DataSource = ds.Tables["WebAdmin"];
    }
    protected void RadGrid1_DeleteCommand(object source, GridCommandEventArgs e)
    {
        // Reads the displayed cell text, so wa_id must be a grid column, and int.Parse throws if
        // that text is not an integer.
        string wa_id = (e.Item as GridDataItem)["wa_id"].Text;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.WebAdminDelete(conn, int.Parse(wa_id));
        }
        finally
        {
            // Runs even when the delete throws, so the connection is released either way.
            conn.Close();
        }
    }
    protected void RadGrid1_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if ((e.Item is GridDataItem))
        {
            GridDataItem item = e.Item as GridDataItem;
            string acct = (e.Item as GridDataItem)["wa_account"].Text;

            // DeleteColumn must render an ImageButton as its first control for this cast to work.
            ImageButton deleteBtn = (item["DeleteColumn"].Controls[0] as ImageButton);
            // The comparison is exact and case-sensitive, so "Admin" still shows the button.
            deleteBtn.Visible = (acct != "admin");
        }
    }
}
