public partial class Report_Windows_NetResReport
{
    protected global::System.Web.UI.WebControls.Label LabelTerm;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
}
