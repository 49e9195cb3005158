public partial class Help_Help
{
    protected global::Telerik.WebControls.RadTreeView ContentTreeView;
    protected global::Telerik.WebControls.RadPane RightPane;
}
