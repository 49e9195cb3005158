public partial class Admin_Option_ActionTmplForm
{
    protected global::System.Web.UI.WebControls.Image Image2;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.Localize Localize3;
    protected global::System.Web.UI.WebControls.Button OkButton;
    protected global::System.Web.UI.WebControls.TextBox TextBoxName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDesc;
    protected global::System.Web.UI.WebControls.TextBox TextBoxScript;
}
