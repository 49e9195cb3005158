/*
 * Applies a theme from a cookie, then on the first request fills four report grids. For each grid,
 * it maps a path stored in the page's local resources to a file on disk, reads that XML file into
 * a DataSet and binds the first table to the grid.
 */
using System;
using System.Data;
using Telerik.WebControls;
using System.Web;

public partial class Report_ReportList : System.Web.UI.Page
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme can only be set during PreInit. With no cookie, the page keeps its configured
        // theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks skip the loading, so the files are not read and rebound on every round trip.
        if (!Page.IsPostBack)
        {
            LoadInetProReports();
            LoadWindowsReports();
            LoadLinuxReports();
            LoadManagedSwitch();
        }
    }

    protected void LoadInetProReports()
    {
        HttpContext currentContext = HttpContext.Current;
        // The resource value is a virtual path, which MapPath resolves to a physical file for
        // ReadXml.
        string reportlist = currentContext.Request.MapPath((string)GetLocalResourceObject("InetProReport"));
        DataSet ds = new DataSet();
        ds.ReadXml(reportlist);
        // Only the first table is bound. If the file yields no table, this index throws.
        RadGridInetPro.DataSource = ds.Tables[0];
        RadGridInetPro.DataBind();
    }
    protected void LoadWindowsReports()
    {
        HttpContext currentContext = HttpContext.Current;
        string reportlist = currentContext.Request.MapPath((string)GetLocalResourceObject("WindowsReport"));
        DataSet ds = new DataSet();
        ds.ReadXml(reportlist);

        RadGridWindows.DataSource = ds.Tables[0];
        RadGridWindows.DataBind();
    }

    protected void LoadLinuxReports()
    {
        HttpContext currentContext = HttpContext.Current;
        string reportlist = currentContext.Request.MapPath((string)GetLocalResourceObject("LinuxReport"));
        DataSet ds = new DataSet();
        ds.ReadXml(reportlist);

        RadGridLinux.DataSource = ds.Tables[0];
        RadGridLinux.DataBind();
    }

    protected void LoadManagedSwitch()
    {
        HttpContext currentContext = HttpContext.Current;
        // This follows the same pattern as the other loaders, using its own resource key and grid.
        string reportlist = currentContext.Request.MapPath((string)GetLocalResourceObject("ManagedSwitchReport"));
        DataSet ds = new DataSet();
        ds.ReadXml(reportlist);

        RadGridManagedSwitch.DataSource = ds.Tables[0];
        RadGridManagedSwitch.DataBind();
    }

}
