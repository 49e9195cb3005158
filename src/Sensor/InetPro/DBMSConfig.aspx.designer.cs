public partial class Sensor_InetPro_DBMSConfig
{
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.TextBox ConnStrTextBox;
    protected global::System.Web.UI.WebControls.CheckBox SqlCheckBox;
    protected global::System.Web.UI.WebControls.TextBox SqlTextBox;
    protected global::System.Web.UI.WebControls.TextBox CompareTextBox;
    protected global::Sensor_InetPro_CommonConfig CommonConfig1;
}
