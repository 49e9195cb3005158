using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class _Default : System.Web.UI.Page
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // PreInit is the last point where a page theme may be set; this overrides the directive's
        // BL theme. Without a Theme cookie the directive's theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        System.Web.HttpBrowserCapabilities b = Request.Browser;
        if (b.Browser == "Firefox")
        {
            // Passing true ends the response here, so the title and user label below never run for
            // Firefox.
            Response.Redirect("Default_fx.aspx", true);
        }

        this.Page.Title = GlobalConfig.ApplicationName + " " + GlobalConfig.ApplicationVersion;

        if (!IsPostBack)
        {
           

            WebUser.AdminInfo user = WebUser.CurrentUser;
           
            LabelUser.Text = user.Account;
        }
    }
}
