public partial class Report_Common_ProblemReport
{
    protected global::System.Web.UI.WebControls.Label LabelTerm;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
}
