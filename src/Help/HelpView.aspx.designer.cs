public partial class Help_HelpView
{
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
}
