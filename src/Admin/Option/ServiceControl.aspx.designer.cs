public partial class Admin_Option_ServiceControl
{
    protected global::System.Web.UI.WebControls.TextBox TextBoxServer;
    protected global::System.Web.UI.WebControls.TextBox TextBoxAccount;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPwd;
    protected global::System.Web.UI.WebControls.Label LabelStatus;
}
