/*
 * Serves a help page whose code applies a theme chosen by cookie, then hides the admin-only link
 * and panel from anyone whose role is not Admin. ASP.NET calls Page_PreInit before Page_Load, so
 * the theme is settled before any control state is used.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Profile;

public class Help_Info : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// These fields hold the controls declared in the page markup under matching IDs.
    /// </summary>
    protected ImageButton ImageButton1;
    protected Localize Localize1;
    protected Localize Localize2;
    protected LinkButton LinkButton1;
    protected Localize Localize4;
    protected Localize Localize5;
    protected Localize Localize6;
    protected Localize Localize7;
    protected Localize Localize8;
    protected Localize Localize9;
    protected Localize Localize10;
    protected Localize Localize11;
    protected Panel Panel1;
    protected HtmlForm form1;

    /// <summary>
    /// The cast throws InvalidCastException if the context profile is not a DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    /// <summary>
    /// Theme has to be set in PreInit, since ASP.NET rejects a theme change after this stage. A
    /// request without the "Theme" cookie keeps the configured theme.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The role check runs only on the first request, so postbacks keep whatever visibility
        // view state restores.
        if (!IsPostBack && WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin)
        {
            LinkButton1.Visible = false;
            Panel1.Visible = false;
        }
    }
}
