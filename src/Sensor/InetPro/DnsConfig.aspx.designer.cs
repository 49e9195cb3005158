public partial class Sensor_InetPro_DnsConfig
{
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::Telerik.WebControls.RadTreeView ATreeView;
    protected global::System.Web.UI.WebControls.TextBox ATextBox;
    protected global::Telerik.WebControls.RadTreeView MxTreeView;
    protected global::System.Web.UI.WebControls.TextBox MxTextBox;
    protected global::Sensor_InetPro_CommonConfig CommonConfig1;
}
