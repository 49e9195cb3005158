/*
 * Code-behind for a menu user control. On the first, non-postback load it fills the RadMenu from
 * an XML file whose path comes from a local resource. On every load it records the current
 * two-letter culture code. It also exposes the request's profile and application instance as typed
 * properties.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;

public class Navigator_MainMenu : System.Web.UI.UserControl
{
    protected Telerik.WebControls.RadMenu MainMenu;

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    protected string _curCulture;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            this.Page.Theme = themeCookie.Value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs on postbacks too, so _curCulture is set on every request; for example, "en"
        // for en-US.
        _curCulture = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        if (!IsPostBack)
        {
            // The key is looked up in this control's local resource file for the current UI
            // culture, so each culture can point to a different menu file.
            MainMenu.LoadContentFile((string)GetLocalResourceObject("MainMenuXmlFile"));
        }
    }
}
