/*
 * Shows and saves SMS sender settings held in a shared configuration store, through text boxes for
 * an account, a sender name and three phone numbers. On the first request the control reads five
 * config keys into the boxes. Apply writes the boxes back under the same keys, then records an
 * option-changed notification tagged with the current user's account. Each path builds its own
 * connection and config accessor.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Sosp = TORVINIA.WELTENO.DataStore.Sosp;

public class Option_PoSms : System.Web.UI.UserControl
{
    protected Localize Localize12;
    protected Image Image2;
    protected Localize Localize1;
    protected Localize Localize3;
    protected TextBox SmsAccount;
    protected Localize Localize4;
    protected TextBox SenderName;
    protected Localize Localize5;
    protected TextBox SenderPhone1;
    protected TextBox SenderPhone2;
    protected TextBox SenderPhone3;
    protected Button Apply;
    protected bool _disabled;

    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    public bool ApplyDisabled
    {
        // Inverted flag: setting true turns the Apply button off.
        set { Apply.Enabled = !value; }
    }
    protected void Page_PreInit(object sender, EventArgs e)
    {
        Page.Theme = Request.Cookies["Theme"].Value;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Loading only on the first request keeps the values the user typed on postback, so
        // Apply_Click reads the edits rather than fresh store values.
        if (!IsPostBack)
        {
            LoadConfigData();
        }
    }
    private void LoadConfigData()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Sosp.GlobalConfigData config = new Sosp.GlobalConfigData(conn);
        SmsAccount.Text = config["sms_account"];
        SenderName.Text = config["sms_name"];
        SenderPhone1.Text = config["sms_phone1"];
        SenderPhone2.Text = config["sms_phone2"];
        SenderPhone3.Text = config["sms_phone3"];
    }
    protected void Apply_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Sosp.GlobalConfigData config = new Sosp.GlobalConfigData(conn);
        // These keys match the ones read in LoadConfigData, so a saved value appears in the same
        // box on the next load.
        config["sms_account"] = SmsAccount.Text;
        config["sms_name"] = SenderName.Text;
        config["sms_phone1"] = SenderPhone1.Text;
        config["sms_phone2"] = SenderPhone2.Text;
        config["sms_phone3"] = SenderPhone3.Text;
        // Logged after all five writes, with 0 as the third argument.
        Sosp.StaNotifyInsert(conn, Sosp.NotifyCode.OptionChanged,
            0, WebUser.CurrentUser.Account);
    }
}
