/*
 * Guards an admin page by checking the current web user's role and, if asked, their ownership of a
 * device or sensor during Page_Load, then redirecting to the role error page on failure when
 * AutoReject is on. The hosting page sets NeedRole, CheckOwnDevice, DeviceId, SensorId and
 * AutoReject before Page_Load, which reads them once. Afterwards MatchRole and DeviceIsOwned
 * expose the results. Ownership is looked up in the database only for Own-type users.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_WsUser_RoleManager : System.Web.UI.UserControl
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        Page.Theme = Request.Cookies["Theme"].Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo adm = WebUser.CurrentUser;

        // NeedRole is a '|' separated list, and the user matches if their role equals any listed
        // name: "Admin|Manager" with a Manager gives true. Unknown names are ignored, and once
        // set, _matchRole is never cleared.
        string[] roleSet = _needRole.Split('|');
        foreach (string r in roleSet)
        {
            switch (r)
            {
                case "Admin":
                    if (adm.Role != WebUser.AdminInfo.AdminRole.Admin) continue;
                    _matchRole = true;
                    continue;
                case "Manager":
                    if (adm.Role != WebUser.AdminInfo.AdminRole.Manager) continue;
                    _matchRole = true;
                    continue;
                case "Viewer":
                    if (adm.Role != WebUser.AdminInfo.AdminRole.Viewer) continue;
                    _matchRole = true;
                    // break leaves only the switch, and as the loop's last step it acts like
                    // continue.
                    break;
            }
        }

        if (_checkOwnDevice)
        {
            if (adm.AdminType == WebUser.AdminInfo.MonitorType.Own)
            {
                // An Own-type user counts as not owning until a lookup confirms it, so with neither
                // id above zero the ownership check fails.
                _deviceIsOwned = false;
                // A device id takes precedence, and the sensor id is consulted only when the
                // device id is zero or negative.
                if (_deviceId > 0)
                {
                    using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                    {
                        conn.Open();
                        _deviceIsOwned = TORVINIA.WELTENO.DataStore.Sosp.WebAdminDeviceIsOwned(conn, adm.ID, _deviceId);
                    }
                }
                else if (_sensorId > 0)
                {
                    using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                    {
                        conn.Open();
                        _deviceIsOwned = TORVINIA.WELTENO.DataStore.Sosp.WebAdminSensorIsOwned(conn, adm.ID, _sensorId);
                    }
                }
            }
            else
            {
                // Users of any other monitor type pass the ownership check without a lookup.
                _deviceIsOwned = true;
            }
        }

        if (_autoReject)
        {
            // Ownership counts against the user only when CheckOwnDevice is on. Redirect with true
            // ends the response, so the rest of the page does not run.
            if (!_matchRole || (_checkOwnDevice && !_deviceIsOwned))
            {
                Response.Redirect("~/RoleError.aspx", true);
            }
        }
    }

    public string NeedRole
    {
        get { return _needRole; }
        set { _needRole = value; }
    }
    public bool MatchRole
    {
        get { return _matchRole; }
    }
    public bool AutoReject
    {
        get { return _autoReject; }
        set { _autoReject = value; }
    }
    public bool CheckOwnDevice
    {
        get { return _checkOwnDevice; }
        set { _checkOwnDevice = value; }
    }
    public int DeviceId
    {
        get { return _deviceId; }
        set { _deviceId = value; }
    }
    public int SensorId
    {
        get { return _sensorId; }
        set { _sensorId = value; }
    }
    public bool DeviceIsOwned
    {
        get { return _deviceIsOwned; }
        // If CheckOwnDevice is on, Page_Load overwrites any value set here.
        set { _deviceIsOwned = value; }
    }

    /// <summary>
    /// By default only Admin passes, failures redirect, and ownership is not checked.
    /// </summary>
    private string _needRole = "Admin";
    private bool _matchRole = false;
    private bool _autoReject = true;
    private bool _checkOwnDevice = false;
    private bool _deviceIsOwned = true;

    private int _deviceId = 0;
    private int _sensorId = 0;
}
