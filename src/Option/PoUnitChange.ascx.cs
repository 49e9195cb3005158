/*
 * Shows unit-change records in a Telerik grid and lets a row be deleted. The grid gets its rows in
 * NeedDataSource, which loads a DataSet through Sosp and binds its UnitChange table. Refresh and
 * the grid's own rebinding both lead back to that handler. Deleting reads the row's uc_id cell and
 * removes that record by its integer id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA;
using TORVINIA.WELTENO.DataStore;

public class Option_PoUnitChange : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Localize Localize12;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected Telerik.WebControls.RadGrid UnitGrid;
    protected System.Web.UI.WebControls.Button AddButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected System.Web.UI.WebControls.XmlDataSource XmlUnit;
    protected System.Web.UI.WebControls.XmlDataSource XmlCalc;

    protected bool _disabled = false;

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
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Write-only switch: true disables AddButton and false enables it.
    /// </summary>
    public bool ApplyDisabled
    {
        set
        {
            AddButton.Enabled = !value;
        }
    }
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }


    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Rebind makes the grid raise NeedDataSource again, so rows changed outside the grid show up.
    /// </summary>
    public void Refresh()
    {
        UnitGrid.Rebind();
    }

    protected void UnitGrid_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
    {
        SqlConnection connection = new SqlConnection (GlobalConfig.ConnString);
        DataSet ds = Sosp.UnitChangeSelectAll(connection);
        UnitGrid.DataSource = ds.Tables["UnitChange"];
    }


    protected void UnitGrid_DeleteCommand(object source, Telerik.WebControls.GridCommandEventArgs e)
    {
        // The id is taken from the rendered cell text. int.Parse turns "42" into 42 and throws
        // FormatException on non-numeric text before any connection is opened.
        string ucId = (e.Item as Telerik.WebControls.GridDataItem)["uc_id"].Text;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Sosp.UnitChangeDeleteById(conn, null, int.Parse(ucId));
        }
        finally
        {
            // Runs whether the delete succeeds or throws, so the connection is never left open.
            conn.Close();
        }
    }

}
