/*
 * Admin page that lists alerts in a grid, fills an add menu from alert templates and lets admins
 * delete alerts. On first load it builds the menu, sets the grid page from the "page" parameter
 * and strips admin-only controls for other roles. The grid then pulls every alert through its
 * NeedDataSource event, and GetName renders each row's name. Delete removes one alert by the row's
 * id.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;
using ASP;
using TORVINIA.WELTENO;


public class Admin_Option_AlertList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected Admin_WsUser_RoleManager RoleManager1;
	protected System.Web.UI.WebControls.Image AlertImage;
	protected System.Web.UI.WebControls.Localize Localize1;
	
	protected Telerik.WebControls.RadGrid RadGrid1;
	protected System.Web.UI.WebControls.Button AddButton;
	protected Help_HelpButtonControl HelpButtonControl1;
	protected Telerik.WebControls.RadMenu AddItemMenu;
	protected System.Web.UI.HtmlControls.HtmlForm form1;

	protected System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
	}

	protected global_asax ApplicationInstance
	{
		get { return (global_asax)Context.ApplicationInstance; }
	}

	// 이벤트 핸들러 //

	protected void Page_PreInit(object sender, System.EventArgs e)
    {
        // The theme is read from a cookie here because Page.Theme can only be set during PreInit
        // or earlier.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		if(!IsPostBack)
		{
            InitAddButton();
			// Restores the grid page from the request, with 0 given as the default.
			RadGrid1.CurrentPageIndex = WebParam.GetIntParamValue("page", 0);

			InitUiByRole();
		}
	}

	//
	// 역할 따라 Ui 초기화
	//
	private void InitUiByRole()
	{
		// Any role other than Admin loses both the add button and the delete column.
		if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin)
		{
			AddButton.Enabled = false;

			GridColumn deleteCol = RadGrid1.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
			deleteCol.Visible = false;
		}
	}

	// 새로 추가 버튼 추가메뉴 초기화
	protected void InitAddButton()
	{
		
		System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
		System.Data.DataSet alertTmpDs = TORVINIA.WELTENO.DataStore.Sosp.AlertTmplateSelectAll(conn);

		RadMenuItem menuItem;
		// Adds one menu item per template row: at_name becomes the text and at_id the value, so
		// at_id 3 gives "3".
		foreach (System.Data.DataRow r in alertTmpDs.Tables[0].Rows)
		{
			menuItem = new RadMenuItem();
			menuItem.Text = (string)r["at_name"];
			menuItem.Value = r["at_id"].ToString();
			AddItemMenu.Items.Add(menuItem);
		}
	}

	protected void RadGrid1_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
	{
		System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);

		System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.AlertSelectAll(conn);

		// Binds only the table named "Alert" from the returned DataSet.
		RadGrid1.DataSource = ds.Tables["Alert"];
	}

	protected string GetName(string alertName, int alertId, int atId)
	{
		string ret = "";

        if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Admin)
        {
            // For alertId 7, atId 2 and name "A&B" this gives a link to
            // AlertForm.aspx?id=7&atid=2&action=modify&page= with the text "A&amp;B".
            ret = string.Format("<a href='AlertForm.aspx?id={0}&atid={1}&action=modify&page='>{2}</a>", alertId, atId, HttpUtility.HtmlEncode(alertName));
        }
        else
        {
            ret = string.Format("{0}", HttpUtility.HtmlEncode(alertName));
        }


		return ret;
	}

	protected void RadGrid1_DeleteCommand(object source, Telerik.WebControls.GridCommandEventArgs e)
	{
		// The id is taken from the row's alert_id cell text and parsed to int below.
		string alertId = (e.Item as Telerik.WebControls.GridDataItem)["alert_id"].Text;
		System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			TORVINIA.WELTENO.DataStore.Sosp.AlertDeleteById(conn, int.Parse(alertId));
		}
		finally
		{
			// Runs even when the delete throws, so the connection is always closed.
			conn.Close();
		}
	}

}
