public partial class Admin_WsUser_UserForm
{
    protected global::System.Web.UI.WebControls.TextBox TextBoxAccount;
    protected global::System.Web.UI.WebControls.TextBox TextBoxName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPwd;
    protected global::System.Web.UI.WebControls.Label PasswdLabel;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::Telerik.WebControls.RadComboBox RadComboBoxRole;
    protected global::Telerik.WebControls.RadComboBox RadComboBoxUserType;
    protected global::Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected global::Telerik.WebControls.RadTreeView RadTreeViewDevice;
    protected global::Telerik.WebControls.RadTreeView ListBoxDevice;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::System.Web.UI.WebControls.Button OkButton;
}
