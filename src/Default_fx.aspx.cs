/*
 * Themes the page from a cookie before initialization. On load it titles the browser window with
 * the application name and version, and on the first request it shows the current user's account
 * in a label. The Profile and ApplicationInstance properties give typed access to the context's
 * profile and application objects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;


/// <summary>
/// Implementing IRequiresSessionState gives this page read-write access to session state.
/// </summary>
public class Default_fx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Label LabelUser;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::Telerik.WebControls.RadPane TopPane;
    protected global::Telerik.WebControls.RadPane LeftPane;
    protected global::Telerik.WebControls.RadSplitBar RadSplitBar1;
    protected global::Telerik.WebControls.RadPane RightPane;
    protected global::Telerik.WebControls.RadSplitter InnerSplitter;
    protected global::Telerik.WebControls.RadPane MidPane;
    protected global::Telerik.WebControls.RadSplitBar RadSplitBar2;
    protected global::Telerik.WebControls.RadPane InfoPane;
    protected global::Telerik.WebControls.RadSplitter RadSplitter1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// A direct cast, so a profile of another type throws InvalidCastException instead of returning
    /// null.
    /// </summary>
    protected DefaultProfile Profile {
        get {
            return ((DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Theme can only be assigned during PreInit; setting it later throws. A request without a
        // "Theme" cookie makes the indexer return null, and the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        // This runs on every request, postbacks included.
        Page.Title = GlobalConfig.ApplicationName + " " + GlobalConfig.ApplicationVersion;

        // On postbacks the label keeps its text through view state, so the user lookup runs only
        // once.
        if (!IsPostBack) {
            WebUser.AdminInfo user = WebUser.CurrentUser;
            LabelUser.Text = user.Account;
        }

    }
}
