/*
 * Code-behind for a page listing report schedules in a Telerik RadGrid. PreInit applies a theme
 * from a cookie, the grid fetches its rows from the "Reports" table whenever it needs data,
 * deletes go through each row's rp_id key, and two helpers turn stored integer codes into display
 * text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class Report_ReportSchList : System.Web.UI.Page
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.RadGrid RadGrid1;
    protected System.Web.UI.WebControls.Button AddButton;
    protected Help_HelpButtonControl HelpButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The theme has to be set here, because ASP.NET rejects setting Page.Theme after PreInit.
    /// Without the cookie, the configured theme stays.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            this.Page.Theme = themeCookie.Value;
        }
    }
    protected void RadGrid1_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.ReportSelectAll(conn);

        // The DataSet must hold a table named "Reports"; the name lookup returns null if it is
        // absent.
        RadGrid1.DataSource = ds.Tables["Reports"];
    }

    /// <summary>
    /// The grid's delete column: removes the schedule whose rp_id key the row carries.
    /// </summary>
    protected void RadGrid1_DeleteCommand(object source, Telerik.WebControls.GridCommandEventArgs e)
    {
        // ItemIndex selects the clicked row's keys, so rp_id must be among the MasterTableView's
        // data key names, and its text must parse as a Guid or the constructor throws
        // FormatException.
        Guid rpId = new Guid(RadGrid1.MasterTableView.DataKeyValues[e.Item.ItemIndex]["rp_id"].ToString());
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.ReportDeleteById(conn, rpId);
        }
        finally
        {
            // Runs even when the delete throws, so the connection is always closed.
            conn.Close();
        }
    }

    protected String GetReportType(int reportType)
    {
        // Defaults to ReportType1, so a code outside 1–3 (for example 0) shows as type 1.
        string subtitle = (string)GetLocalResourceObject("ReportType1");
        switch (reportType)
        {
            case 1:
                subtitle = (string)GetLocalResourceObject("ReportType1");
                break;
            case 2:
                subtitle = (string)GetLocalResourceObject("ReportType2");
                break;
            case 3:
                subtitle = (string)GetLocalResourceObject("ReportType3");
                break;

        }
        return subtitle;
    }
    protected String GetDocType(int docType)
    {
        // Defaults to "HTML", so a code outside 1–5 (for example 7) shows as HTML.
        string subtitle = "HTML";
        switch (docType)
        {
            case 1:
                subtitle = "HTML";
                break;
            case 2:
                subtitle = "PDF";
                break;
            case 3:
                subtitle = "MS-WORD";
                break;
            case 4:
                subtitle = "MS-EXCEL";
                break;
            case 5:
                subtitle = "MS-PPT";
                break;

        }
        return subtitle;
    }
}
