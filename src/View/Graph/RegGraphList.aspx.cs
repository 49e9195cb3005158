/*
 * Lets the current web user list, edit, add and delete counter graphs in a Telerik RadGrid, with
 * the page theme taken from a cookie before the page is built. The grid asks for its rows through
 * NeedDataSource, which loads the graphs tied to the current user's ID. The update, insert and
 * delete handlers each open their own connection from GlobalConfig.ConnString and close it in a
 * finally block. Insert writes the graph and its link to the user in one transaction, so a
 * SqlException in either call undoes both.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

public partial class View_Graph_RegGraphList : System.Web.UI.Page
{
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // The theme has to be set in PreInit, because ASP.NET rejects a Page.Theme change later in
        // the lifecycle; without the cookie the page keeps its configured theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void GraphGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        GraphGrid.DataSource = Sosp.CounterGraphSelectByWebAdmin(
            conn,
            WebUser.CurrentUser.ID);
    }

    protected void GraphGrid_UpdateCommand(object source, GridCommandEventArgs e)
    {
        GridEditFormItem editFormItem = e.Item as GridEditFormItem;

        TextBox textBoxName = editFormItem.FindControl("NameTextBox") as TextBox;
        TextBox textBoxCaption = editFormItem.FindControl("DescTextBox") as TextBox;

        // The id comes from the text of the edit form's gp_id cell, so an empty or non-numeric
        // cell makes int.Parse throw FormatException before any database work.
        int gp_id = int.Parse(editFormItem["gp_id"].Text);
        string Name = textBoxName.Text;
        string Desc = textBoxCaption.Text;

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();

            // Passing null runs the update on its own, outside any transaction.
            Sosp.CounterGraphUpdate(
                connection,
                null, // no transaction
                gp_id,
                Name,
                Desc);
        }

        finally
        {
            connection.Close();
        }
    }

    protected void GraphGrid_InsertCommand(object source, GridCommandEventArgs e)
    {
        GridEditFormItem editFormItem = e.Item as GridEditFormItem;

        TextBox textBoxName = editFormItem.FindControl("NameTextBox") as TextBox;
        TextBox textBoxCaption = editFormItem.FindControl("DescTextBox") as TextBox;

        int gp_id = 0;
        string Name = textBoxName.Text;
        string Desc = textBoxCaption.Text;

        SqlTransaction t = null;
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            connection.Open();
            // Both inserts must run on this connection, because the transaction belongs to it.
            t = connection.BeginTransaction();

            // gp_id goes in as 0 and comes back through out as the new graph's id; the link insert
            // below depends on that value.
            Sosp.CounterGraphInsert(
                connection,
                t,
                Name,
                Desc,
                out gp_id);

            Sosp.WebAdminGraphInsert(
                connection,
                t,
                WebUser.CurrentUser.ID,
                gp_id);

            // Commit is reached only after both inserts succeed, so a graph is never saved without
            // its link to the user.
            t.Commit();
        }
        catch (SqlException)
        {
            // t is still null if Open or BeginTransaction failed, and then there is nothing to
            // roll back; throw keeps the original stack trace.
            if (t != null)
                t.Rollback();
            throw;
        }
        finally
        {
            // Closing a connection that still has an uncommitted transaction also rolls it back,
            // which covers exceptions other than SqlException.
            connection.Close();
        }
    }

    /// <summary>
    /// The key is read from the data keys by the clicked row's ItemIndex; the cast needs the stored
    /// gp_id to be a boxed int, or it throws InvalidCastException.
    /// </summary>
    protected void GraphGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        // The grid lists only the current user's graphs, so the key is one of theirs.
        int gp_id = (int)GraphGrid.MasterTableView.DataKeyValues[e.Item.ItemIndex]["gp_id"];

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();
            Sosp.CounterGraphDelete(connection, null, gp_id);
        }
        finally
        {
            connection.Close();
        }
    }

    protected System.Web.UI.WebControls.Image LicenseImage;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected Telerik.WebControls.RadGrid GraphGrid;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
