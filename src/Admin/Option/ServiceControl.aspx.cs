/*
 * An admin page that reads the status of the Windows service "ServerObserverSVC", or starts or
 * stops it, on a server named in a text box, using an account and password typed into the page. On
 * every request, Page_PreInit applies a theme from a cookie. On the first request, Page_Load fills
 * in defaults. Each button handler reads the credentials through GetLoginInfo, which also saves
 * the account in a cookie. It then builds a Win32Service and writes either the result or the error
 * text to LabelStatus. After a successful start or stop, the page waits and then reloads the
 * status.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Management;

public partial class Admin_Option_ServiceControl : System.Web.UI.Page
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Without a "Theme" cookie the page keeps its configured theme. Setting Theme is only
        // allowed in PreInit or earlier.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Defaults are filled in only on the first request, so a postback keeps whatever the user
        // typed in the boxes.
        if (!IsPostBack)
        {
            // The bare machine name has no backslash, so GetLoginInfo will pass an empty domain
            // and use this name as the server.
            TextBoxServer.Text = Environment.MachineName;
            HttpCookieCollection cookies = Request.Cookies;
            // The loop stops at the first cookie named "WMIAccount". If there is none, the account
            // box keeps its markup value.
            for (int i = 0; i < cookies.Count; i++)
            {
                HttpCookie cookie = cookies[i];
                if (cookie.Name == "WMIAccount")
                {
                    TextBoxAccount.Text = cookie.Value;
                    break;
                }
            }
        }
    }

    protected void StatusButton_Click(object sender, EventArgs e)
    {
        LoadServiceStatus();
    }

    protected void StartButton_Click(object sender, EventArgs e)
    {
        // true requests a start; StopButton_Click passes false to request a stop of the same fixed
        // service.
        ControlService("ServerObserverSVC", true);
    }

    protected void StopButton_Click(object sender, EventArgs e)
    {
        ControlService("ServerObserverSVC", false);
    }

    /// <summary>
    /// Called at the start of every status or control request. Each call reads all three boxes, so
    /// the newest input is used, and resends the account cookie with a fresh seven-day expiry. Only
    /// the account name goes into the cookie; the password does not.
    /// </summary>
    private void GetLoginInfo(out string domain, out string server, out string account, out string password)
    {
        string fullServerName = TextBoxServer.Text;
        account = TextBoxAccount.Text;
        password = TextBoxPwd.Text;

        //full server name must be in this format: Domain\ServerName,
        //or empty domain with format: \ServerName
        string[] names = fullServerName.Split('\\');
        // For example, "DOM\host1" gives domain "DOM" and server "host1", and "\host1" gives
        // domain "" and "host1". "host1" has one part, and "a\b\c" has three; both take the else
        // branch, so the whole string becomes the server.
        if (names.Length == 2)
        {
            domain = names[0];
            server = names[1];
        }
        else
        {
            domain = "";
            server = fullServerName;
        }

        //save account in cookie
        HttpCookie cookie = new HttpCookie("WMIAccount");
        cookie.Value = TextBoxAccount.Text;
        cookie.Expires = DateTime.Now.AddDays(7);
        Response.Cookies.Add(cookie);
    }

    private void ControlService(string serviceName, bool start)
    {
        string domain, server, account, password;
        GetLoginInfo(out domain, out server, out account, out password);

        Win32Service win32Service = new Win32Service(domain, server, account, password);

        try
        {
            int retCode = win32Service.ControlServices(serviceName, start);
            // Zero is treated as success. Any other code becomes text through
            // GetControlServiceReturnValue, and the status is not reloaded.
            if (retCode == 0)
            {
                //delay made for 3 seconds, so server has time to start/stop service and respond
                System.Threading.Thread.Sleep(3000);
                // The response is held for the full wait before the status is read and shown.
                LoadServiceStatus();
            }
            else
            {
                LabelStatus.Text = this.GetControlServiceReturnValue(retCode);
            }
        }
        catch (ManagementException nex)
        {
            // This catch must come before the general Exception catch to be reached. It shows the
            // message followed by the error code in parentheses.
            LabelStatus.Text = nex.Message + "(" + nex.ErrorCode + ")";
        }
        catch (Exception ex)
        {
            LabelStatus.Text = ex.Message;
        }
    }

    private void LoadServiceStatus()
    {
        string domain, server, account, password;
        GetLoginInfo(out domain, out server, out account, out password);

        Win32Service win32Service = new Win32Service(domain, server, account, password);

        try
        {
            // Shows the returned string as it is. A failure instead shows the exception text, in
            // the same format ControlService uses.
            LabelStatus.Text = win32Service.GetServiceStatus("ServerObserverSVC");
        }
        catch (ManagementException nex)
        {
            LabelStatus.Text = nex.Message + "(" + nex.ErrorCode + ")";
        }
        catch (Exception ex)
        {
            LabelStatus.Text = ex.Message;
        }
    }

    /// <summary>
    /// Turns a non-zero control result into text. Codes 1 to 24 each have a label; any other value,
    /// including 0 or 25, keeps "Unknown". For example, 2 gives "Access Denied".
    /// </summary>
    protected string GetControlServiceReturnValue(int retCode)
    {
        string retString = "Unknown";
        switch (retCode)
        {
            case 1:
                retString = "Not Supported";
                break;
            case 2:
                retString = "Access Denied";
                break;
            case 3:
                retString = "Dependent Services Running";
                break;
            case 4:
                retString = "Invalid Service Control";
                break;
            case 5:
                retString = "Service Cannot Accept Control";
                break;
            case 6:
                retString = "Service Not Active";
                break;
            case 7:
                retString = "Service Request Timeout";
                break;
            case 8:
                retString = "Unknown Failure";
                break;
            case 9:
                retString = "Path Not Found";
                break;
            case 10:
                retString = "Service Already Running";
                break;
            case 11:
                retString = "Service Database Locked";
                break;
            case 12:
                retString = "Service Dependency Deleted";
                break;
            case 13:
                retString = "Service Dependency Failure";
                break;
            case 14:
                retString = "Service Disabled";
                break;
            case 15:
                retString = "Service Logon Failure";
                break;
            case 16:
                retString = "Service Marked For Deletion";
                break;
            case 17:
                retString = "Service No Thread";
                break;
            case 18:
                retString = "Status Circular Dependency";
                break;
            case 19:
                retString = "Status Duplicate Name";
                break;
            case 20:
                retString = "Status Invalid Name";
                break;
            case 21:
                retString = "Status Invalid Parameter";
                break;
            case 22:
                retString = "Status Invalid Service Account";
                break;
            case 23:
                retString = "Status Service Exists";
                break;
            case 24:
                retString = "Service Already Paused";
                break;
        }
        return retString;
    }
}
