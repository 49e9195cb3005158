public partial class View_Problem_Problems
{
    protected global::Telerik.WebControls.RadGrid ProblemGrid;
    protected global::Admin_WsUser_RoleManager RoleManager1;
    protected global::Telerik.WebControls.RadComboBox ReadStatusComboBox;
    protected global::System.Web.UI.WebControls.TextBox RecentDayTextBox;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.WebControls.RadComboBox DeviceComboBox;
    protected global::Telerik.WebControls.RadComboBox SensorComboBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::System.Web.UI.WebControls.Label TitleLabel;
}
