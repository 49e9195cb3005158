/*
 * Configures an options page: the theme comes from a "Theme" cookie before initialization, and on
 * first load the second tab is disabled outside Korean cultures and non-admins lose Apply on the
 * email, SMS, archive and schedule panels. Postbacks run the base handler first, then a
 * "CheckupScheduleRefresh" argument refreshes the schedule panel.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;

public partial class Option_Options : System.Web.UI.Page
{
    /// <summary>
    /// The theme must be assigned here, because ASP.NET rejects changes to Page.Theme after
    /// PreInit.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Any culture whose two-letter code is not "ko", for example "en", disables tab index
            // 1, which is the second tab.
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "ko")
            {
                int tabIndex = 1;
                RadTabStrip1.Tabs[tabIndex].Enabled = false;
            }
            InitUiByRole();
        }
    }


    private void InitUiByRole()
    {
        if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin)
        {
            // Only Admin may apply changes on any tab.
            this.PoEmail1.ApplyDisabled = this.PoSms1.ApplyDisabled = this.PoArchive1.ApplyDisabled = this.PoSchedule1.ApplyDisabled = true;
        }
    }

    protected override void RaisePostBackEvent(IPostBackEventHandler source, string eventArgument)
    {
        base.RaisePostBackEvent(source, eventArgument);
        switch (eventArgument)
        {
            case "CheckupScheduleRefresh":
                this.PoSchedule1.Refresh();
                break;
        }


    }
}
