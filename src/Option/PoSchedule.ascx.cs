/*
 * A user control that shows checkup schedule rows in a Telerik RadGrid and lets the user delete
 * them. The grid asks for its rows through NeedDataSource, which loads the CheckUp table from the
 * database. Refresh and the refresh link both call Rebind, which makes the grid raise
 * NeedDataSource again, so each reload queries the database anew. Delete commands remove one row
 * by the id shown in its checkup_id cell.
 */
#region
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

using TORVINIA;
using TORVINIA.WELTENO;
using TORVINIA.WELTENO.DataStore;
#endregion

public class Option_PoSchedule : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Localize Localize12;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.RadGrid CheckupGrid;
    protected System.Web.UI.WebControls.Button AddButton;
    protected System.Web.UI.WebControls.Button Apply;
    protected Help_HelpButtonControl HelpButtonControl2;
    protected System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
    protected System.Web.UI.WebControls.LinkButton RefreshButton;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected bool _disabled = false;
    /// <summary>
    /// Write-only switch for editing. Setting true disables Add and Apply and hides the
    /// ModifyColumn and DeleteColumn grid columns; setting false shows and enables them again.
    /// </summary>
    public bool ApplyDisabled
    {
        set
        {
            this.AddButton.Enabled = !value;

            Telerik.WebControls.GridColumn modifyColumn = CheckupGrid.MasterTableView.Columns.FindByUniqueName("ModifyColumn");
            Telerik.WebControls.GridColumn deleteColumn = CheckupGrid.MasterTableView.Columns.FindByUniqueName("DeleteColumn");
            modifyColumn.Visible = !value;
            deleteColumn.Visible = !value;

            this.Apply.Enabled = !value;
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme name is taken from the request's Theme cookie.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// 格式化检修时间
    /// </summary>
    protected string GetCheckupTimeString(int checkupType, DateTime checkupTime)
    {
        // Type 1 yields the culture's day name followed by the time. For example, a Monday at
        // 08:30:00 in an English culture gives "Monday 08:30:00". Any other type passes the day of
        // the month and the time into the localized TimeStr1 format.
        if (checkupType == 1)
        {
            string sSummaryDay = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(checkupTime.DayOfWeek);
            return sSummaryDay + checkupTime.ToString(" HH:mm:ss");
        }
        else
        {
            return string.Format((string)this.GetLocalResourceObject("TimeStr1"), checkupTime.ToString("dd"), checkupTime.ToString(" HH:mm:ss"));
        }
    }

    /// <summary>
    /// 需要数据源
    /// </summary>
    protected void CheckupGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        SqlConnection oConn = new SqlConnection(GlobalConfig.ConnString);
        // The connection is handed over unopened, and the rows are read from the table named
        // CheckUp.
        DataSet ds = Sosp.CheckUpSelectAll(oConn);

        CheckupGrid.DataSource = ds.Tables["CheckUp"];
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        CheckupGrid.Rebind();
    }

    protected void Apply_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        CheckupGrid.Rebind();
    }
    protected void CheckupGrid_DeleteCommand(object source, Telerik.WebControls.GridCommandEventArgs e)
    {
        // The id comes from the cell text, so int.Parse throws if that text is not an integer.
        string checkupId = (e.Item as Telerik.WebControls.GridDataItem)["checkup_id"].Text;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The finally block closes the connection even when the delete throws.
        try
        {
            conn.Open();
            Sosp.CheckUpDeleteById(conn, int.Parse(checkupId));
        }
        finally
        {
            conn.Close();
        }
    }

}
