public partial class Sensor_Rule_ThresholdInfo
{
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::Common_SelectCounterControl CounterTree;
    protected global::Telerik.WebControls.RadComboBox PropertyComboBox;
    protected global::Telerik.WebControls.RadComboBox CompareComboBox;
    protected global::System.Web.UI.WebControls.TextBox ThresholdTextBox;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
