public partial class Admin_Option_AlertForm
{
    protected global::System.Web.UI.WebControls.Image AlertImage;
    protected global::System.Web.UI.WebControls.Label SubTitleLabel;
    protected global::System.Web.UI.WebControls.Label DescLabel;
    protected global::System.Web.UI.WebControls.TextBox TextBoxName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDesc;
    protected global::Telerik.WebControls.RadComboBox RecvComboBox;
    protected global::Telerik.WebControls.RadTreeView RecvList;
}
