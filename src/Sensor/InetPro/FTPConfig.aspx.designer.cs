public partial class Sensor_InetPro_FTPConfig
{
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Label PwdLabel;
    protected global::System.Web.UI.WebControls.TextBox SiteTextBox;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
    protected global::System.Web.UI.WebControls.TextBox UserTextBox;
    protected global::System.Web.UI.WebControls.TextBox PwdTextBox;
    protected global::Sensor_InetPro_CommonConfig CommonConfig1;
}
