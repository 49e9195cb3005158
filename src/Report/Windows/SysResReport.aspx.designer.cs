public partial class Report_Windows_SysResReport
{
    protected global::System.Web.UI.WebControls.Label LabelTerm;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
}
