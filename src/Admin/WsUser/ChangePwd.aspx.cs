/*
 * Lets the current web user set a new password. The page applies the theme named by the Theme
 * cookie before initialization. When OK is clicked and validation passes, it encrypts the typed
 * password and stores it for the current user through a database call on a connection opened for
 * that click. It then records a client script call for the page.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA;
using TORVINIA.WELTENO.Crypt;
using TORVINIA.WELTENO.DataStore;

public class Admin_WsUser_ChangePwd : System.Web.UI.Page, IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize4;
    protected Localize Localize1;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize6;
    protected Localize Localize2;
    protected TextBox TextBoxPwd;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected CompareValidator CompareValidator1;
    protected Localize Localize3;
    protected TextBox TextBoxPwdConfirm;
    protected Button OkButton;
    protected HtmlForm form1;
    /// <summary>
    /// Stays null until a save succeeds, then holds the script call text set by OkButton_Click.
    /// </summary>
    protected string _onloadFunction;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Runs in PreInit because a theme can only be set before initialization; a request without
        // the Theme cookie keeps the configured theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        // Nothing is saved unless every validator on the page passed, so a request that fails
        // validation leaves the password unchanged.
        if (Page.IsValid)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                string encPassword = CryptPassword.Encrypt(TextBoxPwd.Text);
                Sosp.WebAdminUpdatePassword(conn, WebUser.CurrentUser.ID, encPassword);
                // This is set only after the update returns without throwing, so a failed save
                // leaves it null.
                _onloadFunction = "PostProcessForUpdate()";
            }
            finally
            {
                // The finally closes the connection even when encryption or the update throws; the
                // exception still propagates to the caller.
                conn.Close();
            }
        }
    }
}
