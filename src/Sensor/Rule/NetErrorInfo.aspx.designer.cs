public partial class Sensor_Rule_NetErrorInfo
{
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
