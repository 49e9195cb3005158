/*
 * Shows all alert templates in a grid, with the theme taken from a cookie. On first load, users
 * other than Admin get the Add button disabled and the delete column hidden. The grid pulls its
 * rows from the AlertTmplate table whenever it needs data. The delete command removes a row by its
 * at_id, and rows with at_id 1, 2 or 3 have their delete button hidden.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 

using Telerik.WebControls;

using TORVINIA.WELTENO.DataStore;

using System.Data.SqlClient;

public partial class Admin_Option_ActionTemplates : System.Web.UI.Page
{
	#region Controls
	protected Admin_WsUser_RoleManager RoleManager1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Localize Localize1;
	protected Localize Localize2;
	protected RadGrid RadGrid1;
	protected Button AddButton;
	protected Help_HelpButtonControl HelpButtonControl1;
	protected HtmlForm form1;
	#endregion

	#region Methods

	protected void Page_PreInit(object sender, System.EventArgs e)
	{
		HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
		{
			Page.Theme = themeCookie.Value;
		}
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			InitUiByRole();
		}
	}

	void InitUiByRole()
	{
		if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin)
		{
			this.AddButton.Enabled = false;
			
			// Hide the delete button column
			GridColumn column = this.RadGrid1.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
			column.Visible = false;
		}
	}

	protected void RadGrid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Sosp.AlertTmplateSelectAll(conn);
		this.RadGrid1.DataSource = ds.Tables["AlertTmplate"];
	}

	protected void RadGrid1_DeleteCommand(object source, GridCommandEventArgs e)
	{
		// The id comes from the at_id cell's text; Int32.Parse throws if it is not a plain
		// integer.
		string id = (e.Item as GridDataItem)["at_id"].Text;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			conn.Open();

			Sosp.AlertTmplateDeleteById(conn, Int32.Parse(id));
		}
		finally
		{
			// Closing in finally releases the connection even when the delete throws.
			conn.Close();
		}

	}

	protected void RadGrid1_ItemDataBound(object sender, GridItemEventArgs e)
	{
		if (e.Item is GridDataItem)
		{
			GridDataItem item = e.Item as GridDataItem;
			string id = (e.Item as GridDataItem)["at_id"].Text;

			// Compared as text, so only the exact strings "1", "2" and "3" match.
			if (id == "1" || id == "2" || id == "3")
			{
				ImageButton btDelete = item["DeleteColumn"].Controls[0] as ImageButton;
				btDelete.Visible = false;
			}


		}
	}

	#endregion
}
