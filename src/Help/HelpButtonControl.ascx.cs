/*
 * Web user control for a help button: the hosting page sets HelpIndex, and on the first request
 * Load builds _helpUrl, a link to Help.aspx carrying that index.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class Help_HelpButtonControl : System.Web.UI.UserControl
{
    protected Button HelpButton;
    private string _helpIndex;
    protected string _helpUrl;


    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Set user selected theme... 
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // HelpIndex must be set before Load. For example, index "intro" gives the resolved
            // Help.aspx path plus "?index=intro".
            _helpUrl = ResolveUrl("~/Help/Help.aspx") + "?index=" + _helpIndex;
        }
    }

    public string HelpIndex
    {
        get { return _helpIndex; }
        set { _helpIndex = value; }
    }
}
