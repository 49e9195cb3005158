public partial class Sensor_Rule_ActionAlertInfo
{
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::Telerik.WebControls.RadComboBox ReceiverComboBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::Sensor_Rule_ActionConditionControl ActionCondition;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
