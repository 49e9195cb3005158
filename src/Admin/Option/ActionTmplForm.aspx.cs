/*
 * Shows an admin form for viewing, editing or adding an alert action template. The theme comes
 * from a cookie, and the template id and mode come from request parameters. On first load the OK
 * button is enabled or disabled by role and mode, and in modify mode the fields are filled from
 * the stored row. Clicking OK saves the template and returns to the list.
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
using TORVINIA.WELTENO.DataStore;

public partial class Admin_Option_ActionTmplForm : System.Web.UI.Page
{
    protected int _atId;
    protected string _action;

    /// <summary>
    /// The theme can only be assigned during PreInit, so it cannot be moved into Page_Load.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e) {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // These values are read again on every request, postbacks included, so OkButton_Click sees
        // the same id and mode.
        _atId = WebParam.GetIntParamValue("atid", 0);
        _action = WebParam.GetStrParamValue("action", "modify");

        if (!IsPostBack)
        {
            // OK button disabled for non super admins and in modify mode
            InitUiByRole();

            // If modify mode, populate input fields
            if (_action == "modify")
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                DataSet ds = Sosp.AlertTmplateSelectById(conn, _atId);
                // If the id matches no row, the fields stay empty and the OK button stays
                // disabled, so the cannot-edit message is shown.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // The three known template types keep the button disabled that InitUiByRole
                    // set, and only other ids can turn it back on.
                    switch((Sosp.AlertTemplate)dr["at_id"])
                    {
                        case Sosp.AlertTemplate.Email:
                            Image2.ImageUrl = "~/Images/Admin/email_32.gif";
                            break;
                        case Sosp.AlertTemplate.Sms:
                            Image2.ImageUrl = "~/Images/Admin/sms_32.gif";
                            break;
                        case Sosp.AlertTemplate.WinPopup:
                            Image2.ImageUrl = "~/Images/Admin/winpopup_32.gif";
                            break;
                        default:
                            // allow super admin to edit default action
                            if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Admin)
                            {
                                OkButton.Enabled = true;
                            }
                            break;
                    }
                    Localize2.Text = (string)dr["at_name"];
                    TextBoxName.Text = (string)dr["at_name"];
                    TextBoxDesc.Text = (string)dr["at_desc"];
                    TextBoxScript.Text = (string)dr["at_script"];
                }

                // The message follows the button's final state after the switch above.
                if (!OkButton.Enabled)
                    Localize3.Text = (string) GetLocalResourceObject("CannotEditMessage");
                else
                    Localize3.Text = (string)GetLocalResourceObject("EditMessage");
            }
        }
    }

    private void InitUiByRole()
    {
        // For example, an Admin adding a template keeps OK enabled, while an Admin modifying one,
        // or any other role, gets it disabled.
        if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin || _action == "modify")
        {
            // if support/guest user or modify mode
            OkButton.Enabled = false;
        }
    }

    protected void OkButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            if (_action == "modify")
            {
                Sosp.AlertTmplateUpdate(conn, _atId, TextBoxName.Text, TextBoxDesc.Text, TextBoxScript.Text);
            }
            else
            {
                Sosp.AlertTmplateInsert(conn, TextBoxName.Text, TextBoxDesc.Text, TextBoxScript.Text);
            }
        }
        finally
        {
            // The connection is closed even if the save throws, and the redirect is then skipped.
            conn.Close();
        }

        Response.Redirect("ActionTemplates.aspx", true);
    }
}
