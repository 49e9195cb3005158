/*
 * Runs a sign-in page. On first load it signs out, expires the WebUser session, focuses the user
 * box and restores the theme choice from a "Theme" cookie. On the logon click, once the validators
 * pass, it lower-cases the user name, passes it and the password value returned by
 * CryptPassword.Encrypt to Sosp.WebAdminCheckLogin over a fresh connection, and branches on the
 * returned code. Code 1 stores the theme cookie and redirects if the license check passes; every
 * other code shows a localized message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using TORVINIA.WELTENO.Crypt;
using TORVINIA.WELTENO.DataStore;

public class Logon : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region CONTROLS OF THE PAGE

    protected Localize Localize2;
    protected TextBox UserTextbox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Localize Localize3;
    protected TextBox PwdTextbox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Localize Localize1;
    protected Telerik.WebControls.RadComboBoxItem RadComboBoxItem1;
    protected Telerik.WebControls.RadComboBoxItem RadComboBoxItem2;
    protected Telerik.WebControls.RadComboBoxItem RadComboBoxItem3;
    protected Telerik.WebControls.RadComboBox ThemeComboBox;
    protected Button LogonButton;
    protected Label ErrorLabel;
    protected HtmlForm form1;

    #endregion CONTROLS OF THE PAGE

    #region SUPPORTING PROPERTIES OF THE PAGE CLASS

    /// <summary>
    /// Typed accessor that casts the context profile to DefaultProfile; the cast throws if the
    /// profile is another type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion SUPPORTING PROPERTIES OF THE PAGE CLASS
    protected void Page_Load(object sender, EventArgs e)
    {
        #region CLEAR USER SESSION

        // Limited to the first request: on the logon postback Page_Load runs before the click
        // handler, so reapplying the cookie here would overwrite the theme the user just picked.
        if (!IsPostBack)
        {
            // MAKE SURE ALL PREVIOUS SESSIONS ARE CLEAR
            FormsAuthentication.SignOut();
            WebUser.ExpireSession();

            // SETUP THE FOUCS FIRST
            UserTextbox.Focus();

            // READ THE THEME COOKIE
            HttpCookieCollection cookies = Request.Cookies;
            for (int i = 0; i < cookies.Count; i++)
            {
                System.Web.HttpCookie cookie = cookies[i];

                // The first cookie named exactly "Theme" wins, and the loop stops there.
                if (cookie.Name == "Theme")
                {
                    ThemeComboBox.SelectedValue = cookie.Value;
                    break;
                }
            }
        }

        #endregion CLEAR USER SESSION
    }

    protected void LogonButton_Click(object sender, EventArgs e)
    {
        #region POST BACK IF PAGE IS VALID

        // IsValid reflects the two required-field validators, so an empty user or password never
        // reaches the database.
        if (IsValid)
        {
            #region READ PARAMETERS

            // The same lower-cased name is used both for the database check and in the
            // authentication ticket.
            string user = UserTextbox.Text.ToLower();
            string password = PwdTextbox.Text;
            int ret = 0;

            #endregion READ PARAMETERS

            #region CALL SQL SERVER STORE PROCEDURE TO GET LOGIN RESULT

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();

                string encrPwd = CryptPassword.Encrypt(password);
                Sosp.WebAdminCheckLogin(conn, user, encrPwd, out ret);
            }
            finally
            {
                // Runs even when Open or the procedure call throws; the exception still propagates
                // and no status branch runs.
                conn.Close();
            }

            #endregion CALL SQL SERVER STORE PROCEDURE TO GET LOGIN RESULT

            #region HANDLE DIFFERENT LOGIN STATUS

            // The switch relies on the out value: for example, 2 shows LogonFail1, and 0 or 3 fall
            // to default and show LogonFail2.
            switch (ret)
            {
                case 1: // LOGIN SUCCSSFUL
                    #region SETUP THEME COOKIE
                    HttpCookie aCookie = new HttpCookie("Theme");
                    aCookie.Value = ThemeComboBox.SelectedValue;
                    // The cookie is added before the license check, so it is saved even when the
                    // license check then fails.
                    aCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(aCookie);

                    #endregion
                    #region CHECK USER LICENSE

                    License license = new License();
                    if (license.IsValidUserLicense)
                    {
                        // REDIRECT USER TO THE PAGE THAT THEY REQUESTED
                        FormsAuthentication.RedirectFromLoginPage(user, false);
                    }
                    else
                    {
                        ErrorLabel.Text = (string)GetLocalResourceObject("LogonFail3");
                    }

                    #endregion CHECK USER LICENSE
                    break;

                default: // LOGIN NOT VALID
                    ErrorLabel.Text = (string)GetLocalResourceObject("LogonFail2");
                    break;

                case 2: // USER PASSWORD NOT CORRECT
                    ErrorLabel.Text = (string)GetLocalResourceObject("LogonFail1");
                    break;
            }

            #endregion HANDLE DIFFERENT LOGIN STATUS
        }

        #endregion POST BACK IF PAGE IS VALID
    }
}
