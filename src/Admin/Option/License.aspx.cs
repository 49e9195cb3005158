/*
 * Admin page that lists the stored licence keys in a Telerik grid and lets an administrator add or
 * remove them. The grid loads its rows through NeedDataSource. An insert first checks the key
 * locally, then activates it, and only after both succeed writes it to the database. A failure is
 * kept in two fields and shown when ItemDataBound binds the grid's command item, so Page_Load
 * clears the flag before the postback events run.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data;
using Telerik.WebControls;

public class Admin_Option_License : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image LicenseImage;
    protected Localize Localize1;
    protected RadGrid LicenseGrid;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
	
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Error state for the current request, written by InsertCommand and read by ItemDataBound.
    /// </summary>
    bool _licenseError;
    string _licenseErrorMsg;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without a "Theme" cookie the indexer returns null and the configured theme stays.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _licenseError = false;
    }

    protected void LicenseGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {   
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.LicenseSelectAll(conn);
        LicenseGrid.DataSource = ds;
    }

    protected void LicenseGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridCommandItem)
        {
            GridCommandItem commandItem = e.Item as GridCommandItem;
            Label errorLabel = commandItem.FindControl("ErrorLabel") as Label;
            // The message is always assigned, but Visible alone decides whether it shows.
            errorLabel.Text = _licenseErrorMsg;
            errorLabel.Visible = _licenseError;
        }
    }

    /// <summary>
    /// The key must be at least 14 characters long or Substring throws ArgumentOutOfRangeException.
    /// For example, "ABCDEFGHIJKLMNOPQR" becomes "ABCDEFG-HIJKLMN-OPQR".
    /// </summary>
    protected string GetDisplayLicenseKey(string key)
    {
        return string.Format("{0}-{1}-{2}", key.Substring(0, 7),
            key.Substring(7, 7), key.Substring(14));
    }

    /// <summary>
    /// Adds the key typed in the grid's insert form: it must decode as one of this product's keys
    /// and be activated by the licence server before it is stored; otherwise the toolbar shows why.
    /// </summary>
    protected void LicenseGrid_InsertCommand(object source, GridCommandEventArgs e)
    {
        // Dashes are removed so a key typed in its displayed form, such as "ABCDEFG-HIJKLMN-OPQR",
        // matches the stored undashed form; uppercasing makes letter case irrelevant.
        string licKey = (e.Item.FindControl("KeyTextBox") as TextBox).Text.Replace("-", "").Trim().ToUpper();
        License license = new License();
        License.LicenseInfo info = license.GetLicenseInfo(licKey);
        if (!info.Valid)
        {
            _licenseError = true;
            _licenseErrorMsg = (string)GetLocalResourceObject("InvalidKeyMessage");
            return;
        }
        // Any non-zero result counts as a failed activation, so the key is stored only when
        // Activation returns 0.
        if (license.Activation(licKey) != 0)
        {
            _licenseError = true;
            _licenseErrorMsg = (string)GetLocalResourceObject("ActivationFailedMessage");
            return;
        }
        // The stored key is the normalized one, with SensorName saved as the licence type and
        // PermitCount as the count.
        InsertLicenseInfo(licKey, info.SensorName, info.PermitCount);
    }

    protected void LicenseGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        // The lic_id cell text is parsed, so a non-numeric value throws FormatException before
        // anything is deleted.
        DeleteLicenseInfo(int.Parse((e.Item as GridDataItem)["lic_id"].Text));
    }

    private void InsertLicenseInfo(string licKey, string licType, int licCount)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.LicenseInsert(conn, null, licKey, licType, licCount);
        }
        finally
        {
            // The connection closes even if the insert throws, and the exception still propagates
            // to the caller.
            conn.Close();
        }
    }

    private void DeleteLicenseInfo(int licId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.WELTENO.DataStore.Sosp.LicenseDelete(conn, null, licId);
        }
        finally
        {
            conn.Close();
        }
    }
}
