/*
 * Drives a device settings page. On the first request it either fills the form with defaults for a
 * new device or loads an existing device's WMI and SNMP settings. On Apply it creates or updates
 * the record through Sosp. The query string values new, parent and id are reread on every request,
 * and they pick the create or edit path in both Page_Load and ApplyButton_Click. ViewState carries
 * the encrypted stored password and the last saved name across postbacks. Two test buttons build
 * WMI or SNMP connection settings from the current form values and report the outcome in status
 * labels.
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
using System.Management;
using TORVINIA.WELTENO.DataStore;

public partial class Device_DeviceInfo : System.Web.UI.Page
{
    /// <summary>
    /// True only when the "new" parameter is exactly "true"; any other value, or no value, means
    /// edit mode.
    /// </summary>
    protected bool _new;
    protected int  _parentId;
    protected int  _deviceId;
    /// <summary>
    /// Set only after a save succeeds, to script call text built from the parent or device id.
    /// </summary>
    protected string _onloadFunction;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // A theme can only be assigned in PreInit or earlier; without the cookie the page keeps
        // its default theme.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // These fields are not kept between requests, so they are read again on every postback
        // before any click handler uses them.
        _new      = WebParam.GetStrParamValue("new") == "true" ? true : false;
        _parentId = WebParam.GetIntParamValue("parent");
        _deviceId = WebParam.GetIntParamValue("id");

        // The form is filled only on the first request, because refilling it on a postback would
        // overwrite the user's edits with stored values.
        if( !IsPostBack )
        {
            if( _new )
            {
                InitDeviceConfig();
            }
            else
            {
                LoadDeviceConfig();
            }

            HostTextBox.Focus();

            InitUiByRole();
        }
    }

    private void InitUiByRole()
    {
        RoleManager1.DeviceId = _deviceId;

        // Only Admin and Manager can save; other roles still see the form and can run the
        // connection tests.
        if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin &&
            WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Manager)
        {
            ApplyButton.Enabled     = false;
        }
    }

    private bool CheckLicense(bool canCreate)
    {
        License lic = new License();
        // With canCreate true the license must allow one more device; with false it only has to be
        // valid. On failure the error is shown, Apply is disabled and false is returned.
        bool bCanCreate = canCreate ? lic.CanCreateDevice() : lic.IsValidDeviceLicense();
        if (bCanCreate)
        {
            return true;
        }

        ErrorLabel.Text = (String)GetLocalResourceObject("Err.CannotCreateUser");
        ErrorLabel.Visible = true;
        ApplyButton.Enabled = false;

        return false;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if( _new )
        {
            CreateDeviceConfig();
        }
        else
        {
            UpdateDeviceConfig();
        }
    }

    protected void InitDeviceConfig()
    {
        TitleLabel.Text = (String)GetLocalResourceObject("TitleLabel.New");
        PwdLabel.Visible = false;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Sosp.GlobalConfigData cfg = new Sosp.GlobalConfigData(conn);

        // New devices start from the global default WMI levels, timeout and retry count.
        AuthComboBox.SelectedValue = cfg["device_auth"];
        ImperComboBox.SelectedValue = cfg["device_imper"];

        SnmpReadCmtTextBox.Text = Sosp.SnmpReadCommunity;
        SnmpWriteCmtTextBox.Text = Sosp.SnmpWriteCommunity;

        // The stored timeout is in milliseconds and the box shows seconds: 5000 shows as 5, and
        // integer division turns 2500 into 2.
        int timeout = int.Parse(cfg["device_timeout"]) / 1000;
        SnmpTimeoutTextBox.Text = timeout.ToString();
        SnmpRetryTextBox.Text = cfg["device_retrial"];
        SnmpPortTextBox.Text = Sosp.SnmpPort.ToString();
        SnmpVerComboBox.SelectedIndex = 0;

        // A new device has no stored password, so an empty string stands in the ViewState slot
        // that the edit path fills.
        ViewState["password"] = "";

        CheckLicense(true);
    }

    protected void LoadDeviceConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        PwdLabel.Visible = true;

        DataSet ds =
            Sosp.DeviceSelectById( conn, _deviceId );

        // If no row matches the id, the form stays empty and the title is not set, but the license
        // is still checked below.
        if( ds.Tables[0].Rows.Count > 0 )
        {
            DataRow row = ds.Tables[0].Rows[0];

            HostTextBox.Text        = (string) row["device_hostname"];
            NameTextBox.Text        = (string) row["device_name"];
            DescTextBox.Text        = (string) row["device_desc"];
            WmiAuthorityTextBox.Text= (string) row["wmi_authority"];
            WmiUserTextBox.Text     = (string) row["wmi_user_name"];

            string cryptPwd = (string)row["wmi_user_pwd"];
            // The encrypted password is kept only in ViewState and never put in the password box,
            // so a blank box later means "unchanged".
            ViewState["password"]   = cryptPwd;

            AuthComboBox.SelectedValue = row["wmi_auth_level"].ToString();
            ImperComboBox.SelectedValue= row["wmi_imper_level"].ToString();

            SnmpReadCmtTextBox.Text = (string) row["snmp_read_community"];
            SnmpWriteCmtTextBox.Text= (string) row["snmp_write_community"];

            int timeout = (int) row["snmp_timeout"] / 1000;
            SnmpTimeoutTextBox.Text     = timeout.ToString();
            SnmpRetryTextBox.Text       = ((int)row["snmp_retry"]).ToString();
            SnmpPortTextBox.Text        = ((int)row["snmp_port"]).ToString();

            String version = row["snmp_version"].ToString();
            SnmpVerComboBox.SelectedValue = version;

            // UpdateDeviceConfig compares the saved name against this to tell whether the device
            // was renamed.
            ViewState["PrevName"] = NameTextBox.Text;

            TitleLabel.Text = string.Format( "{0} ({1})",
                (String)GetLocalResourceObject("TitleLabel.Update"), (string) row["device_name"] );
        }

        CheckLicense(false);
    }

    protected void CreateDeviceConfig()
    {
        if (!CheckLicense(true))
        {
            return;
        }

        // Stays 0 unless DeviceMapInsert sets it, and the notification below is skipped when it is
        // 0.
        int hwId = 0;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;

        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // The map entry is inserted first because its out hwId is the key DeviceInsert needs.
            // Both calls share one transaction, so either both rows are written or neither is.
            Sosp.DeviceMapInsert(
                conn, trans,
                StaFilter.OBJECT_USER,
                StaFilter.GROUP_ALLDEVICE,
                StaFilter.NULL,
                _parentId,
                NameTextBox.Text, (int)Sosp.DeviceType.Device,
                out hwId);

            // An empty password box stores an empty string instead of encrypting an empty value.
            String enPassword = "";
            if (WmiPwdTextBox1.Text.Length > 0)
            {
                enPassword =
                    TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt(WmiPwdTextBox1.Text);
            }

            int imperLevel = Int32.Parse(ImperComboBox.SelectedValue);
            int authLevel  = Int32.Parse(AuthComboBox.SelectedValue);
            int snmpVer    = Int32.Parse(SnmpVerComboBox.SelectedValue);
            // Seconds go back to milliseconds (5 becomes 5000). A non-numeric box makes Parse
            // throw inside the try, which rolls back the map insert and rethrows.
            int snmpTimeout= Int32.Parse(SnmpTimeoutTextBox.Text)*1000;
            int snmpRetry  = Int32.Parse(SnmpRetryTextBox.Text);
            int snmpPort   = Int32.Parse(SnmpPortTextBox.Text);

            Sosp.DeviceInsert(
                conn, trans,
                hwId,
                NameTextBox.Text,
                DescTextBox.Text,
                HostTextBox.Text,
                WmiUserTextBox.Text,
                enPassword,
                WmiAuthorityTextBox.Text,
                imperLevel,
                authLevel,
                SnmpReadCmtTextBox.Text,
                SnmpWriteCmtTextBox.Text,
                snmpVer,
                snmpTimeout,
                snmpRetry,
                snmpPort);

            trans.Commit();

            // Only the identity fields are cleared, so the next device can be entered with the
            // same WMI and SNMP settings.
            HostTextBox.Text = "";
            NameTextBox.Text = "";
            DescTextBox.Text = "";
            RadTabStrip1.SelectedIndex = 0;

            // For parent 12 this becomes "PostProcessForCreate(12)".
            _onloadFunction = "PostProcessForCreate(" + _parentId +")";
        }
        catch (Exception e)
        {
            trans.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }

        if(hwId != 0)
        {
            Sosp.StaNotifyInsert(
                conn,
                Sosp.NotifyCode.DeviceInsert,
                hwId,
                WebUser.CurrentUser.Account);
        }
    }

    protected void UpdateDeviceConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            // A single update needs no transaction, so null is passed in its place.
            conn.Open();

            // A blank password box keeps the stored password.
            String enPassword = WmiPwdTextBox1.Text.Length > 0 ?
                TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt(WmiPwdTextBox1.Text) : (string)ViewState["password"];

            int imperLevel = Int32.Parse(ImperComboBox.SelectedValue);
            int authLevel  = Int32.Parse(AuthComboBox.SelectedValue);
            int snmpVer    = Int32.Parse(SnmpVerComboBox.SelectedValue);
            int snmpTimeout= Int32.Parse(SnmpTimeoutTextBox.Text)*1000;
            int snmpRetry  = Int32.Parse(SnmpRetryTextBox.Text);
            int snmpPort   = Int32.Parse(SnmpPortTextBox.Text);

            Sosp.DeviceUpdate(
                conn, null,
                _deviceId,
                NameTextBox.Text,
                DescTextBox.Text,
                HostTextBox.Text,
                WmiUserTextBox.Text,
                enPassword,
                WmiAuthorityTextBox.Text,
                imperLevel,
                authLevel,
                SnmpReadCmtTextBox.Text,
                SnmpWriteCmtTextBox.Text,
                snmpVer,
                snmpTimeout,
                snmpRetry,
                snmpPort );

            // The name is compared with the one loaded or last saved. A rename passes true,
            // refreshes the title and records the new name, so saving again unchanged passes
            // false.
            if( NameTextBox.Text == (String)ViewState["PrevName"] )
            {
                _onloadFunction  = "PostProcessForUpdate(false," + _deviceId + ")";
            }
            else
            {
                _onloadFunction  = "PostProcessForUpdate(true," + _deviceId + ")";

                TitleLabel.Text = string.Format( "{0} ({1})",
                    (String)GetLocalResourceObject("TitleLabel.Update"), NameTextBox.Text );
                ViewState["PrevName"] = NameTextBox.Text;
            }
        }
        finally
        {
            conn.Close();
        }

        // Reached only when the update did not throw, since the finally block does not swallow
        // exceptions.
        Sosp.StaNotifyInsert(
            conn,
            Sosp.NotifyCode.DeviceModify,
            _deviceId,
            WebUser.CurrentUser.Account);
    }

    /// <summary>
    /// Gathers WMI connection settings from the form, with the password in plain text, for the
    /// connection test.
    /// </summary>
    private void GetWmiInfo(
        out string authority,
        out string server,
        out string account,
        out string password,
        out int imperLevel,
        out int authLevel )
    {
        authority = WmiAuthorityTextBox.Text;
        server    = HostTextBox.Text;
        account   = WmiUserTextBox.Text;
        password  = "";

        imperLevel= int.Parse( ImperComboBox.SelectedValue );
        authLevel = int.Parse( AuthComboBox.SelectedValue ); 

        // A new device has nothing stored, so the box value is used even when it is empty.
        if( _new )
        {
            password  = WmiPwdTextBox1.Text;
            return;
        }
        else
        {
            // In edit mode a blank box means the saved credential, so it is decrypted; a null or
            // empty stored value gives "".
            if (WmiPwdTextBox1.Text == "")
            {
                string cryptPwd = (string)ViewState["password"];
                password = String.IsNullOrEmpty(cryptPwd)
                    ? ""
                    : TORVINIA.WELTENO.Crypt.CryptPassword.Decrypt(cryptPwd);
                return;
            }
            else
            {
                password = WmiPwdTextBox1.Text;
            }
        }
    }

    protected void WmiTest_Click(object sender, EventArgs e)
    {
        string authority, server, account, password;
        int imperLevel, authLevel;

        GetWmiInfo( out authority,
                    out server,
                    out account,
                    out password,
                    out imperLevel,
                    out authLevel );

        // The constructor gets empty strings, and the actual connection details are passed to
        // ConnectTest.
        Win32Service api = new Win32Service("", "", "", "");
        try
        {
            api.ConnectTest( authority, server, account,
                             password, imperLevel, authLevel );

            LabelWMIStatus.Text = (String)GetLocalResourceObject("ConnectSuccess");
        }
        catch ( ManagementException ex )
        {
            // WMI failures show their message and error code; any other exception shows its
            // message only.
            LabelWMIStatus.Text = ex.Message + "(" + ex.ErrorCode + ")";
        }
        catch ( Exception exc )
        {
            LabelWMIStatus.Text = exc.Message;
        }
    }

    /// <summary>
    /// Each int.Parse throws on non-numeric text, and SnmpTest_Click calls this outside its try, so
    /// such errors are not shown in the status label.
    /// </summary>
    private void GetSnmpInfo(
        out string host, out string readCommunity,
        out int retry, out int timeout,
        out int version, out int port )
    {
        host            = HostTextBox.Text;
        readCommunity   = SnmpReadCmtTextBox.Text;
        retry           = int.Parse(SnmpRetryTextBox.Text);
        timeout         = int.Parse(SnmpTimeoutTextBox.Text) * 100;
        version         = int.Parse(SnmpVerComboBox.SelectedValue);
        port            = int.Parse(SnmpPortTextBox.Text);
    }

    protected void SnmpTest_Click(object sender, EventArgs e)
    {
        String host, readCommunity;
        int timeout, retry, version, port;
        GetSnmpInfo(out host, out readCommunity, out retry, out timeout, out version, out port);
        SnmpIO snmp = SnmpIO.Create();
        snmp.Address        = host;
        snmp.ReadCommunity  = readCommunity;
        snmp.Retry          = retry;
        snmp.Timeout        = timeout;
        snmp.Version        = version;
        snmp.Port           = (short)port;


        // This subtree is walked as the reachability probe.
        String nodeName     = "1.3.6.1.2.1.1";

        try
        {
            // The walk's result is discarded; finishing without an exception is what counts as
            // success.
            snmp.GetWalk(nodeName);

            LabelSNMPStatus.Text = (String)GetLocalResourceObject("ConnectSuccess");
        }
        catch (Exception exception)
        {
            LabelSNMPStatus.Text = exception.Message;
        }
    }
}
